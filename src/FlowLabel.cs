using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// A label that shows a short text (NGUI colour markup such as "[7bfa13]攻撃 +5" allowed), floats
/// up from where it was placed, fades out and destroys itself. Prefab: Resources/UI/FlowLabelForNGUI.
/// </summary>
[RequireComponent(typeof(UILabel))]
public class FlowLabel : MonoBehaviour
{
	/// <summary>How far it rises, in pixels.</summary>
	public float flowHeight = 80f;
	/// <summary>Seconds from showing to gone; it fades during the second half.</summary>
	public float flowTime = 1.2f;

	public void SetText(string text)
	{
		UILabel label = GetComponent<UILabel>();
		label.text = text;
		label.alpha = 1f;

		HOTween.Kill(transform);
		HOTween.Kill(label);

		Vector3 start = transform.localPosition;
		HOTween.To(transform, flowTime, new TweenParms()
			.Prop("localPosition", start + new Vector3(0f, flowHeight, 0f))
			.Ease(EaseType.EaseOutCubic));
		HOTween.To(label, flowTime * 0.5f, new TweenParms()
			.Prop("alpha", 0f)
			.Delay(flowTime * 0.5f)
			.Ease(EaseType.Linear)
			.OnComplete(OnFlowEnd));
	}

	private void OnFlowEnd()
	{
		if (this != null)
		{
			Destroy(gameObject);
		}
	}
}
