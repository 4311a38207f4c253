/*
 * Asks the server to publish a transfer code for this account and lets the player copy it. Start
 * clears the label and disables the copy button. Copying is enabled only after a response with
 * result 0 fills in the code, so it becomes possible only once a code is shown.
 */
using UnityEngine;

public class UserDataContinueCodeGenerateDlg : DialogBase
{
    public UILabel codeLabel;
    public UIButton copyButton;

    public override void Start()
    {
        base.Start();
        
        codeLabel.text = string.Empty;
        copyButton.isEnabled = false;
    }

    public override void OnMaskClicked()
    {
    }

    public override void OnBackButtonClickForAndroid()
    {
    }

    public void OnClickCodeGenerate()
    {
        APIPlayerChangeDeviceReq req = new APIPlayerChangeDeviceReq();
        // The request is sent without setting any fields; the code comes back in the response.
        NetworkProcesser.SendProcess("/api/user/PublishUserCode",
            req, OnResponsPublishCode);
    }

    void OnResponsPublishCode(WWW response)
    {
        APIPlayerChangeDeviceRes res = NetworkProcesser.RecvProcess<APIPlayerChangeDeviceRes>(response);
        //아이디 변경 3 : 입력 캔슬
        //          102 : 올바른 uniquecode가 아닙니다
        //          101 : 올바른 uid(uuid)가 아닙니다
        Debug.Log("%%% published code");
                
        // A nonzero result leaves the label empty and the copy button disabled, and no message is
        // shown here.
        if(res.result == 0 )
        {
            copyButton.isEnabled = true;
            codeLabel.text = res.uniqueCode.ToString();
        }
    }

    public void OnClickCopy()
    {
        // The label text is copied as displayed, and a notice then confirms the copy.
        UniClipboard.value = codeLabel.text;
        Debug.Log("%%% code copied to clipboard");
        Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "クリップボードにコピーをしました", null);
    }
}
