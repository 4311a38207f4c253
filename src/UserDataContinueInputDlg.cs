/*
 * The first step of an account transfer: the player enters a code, which is checked only for a
 * length of 12 and then sent to the server to look up the matching account. Result 0 closes this
 * dialog and opens the confirm dialog with the code and the returned nickname and level. Result
 * 102 shows an error notice, and other results show nothing here. Back closes the dialog and, if
 * InitUserDataContinueInputDlg was called with true, reopens the account registration dialog wired
 * to the entrance panel.
 */
using UnityEngine;

public class UserDataContinueInputDlg : DialogBase
{
	public UIInput inputPassword;
    /// <summary>
    /// Stays false unless InitUserDataContinueInputDlg sets it.
    /// </summary>
    bool bBackRegistDlg = false;
    EntranceMainPanel entranceMainPanel;

    public void InitUserDataContinueInputDlg(bool bBackPopupDlg)
    {
        bBackRegistDlg = bBackPopupDlg;
    }

    public override void OnMaskClicked()
    {
    }

    public override void OnBackButtonClickForAndroid()
    {
    }

    public string GetInputPassword()
    {
        string pw = inputPassword.value;
        return pw;
    }

	public void OnClickSendCode()
	{
        // For example, a 12-character entry is sent. An empty field, or 11 or 13 characters, shows
        // the error notice instead, and no request is made.
        if( !string.IsNullOrEmpty( inputPassword.value ) &&
            inputPassword.value.Length == 12 )  //12
	    {
            RequestUserInfoByCode();
	    }else
        {
            Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "正しい引き継ぎのパスワードを入力してください");
        }
    }

    public void OnClickPaste()
    {
        // Runs the same 12-character check and request as OnClickSendCode.
        if (!string.IsNullOrEmpty(inputPassword.value) &&
            inputPassword.value.Length == 12)
        {
            RequestUserInfoByCode();
        }
        else
        {
            Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "正しい引き継ぎのパスワードを入力してください");
        }
    }   

    void RequestUserInfoByCode()
    {
        APIPlayerChangeDeviceReq req = new APIPlayerChangeDeviceReq();
        req.UniqueCode = inputPassword.value;
        NetworkProcesser.SendProcess("/api/user/GetUidByUniqueCode",
            req, OnResponsUserInfoByCode);
    }

    void OnResponsUserInfoByCode(WWW response)
    {
        APIPlayerChangeDeviceRes res = NetworkProcesser.RecvProcess<APIPlayerChangeDeviceRes>(response, new ResponseCode[] { ResponseCode.NOT_FOUND_UID });
        //아이디 변경 3 : 입력 캔슬
        //          102 : 올바른 uniquecode가 아닙니다
        //          101 : 올바른 uid(uuid)가 아닙니다
        if (res.result == 0)
        {
            Debug.Log(string.Format("%%% uid {0} userLevel{1} nickName {2}", res.uid, res.userLevel, res.userNickName));

            Close(true);

            // The code is read again from the input field here, so the confirm dialog receives
            // whatever the field holds when the response arrives.
            Singleton<DialogManager>.Instance.AddDialog("UserDataContinueConfirmDlg", string.Empty, null, Dialog.Option.BLACK_MASK).GetComponent<UserDataContinueConfirmDlg>().InitUserData(inputPassword.value, res.userNickName, res.userLevel);
        }else if (res.result == 102)
        {
            Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "正しい引き継ぎのパスワードを入力してください");
        }
    }

    public void OnClickBack()
    {   
        Close(true);
        
        if( bBackRegistDlg )//if I return from other dialog, don't back to regist dialog.
        {
            // If no entrance panel exists in the scene, nothing is reopened after closing.
            EntranceMainPanel entranceMainPanel = FindObjectOfType<EntranceMainPanel>();

            if( entranceMainPanel != null )
            {
                Singleton<DialogManager>.Instance.AddDialog("RegistAccountDlg", string.Empty, entranceMainPanel.OnRegistAccountComplete, Dialog.Option.BLACK_MASK);
            }
        }
    }
}
