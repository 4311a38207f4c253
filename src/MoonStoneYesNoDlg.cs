/*
 * Yes/no dialog that shows the user's current moonstone count when it starts and ignores mask taps
 * and the Android back button.
 */
using UnityEngine;

public class MoonStoneYesNoDlg : DialogBase
{
	public UILabel moonstoneCountLabel;
	
	public override void Start()
	{
		base.Start();
		moonstoneCountLabel.text = Singleton<UserinfoManager>.Instance.MoonStone.ToString();
	}
	
	public override void OnMaskClicked()
	{
		// NOTHING
	}
	
	public override void OnBackButtonClickForAndroid()
	{
		// NOTHING
	}
}
