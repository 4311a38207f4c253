/*
 * Forwards taps on the mask behind a dialog to that dialog's OnMaskClicked, once SetEventTarget
 * has set it.
 */
using UnityEngine;

public class DialogMask : MonoBehaviour {
	
	private DialogBase parent;

	public void SetEventTarget(DialogBase dialog)
	{
		this.parent = dialog;
	}
	
	void OnClick()
	{
		if (this.parent != null)
		{
			this.parent.OnMaskClicked();
		}
	}
}
