/*
 * Runs the friend screen, whose three tabs (friends, sent requests and pending approvals) share
 * one grid. Each tab click clears the rows and requests that tab's list. OnResponsFriendList
 * copies the list, and InitFriendScrollView rebuilds the rows for currentType. Tapping a row
 * stores the selected friend and opens a confirm dialog whose callback sends a delete, cancel,
 * approve or reject request. Each success response removes that friend from friendList and from
 * the grid through DeleteItem. bServerConnect is set when any request is sent and cleared in every
 * response handler; while it is set, row taps and the Android back button are ignored.
 */
using System.Collections.Generic;
using UnityEngine;

public class FriendDlg : DialogBase
{
    /// <summary>
    /// Values start at 1, so REQUEST is 2 and APPROVAL is 3.
    /// </summary>
    public enum FriendListType
    {
        FRIEND = 1,
        REQUEST,
        APPROVAL
    }

    public UIGrid grid;
    public UIScrollView scrollView;
    public UILabel countLabel;
    public GameObject itemPrefab;
    private List<ZZData_Friend> friendList;
    private ZZDP_Friend currentSelectFriend;
    /// <summary>
    /// Tab whose list is shown. It is assigned after the request is sent, so the response builds
    /// rows for that tab, and each row uses it to label its button.
    /// </summary>
    private FriendListType currentType = FriendListType.FRIEND;
    public GameObject newMarkApproval;
    /// <summary>
    /// True while a friend request is waiting for its response.
    /// </summary>
    private bool bServerConnect;

    public void InitFriendDlg(bool bNewApproval)
    {
        newMarkApproval.SetActive(bNewApproval);
    }

    /// <summary>
    /// Empty override: clicking the mask does nothing on this dialog.
    /// </summary>
    public override void OnMaskClicked()
    {
    }

    /// <summary>
    /// The first load shows the friend tab, because currentType starts as FRIEND.
    /// </summary>
    public override void Start()
    {
        base.Start();
        RequestFriendList(currentType);
    }

    private void RequestFriendList(FriendListType type)
    {
        bServerConnect = true;
        APIFriendListReq request = new APIFriendListReq();
        switch (type)
        {
            case FriendListType.FRIEND:
                NetworkProcesser.SendProcess("/api/friend/GetFriendList", request, OnResponsFriendList);
                break;
            case FriendListType.REQUEST:
                NetworkProcesser.SendProcess("/api/friend/GetRequestList", request, OnResponsFriendList);
                break;
            case FriendListType.APPROVAL:
                // Opening the approval tab hides the new-approval mark.
                newMarkApproval.SetActive(false);
                NetworkProcesser.SendProcess("/api/friend/GetApprovalList", request, OnResponsFriendList);
                break;
        }
        currentType = type;
    }

    private void OnResponsFriendList(WWW response)
    {
        APIFriendListRes res = NetworkProcesser.RecvProcess<APIFriendListRes>(response);
        // On failure or a null list the rows are not rebuilt; since tab clicks clear rows first,
        // the grid stays empty, and the flag is still cleared.
        if (res.result == 0 && res.friendList != null)
        {
            friendList = new List<ZZData_Friend>(res.friendList);
            InitFriendScrollView();
        }
        bServerConnect = false;
    }

    public void OnFriendListTabClick()
    {
        Singleton<SoundManager>.Instance.PlayEffect("UI/btn_click");
        ClearItem();
        RequestFriendList(FriendListType.FRIEND);
    }

    public void OnFriendRequestTabClick()
    {
        Singleton<SoundManager>.Instance.PlayEffect("UI/btn_click");
        ClearItem();
        RequestFriendList(FriendListType.REQUEST);
    }

    public void OnFriendApprovalTabClick()
    {
        Singleton<UserinfoManager>.Instance.ClearNewFriendRequest();
        Singleton<SoundManager>.Instance.PlayEffect("UI/btn_click");
        ClearItem();
        RequestFriendList(FriendListType.APPROVAL);
    }

