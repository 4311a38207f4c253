/*
 * Dialog that ignores mask taps and the back button. Given a positive duration, it closes itself
 * once that many seconds of RealTime deltas have passed; with zero or a negative duration it stays
 * open until closed elsewhere.
 */
using UnityEngine;
using System.Collections;

public class InvisibleDlg : DialogBase {

    public override void OnMaskClicked()
    {
    }
    
    public void InitDlg(float duration = 0) {
        if( duration > 0 ) {
            StartCoroutine(CheckTime(duration));
        }
    }

    IEnumerator CheckTime(float targettime) {
        float time = 0;
        while( targettime > time ) {
            time += RealTime.deltaTime;
            yield return null;
        }

        Close(false);
    }
    
    // バックボタンでの終了を出来なくする
    public override void OnBackButtonClickForAndroid()
    {
    }
}
