using UnityEngine;

/// <summary>A boss's HP gauge: the frame around a CustomGaugeBarByTk2d bar, which holds the value.</summary>
public class BossGaugeBarByTk2d : MonoBehaviour
{
	public CustomGaugeBarByTk2d hpGaugebar;
}