    public void OnFriendItemClick(ZZDP_Friend friend)
    {
        if (bServerConnect)
        {
            return;
        }
        Singleton<SoundManager>.Instance.PlayEffect("UI/btn_click");
        // Only one friend is remembered as selected, and the confirm and response callbacks all
        // read it. Taps are ignored while a request is in flight, so the selection stays put
        // until its response arrives.
        currentSelectFriend = friend;
        switch (currentType)
        {
            case FriendListType.FRIEND:
                Singleton<DialogManager>.Instance.AddDialog("DefaultYesNo", "フレンドを解除しますか？", OnDeleteFriendConfirm);
                break;
            case FriendListType.REQUEST:
                Singleton<DialogManager>.Instance.AddDialog("DefaultYesNo", "申請を取り消しますか？", OnCacelFriendRequest);
                break;
            case FriendListType.APPROVAL:
                Singleton<DialogManager>.Instance.AddDialog("FriendApprovalDlg", "申請を承認しますか？", OnFriendApprovalConfirm);
                break;
        }
    }

    private void OnCacelFriendRequest(string name)
    {
        if (name == "yes")
        {
            RequestFriendRequestCancel(currentSelectFriend.FriendUid);
        }
    }

    private void OnDeleteFriendConfirm(string name)
    {
        if (name == "yes")
        {
            RequestFriendDelete(currentSelectFriend.FriendUid);
        }
    }

    /// <summary>
    /// The approval dialog answers "approval" or "reject"; any other name sends nothing.
    /// </summary>
    private void OnFriendApprovalConfirm(string name)
    {
        if (name == "approval")
        {
            RequestFriendApproval(currentSelectFriend.FriendUid, true);
        }
        else if (name == "reject")
        {
            RequestFriendApproval(currentSelectFriend.FriendUid, false);
        }
    }

    private void RequestFriendDelete(int targetUid)
    {
        bServerConnect = true;
        APIFriendUpdateReq request = new APIFriendUpdateReq();
        request.TargetUid = targetUid;
        NetworkProcesser.SendProcess("/api/friend/DeleteFriend", request, OnResponsFriendDelete);
    }

    private void RequestFriendRequestCancel(int targetUid)
    {
        bServerConnect = true;
        APIFriendUpdateReq request = new APIFriendUpdateReq();
        request.TargetUid = targetUid;
        NetworkProcesser.SendProcess("/api/friend/CancelRequest", request, OnResponsRequestCancel);
    }

    private void RequestFriendApproval(int targetUid, bool bOk)
    {
        bServerConnect = true;
        APIFriendUpdateReq request = new APIFriendUpdateReq();
        request.TargetUid = targetUid;
        if (bOk)
        {
            NetworkProcesser.SendProcess("/api/friend/ApproveRequest", request, OnReponsFriendApproval);
        }
        else
        {
            NetworkProcesser.SendProcess("/api/friend/RejectRequest", request, OnResponsFriendReject);
        }
    }

