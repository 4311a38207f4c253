/*
 * Shows a supporter's card, active skill, nickname and level, and on confirmation sends a friend
 * request for that supporter's id. InitFriendInviteDlg must run before OnClickYes, because the
 * request reads the stored supporter. The reply is read with four friend-related codes passed as
 * the ignore list. Each recognised result opens an OK dialog whose callback reports "yes" and
 * closes this dialog.
 */
using UnityEngine;

public class FriendInviteDlg : DialogBase {
    const Dialog.Option RESULT_DIALOG_OPTION = (Dialog.Option)40;

    public UILabel userLevel;
    public UILabel nickLabel;
    public UILabel skillDescLabel;
    public UILabel skillLabel;
    
    public CardIcon cardIcon;
    /// <summary>
    /// Set by InitFriendInviteDlg and read when the confirm button sends the request; it is null
    /// until then.
    /// </summary>
    ZZDP_Supporter data;

    // 初期化
    public void InitFriendInviteDlg(ZZDP_Supporter supporter){
        data = supporter;
        //みんなのサポートデッキから取得
        cardIcon.SetCardIcon(supporter.Card);
        skillDescLabel.text = supporter.Card.ActiveSkill.SkillDesc;
        skillLabel.text = supporter.Card.ActiveSkill.SkillName;
        
        //名前
        nickLabel.text = supporter.SupporterNickName;
        //Lv
        userLevel.text = supporter.SupporterUserLevel.ToString();
    }
    
    // 確定ボタン
    public void OnClickYes() {
        RequestFriend(data.SupporterId);
    }

    /**
     * フレンドリクエスト
     */
    void RequestFriend(int targetUid) {
        APIFriendUpdateReq req = new APIFriendUpdateReq();
        req.TargetUid = targetUid;
        NetworkProcesser.SendProcess("/api/friend/RequestFriend", req, OnResponsFriend, true);
    }

    void OnResponsFriend(WWW response) {
        // These codes go to RecvProcess as its ignore list; the branches below then test the
        // numeric result.
        ResponseCode[] ignoreList = new ResponseCode[] {
            ResponseCode.ALREADY_REGISTED_FRIEND,
            ResponseCode.ALREADY_SENT_FRIEND_REQUEST,
            ResponseCode.OVER_TARGET_FRIEND_MAX_NUM,
            ResponseCode.OVER_MY_FRIEND_MAX_NUM
            };

        APIFriendUpdateRes res = NetworkProcesser.RecvProcess<APIFriendUpdateRes>(response, ignoreList, true, true);
        Debug.Log("@@@@@result : " + res.result );
        // Result 0 and the four numbered results each open an OK dialog with their own message.
        // Any other value opens nothing, so this dialog stays open.
        if( res.result == 0 ) {
            GameObject dlg = Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "フレンド申請をしました", OnSuccessCallback, RESULT_DIALOG_OPTION);
        }
        else if( res.result == 303 ) {
            GameObject dlg = Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "既に登録されています", OnSuccessCallback, RESULT_DIALOG_OPTION);
        }
        else if( res.result == 304 ) {
            GameObject dlg = Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "既にフレンド申請をしたユーザーです", OnSuccessCallback, RESULT_DIALOG_OPTION);
        }
        else if( res.result == 301 )
        {
            GameObject dlg = Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "これ以上フレンド申請はできません", OnSuccessCallback, RESULT_DIALOG_OPTION);
        }
        else if( res.result == 302 )
        {
            GameObject dlg = Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "相手のフレンド数が上限に達しているため\nフレンド申請はできません", OnSuccessCallback, RESULT_DIALOG_OPTION);
        }
        
    }
    
    /// <summary>
    /// Runs when any of the result dialogs is dismissed: it reports "yes" through OnButtonClick,
    /// then closes this dialog.
    /// </summary>
    void OnSuccessCallback(string name) {
        OnButtonClick("yes");
        Close(true);
    }

    /// <summary>
    /// Overridden with an empty body, so the base handling for a mask tap does not run.
    /// </summary>
    public override void OnMaskClicked() {
    }
    
    /// <summary>
    /// Also empty, so the base handling for the Android back button does not run either.
    /// </summary>
    public override void OnBackButtonClickForAndroid()
    {
    }
}
