using UnityEngine;
using System.Collections;

/// <summary>The wave-clear panel: each score it is given shows on the label of the child named after its key.</summary>
public class ZZVRP_GameClear : MonoBehaviour
{
	public void GameScoreShow(Hashtable parameter)
	{
		if (parameter == null)
		{
			return;
		}
		foreach (DictionaryEntry entry in parameter)
		{
			Transform child = transform.FindChild(entry.Key.ToString());
			UILabel label = child != null ? child.GetComponent<UILabel>() : null;
			if (label != null)
			{
				label.text = entry.Value == null ? "" : entry.Value.ToString();
			}
		}
	}
}
