/*
 * The last step of moving an account to this device. It shows the nickname and level found for a
 * transfer code and, on confirm, sends the code together with this device's id to the server. On
 * result 0 it closes, shows a topmost notice, clears the stored user data and stores the returned
 * uid. Dismissing the notice closes every dialog and loads the entrance scene. Back returns to the
 * code input dialog.
 */
using UnityEngine;

public class UserDataContinueConfirmDlg : DialogBase
{
    public UILabel userLabel;
    string          continueCode;
    public override void OnMaskClicked()
    {
    }

    public void InitUserData(string code, string nick, int level)
    {
        continueCode = code;
        // For example, nick Hero at level 12 shows Hero / Lv.12.
        userLabel.text = string.Format("{0} / Lv.{1}", nick, level);
    }

    public void OnClickConfirm()
    {
        APIPlayerChangeDeviceReq req = new APIPlayerChangeDeviceReq();
        req.DeviceId = Singleton<UserinfoManager>.Instance.DeviceUid;
        req.UniqueCode = continueCode;
        // Platform is sent as the fixed string android whatever device this runs on.
        req.Platform = "android";
        NetworkProcesser.SendProcess("/api/user/ChangeUserDevice",
         req, OnResponsChangeUserDevice);
    }

    void OnResponsChangeUserDevice(WWW response)
    {
        APIPlayerChangeDeviceRes res = NetworkProcesser.RecvProcess<APIPlayerChangeDeviceRes>( response );

        //아이디 변경 3 : 입력 캔슬
        //          102 : 올바른 uniquecode가 아닙니다
        //          101 : 올바른 uid(uuid)가 아닙니다
        if (res.result == 0)
        {
            Debug.Log(string.Format("%%% uid {0} ", res.uid));

            Close(true);

            Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "データ引き継ぎが成功しました\n\nタイトル画面に戻ります", OnEntranceSceneMove, Dialog.Option.BLACK_MASK | Dialog.Option.TOPMOST);
            // These two calls run right after the notice is queued, before the player dismisses
            // it, so the new uid is stored by the time the entrance scene loads.
            Singleton<UserinfoManager>.Instance.ClearCDS();
            Singleton<UserinfoManager>.Instance.SetUID(res.uid.ToString());
           
        }
    }

    void OnEntranceSceneMove(string name)
    {
        Singleton<DialogManager>.Instance.CloseAll(false);
        Singleton<SceneManager>.Instance.LoadScene(Define.SceneIndex.ENTRANCE_SCENE, true, 0.15f, 0f);
    }

    public void OnClickBack()
    {
        Close(true);

        // The input dialog is reopened without calling InitUserDataContinueInputDlg, so its
        // bBackRegistDlg stays false and its back button does not reopen the registration dialog.
        Singleton<DialogManager>.Instance.AddDialog("UserDataContinueInputDlg", string.Empty, null, Dialog.Option.BLACK_MASK);
    }

    public override void OnBackButtonClickForAndroid()
    {
    }
}
