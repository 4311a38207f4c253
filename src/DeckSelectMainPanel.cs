/*
 * Shows the panel 0.1 seconds after Start by way of InvokeStart.
 */
using UnityEngine;

public class DeckSelectMainPanel : TweenAnimatorBasePanel {

    #region 初期化


    // Use this for initialization
    void Start () {
        // Invoke finds the method by its name, so renaming InvokeStart would quietly stop the
        // panel from showing.
        Invoke("InvokeStart", 0.1f);
    }

    private void InvokeStart()
    {
        ShowPanel();
    }

    #endregion
}
