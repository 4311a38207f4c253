/*
 * A yes/no dialog: mask taps do nothing, and the back key answers "no" and closes, except during
 * tutorial mode.
 */
using UnityEngine;

public class DefaultYesNo : DialogBase
{
    public override void OnMaskClicked()
    {
    }

	public override void OnBackButtonClickForAndroid ()
	{
        if (Singleton<TutorialManager>.IsExist() && Singleton<TutorialManager>.Instance.IsTutorialMode())
        {
            return;
        }        

		OnButtonClick ("no");
		Close(true);
	}
}
