/*
 * Dialog whose mask taps and Android back button do nothing.
 */
using UnityEngine;

public class IsNewUserDlg : DialogBase {

    public override void OnMaskClicked()
    {
    }
    
    // バックボタンでの終了を出来なくする
    public override void OnBackButtonClickForAndroid()
    {
    }
}
