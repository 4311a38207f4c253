using UnityEngine;

/// <summary>
/// The text of a floating NGUI label (quiz answer slots, the skill cut-in): SetText writes it to the
/// UILabel on the same object.
/// </summary>
[RequireComponent(typeof(UILabel))]
public class CustomFloatingNguiLabel : MonoBehaviour
{
	private UILabel label;

	public void SetText(string text)
	{
		if (label == null)
		{
			label = GetComponent<UILabel>();
		}

		if (label == null)
		{
			Debug.LogError(name + " : no UILabel for CustomFloatingNguiLabel");
			return;
		}

		label.text = text;
	}
}
