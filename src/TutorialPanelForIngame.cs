/*
 * Plays a named tutorial animation. PlayEnd, which the button also calls, fires the "end" trigger
 * and opens an InvisibleDlg for 0.5. OnTutorialAnimationComplete runs the callback, if one was
 * given, and then destroys the panel.
 */
using UnityEngine;

public class TutorialPanelForIngame : MonoBehaviour {

    private System.Action onCallback;

    public Animator animator;

    public void InitTutorial(string aniName, System.Action callback)
    {
        onCallback = callback;

        animator.Play(aniName);
    }

    public void PlayEnd()
    {
        animator.SetTrigger("end");

        Singleton<DialogManager>.Instance.AddDialog("InvisibleDlg", string.Empty, null, Dialog.Option.NONE).GetComponent<InvisibleDlg>().InitDlg(0.5f);
    }

    public void OnTutorialAnimationComplete()
    {
        Debug.Log("OnTutorialAnimationComplete");
        if (onCallback != null)
            onCallback();

        Destroy(gameObject);
    }

    public void OnClickEventButton()
    {
        PlayEnd();
    }
}
