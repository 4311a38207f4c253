/*
 * On click, plays a sound and passes the configured name to the target dialog's OnButtonClick. It
 * then runs the UIButton's onClick delegates and closes the target dialog if close_ is set.
 */
using UnityEngine;

public class DialogButton : MonoBehaviour {

    [SerializeField]
    GameObject targetDialog_;

    [SerializeField]
    string buttonName_;

    [SerializeField]
    bool close_;

    void OnClick()
    {

        Singleton<SoundManager>.Instance.PlayEffect("UI/btn_click", false, 1.0f);

        if (targetDialog_ != null)
        {
            targetDialog_.GetComponent<DialogBase>().OnButtonClick(buttonName_);
        }

        UIButton com = GetComponent<UIButton>();
        if (com != null)
        {
            EventDelegate.Execute(GetComponent<UIButton>().onClick);            
        }

        // Closing comes last, so the dialog callback has already received the button name.
        if (close_ == true)
        {
            if (targetDialog_ != null)
            {
                targetDialog_.GetComponent<DialogBase>().Close();
            }
        }
    }
}