    private void OnReponsFriendApproval(WWW response)
    {
        ResponseCode[] exceptional_result = new ResponseCode[1]
        {
            ResponseCode.OVER_MY_FRIEND_MAX_NUM
        };
        // OVER_MY_FRIEND_MAX_NUM is passed to RecvProcess; the branch for result 301 below shows
        // the friend-limit dialog.
        APIFriendUpdateRes res = NetworkProcesser.RecvProcess<APIFriendUpdateRes>(response, exceptional_result);
        if (res.result == 0)
        {
            Debug.Log("@@@@@result : " + res.result);
            Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "申請を承認しました", null);
            // A supporter whose id matches the approved uid is marked as a friend, so the
            // supporter list agrees with the approval.
            ZZDP_Supporter supporter = Singleton<UserinfoManager>.Instance.SupporterList.Find((ZZDP_Supporter x) => x.SupporterId == currentSelectFriend.FriendUid);
            if (supporter != null)
            {
                supporter.SetFriend();
            }
            DeleteItem(currentSelectFriend);
            currentSelectFriend = null;
        }
        else if (res.result == 301)
        {
            Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "これ以上フレンド登録はできません", null);
        }
        bServerConnect = false;
    }

    private void OnResponsFriendReject(WWW response)
    {
        APIFriendUpdateRes res = NetworkProcesser.RecvProcess<APIFriendUpdateRes>(response);
        if (res.result == 0)
        {
            Debug.Log("@@@@@result : " + res.result);
            Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "申請を却下しました", null);
            DeleteItem(currentSelectFriend);
            currentSelectFriend = null;
        }
        bServerConnect = false;
    }

    private void OnResponsRequestCancel(WWW response)
    {
        APIFriendUpdateRes res = NetworkProcesser.RecvProcess<APIFriendUpdateRes>(response);
        if (res.result == 0)
        {
            Debug.Log("@@@@@result : " + res.result);
            Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "申請を取消しました", null);
            DeleteItem(currentSelectFriend);
            currentSelectFriend = null;
        }
        bServerConnect = false;
    }

    /// <summary>
    /// Removes the data entry with the same uid, then destroys every row whose GetData() equals the
    /// given friend. That is the object the row passed to OnFriendItemClick. Destroy is deferred,
    /// so childCount stays the same during the loop. The count is then rewritten, for example 12
    /// remaining gives "12/30".
    /// </summary>
    private void DeleteItem(ZZDP_Friend friend)
    {
        ZZData_Friend friendEntry = friendList.Find((ZZData_Friend x) => x.friendUid == friend.FriendUid);
        if (friendEntry != null)
        {
            friendList.Remove(friendEntry);
        }
        for (int i = 0; i < grid.transform.childCount; i++)
        {
            FriendDlgItem item = grid.transform.GetChild(i).GetComponent<FriendDlgItem>();
            if (friend == item.GetData())
            {
                Object.Destroy(grid.transform.GetChild(i).gameObject);
                grid.repositionNow = true;
            }
        }
        countLabel.text = $"{friendList.Count}/{30}";
    }

    private void OnResponsFriendDelete(WWW response)
    {
        APIFriendUpdateRes res = NetworkProcesser.RecvProcess<APIFriendUpdateRes>(response);
        if (res.result == 0)
        {
            Debug.Log("@@@@@result : " + res.result);
            Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "友達を解除しました", null);
            DeleteItem(currentSelectFriend);
            currentSelectFriend = null;
        }
        bServerConnect = false;
    }

    /// <summary>
    /// Object.Destroy takes effect at the end of the frame, so childCount does not shrink inside
    /// the loop and every row is visited.
    /// </summary>
    private void ClearItem()
    {
        for (int i = 0; i < grid.transform.childCount; i++)
        {
            Object.Destroy(grid.transform.GetChild(i).gameObject);
        }
    }

    private void InitFriendScrollView()
    {
        // Moves the scroll view by the negative of its local y, bringing it back to y = 0 before
        // the rows are rebuilt.
        scrollView.MoveRelative(Vector3.down * scrollView.transform.localPosition.y);
        ClearItem();
        foreach (ZZData_Friend friendEntry in friendList)
        {
            GameObject itemObject = NGUITools.AddChild(grid.gameObject, itemPrefab);
            FriendDlgItem item = itemObject.GetComponent<FriendDlgItem>();
            item.InitFriendDlgItem(this, friendEntry, currentType);
        }
        // The count label shows only on the friend tab, as the current number over 30.
        switch (currentType)
        {
            case FriendListType.REQUEST:
            case FriendListType.APPROVAL:
                countLabel.gameObject.SetActive(false);
                break;
            case FriendListType.FRIEND:
                countLabel.gameObject.SetActive(true);
                countLabel.text = $"{friendList.Count}/{30}";
                break;
        }
        grid.repositionNow = true;
    }

    /// <summary>
    /// Back is ignored while a request is pending.
    /// </summary>
    public override void OnBackButtonClickForAndroid()
    {
        if (!bServerConnect)
        {
            base.OnBackButtonClickForAndroid();
        }
    }
}
