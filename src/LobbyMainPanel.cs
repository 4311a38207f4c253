/*
 * Drives the lobby screen. On Start it clears cached quiz and in-game resources, plays the home
 * BGM, hides the new-mark badges and schedules the panel's show animation. It then either hands
 * control to the tutorial or runs a refresh chain. The chain fetches the supporter list if seven
 * or fewer are cached, then makes a time-throttled new-info request, then sets up badges and
 * banners, then checks the login bonus, which may first fetch daily login data. Each network
 * callback continues the chain only on SUCCESS. Button handlers open dialogs or a web view and
 * hide the matching badge, and the Android back key asks whether to quit.
 */
using UnityEngine;
using System.Collections.Generic;

using ProjectDefine;

public class LobbyMainPanel : TweenAnimatorBasePanel
{
    /// <summary>
    /// Key under which TimeStampManager records when new info was last requested; CheckNewInfoCount
    /// measures elapsed seconds against this stamp.
    /// </summary>
    public const string TIME_STAMP_KEY = "lobby";
    /// <summary>
    /// Compared with a strict greater-than, so 300 seconds after the stamp the cached counts are
    /// still used and only 301 triggers a new request.
    /// </summary>
    private const int NEW_INFO_REQ_TIME = 300;	//5分おきにリクエストを取る
    public NpcController npc;
    public string[] messageList;
    /// <summary>
    /// The four badge objects are hidden by ClearNewMark and turned on only by LobbyNewInfoSetting
    /// or OnMissionCallback; this class only ever hides notifyNew.
    /// </summary>
    public GameObject giftNew;	//ギフト or 報酬
    public GameObject missionNew;
    public GameObject friendNew;
    public GameObject notifyNew;
    /// <summary>
    /// Shifted 360 units right or left so that the multi or event quest buttons come into view.
    /// </summary>
    public UIScrollView menuScrollview;
    /// <summary>
    /// Receives a SendMessage("OnClick") from OnMultiQuestHyperLinkButtonClick.
    /// </summary>
    public Transform multiQuestButton;

    /// <summary>
    /// Instanced as a child of lobbyBannerGrid once for each LobbyBanner in LobbyNewInfoSetting.
    /// </summary>
    public GameObject lobbyBannerPrefab;
    public UIGrid lobbyBannerGrid;

    void Start()
    {
        /// リアルプレイ用に前の情報のクリア
        Singleton<QuizDataManager>.Instance.ClearCache();
        Singleton<IngameResourceManager>.Instance.Clear();
        
        Singleton<ScreenTouchEffect>.Instance.gameObject.SetActive(true);	
        Singleton<GlobalDataManager>.Instance.bNextQuestStage = false;

        if (Singleton<IngameResourceManager>.IsExist() == true)
        {
            Singleton<IngameResourceManager>.Instance.Clear();
        }

        Singleton<SoundManager>.Instance.PlayBgmFromResource("bgm_home");
        // Badges start hidden because LobbyNewInfoSetting only turns them on for positive counts
        // and never turns them off.
        ClearNewMark();

        // ShowPanel runs 0.1 seconds later through InvokeStart; the method is looked up by its
        // name string, so renaming InvokeStart stops the panel from showing without any compile
        // error.
        Invoke("InvokeStart", 0.1f);

        // True here means the refresh chain below is skipped. It stays true for the early tutorial
        // steps, and for the multi quest tutorial step while the player's level is below the
        // unlock level.
        bool isInvokeProcess = true;

        // The stored tutorial step is cast to the enum; every step from TUTORIAL_START through
        // TUTORIAL_CARD_EVOLUTION restarts the tutorial without refreshing lobby info.
        switch((ZZGameDefine.TUTORIAL_STEP)Singleton<UserinfoManager>.Instance.GetTutorialStep())
        {
            case ZZGameDefine.TUTORIAL_STEP.TUTORIAL_START:
            case ZZGameDefine.TUTORIAL_STEP.TUTORIAL_DECK_EDIT:
            case ZZGameDefine.TUTORIAL_STEP.TUTORIAL_CARD_BUILDUP:
            case ZZGameDefine.TUTORIAL_STEP.TUTORIAL_CARD_EQUIP:
            case ZZGameDefine.TUTORIAL_STEP.TUTORIAL_EQUIP_BUILDUP:
            case ZZGameDefine.TUTORIAL_STEP.TUTORIAL_CARD_EVOLUTION:
                Singleton<TutorialManager>.Instance.TutorialStart(Singleton<UserinfoManager>.Instance.GetTutorialStep());
                break;

            case ZZGameDefine.TUTORIAL_STEP.TUTORIAL_MULTI_QUESET:
                // When the unlock level is above the player's level, the empty branch leaves
                // isInvokeProcess true, so neither the tutorial nor the refresh chain starts.
                if(ZZDataContainer.Instance.GetCommonValueInt(ZZGameDefine.ZZDATA_COMMON_VALUE_KEY.UNLOCK_MENU_MULTI_QUEST) > Singleton<UserinfoManager>.Instance.Level)
                {

                }
                else
                {
                    if(menuScrollview != null)
                    {
                        // The menu is scrolled 360 units right to bring the multi quest button
                        // into view before the tutorial starts; in this case the refresh chain
                        // also runs.
                        menuScrollview.MoveRelative(Vector3.right * 360.0f);
                    }

                    isInvokeProcess = false;
                    Singleton<TutorialManager>.Instance.TutorialStart(Singleton<UserinfoManager>.Instance.GetTutorialStep());
                }
                break;

            // Steps not listed, including a finished tutorial, go straight to the refresh chain.
            default:
                isInvokeProcess = false;
                break;
        }

        if(isInvokeProcess == false)
        {
			/// サポーターリストの更新を行い、更新できていなかった場合は次の処理にいかない。
			if (Singleton<UserinfoManager>.Instance.SupporterList.Count <= 7)
			{
				// With 7 or fewer cached supporters the list is fetched first, and
				// CheckNewInfoCount then runs only from the success callback; with 8 or more the
				// cache is used directly.
				RequestSupporterList();
			}
			else
			{
				CheckNewInfoCount();
			}
        }

        // In tutorial mode the menu stays where the tutorial placed it. Otherwise it scrolls
        // toward the last chosen quest mode: 360 units right for Multi, 360 left for Event, and no
        // move for Single.
        if ((Singleton<TutorialManager>.IsExist() == true) && (Singleton<TutorialManager>.Instance.IsTutorialMode() == true))
        {

        }
        else
        {
            switch (Singleton<UserinfoManager>.Instance.GetLatestSelectQuestMode())
            {
                case ZZGameDefine.QuestMode.Multi:
                    menuScrollview.MoveRelative(Vector3.right * 360.0f);
                    break;
                case ZZGameDefine.QuestMode.Event:
                    menuScrollview.MoveRelative(Vector3.left * 360.0f);
                    break;
                case ZZGameDefine.QuestMode.Single:
                default:
                    break;
            }
        }
    }

	/*************************************************************
	 * UserInfoの更新を行います。
	 *  IntervalにNEW_INFO_REQ_TIMEの値を指定している為、5分おきに更新を行う
	 *  指定時間以外は最後に取得したUserInfoで反映を行う
	 *************************************************************/
	private void CheckNewInfoCount()
	{
		if (!Singleton<TimeStampManager>.Instance.IsContainTimeStamp(TIME_STAMP_KEY))
		{
			RequestNewInfo();
			Singleton<TimeStampManager>.Instance.TimeStamp(TIME_STAMP_KEY);

		}
		else if ((int)Singleton<TimeStampManager>.Instance.GetElapsedTimeBySec(TIME_STAMP_KEY) > NEW_INFO_REQ_TIME)
		{
			// The stamp is reset as soon as the request is sent, not when the response arrives.
			// For example, 301 seconds after the last stamp a new request is sent and the next 300
			// seconds reuse its result.
			RequestNewInfo();
			Singleton<TimeStampManager>.Instance.TimeStamp(TIME_STAMP_KEY);

		}
		else
		{
			// Within the interval the badges come from counts cached in UserinfoManager by the
			// last response; this path never reaches the login bonus check.
			LobbyNewInfoSetting();
		}
	}

    private void RequestSupporterList()
    {
        // Sends an empty supporter-list request; OnResponsSupporterList handles the reply.
        APISupporterListReq req = new APISupporterListReq();
        NetworkProcesser.SendProcess("/api/friend/GetSupporterList", req, OnResponsSupporterList, false);
    }

    private void OnResponsSupporterList(WWW response)
    {
        APISupporterListRes res = NetworkProcesser.RecvProcess<APISupporterListRes>(response);

        // Only SUCCESS continues to the news check; SYSTEM_ERROR and any other code stop the lobby
        // refresh chain here.
        if (res.result == (int)ResponseCode.SUCCESS)
        {
            // The list is cached before CheckNewInfoCount so that a later lobby visit with more
            // than seven supporters skips this request.
            Singleton<UserinfoManager>.Instance.SetSupporterList(res.supporterList);
			CheckNewInfoCount();
        }
        else if (res.result == (int)ResponseCode.SYSTEM_ERROR)
        {
            //エラー
        }
    }

    private void ClearNewMark()
    {
        giftNew.SetActive(false);
        missionNew.SetActive(false);
        friendNew.SetActive(false);
        notifyNew.SetActive(false);
    }
	void RequestNewInfo()
    {
        // Its response handler is the only place that refreshes the counts and the banner list,
        // and the only route to the login bonus check.
        APIUserNewInfoCountReq req = new APIUserNewInfoCountReq();
        NetworkProcesser.SendProcess("/api/user/GetUserNewInfo", req, OnResponsUserInfoNew, true);
    }

    /// <summary>
    /// Shows the login bonus dialog only when the tutorial step is not TUTORIAL_START, login data
    /// is cached, the reward list is non-empty and todayDailyLoginCount is positive.
    /// </summary>
    private void CheckLoginBonus()
    {
        if (Singleton<UserinfoManager>.Instance.GetTutorialStep() != (int)ZZGameDefine.TUTORIAL_STEP.TUTORIAL_START)
        {
            if (Singleton<GlobalDataManager>.Instance.playerInfoGetResForLogin != null)
            {
                List<DailyLoginRewardItem> dailyLoginRewardItemList = Singleton<GlobalDataManager>.Instance.playerInfoGetResForLogin.dailyLoginRewardItemList;
                if ((dailyLoginRewardItemList != null) && (dailyLoginRewardItemList.Count > 0) && (Singleton<GlobalDataManager>.Instance.playerInfoGetResForLogin.todayDailyLoginCount > 0))
                {
                    LoginBonusDlg dlg = Singleton<DialogManager>.Instance.AddDialog("LoginBonusDlg", string.Empty).GetComponent<LoginBonusDlg>();
                    dlg.InitLoginBonusDlg(Singleton<GlobalDataManager>.Instance.playerInfoGetResForLogin);
                    // Clearing the cached response makes the dialog show at most once per fetched
                    // login data; OnResponsUserInfoNew later uses this null to decide whether to
                    // fetch again.
                    Singleton<GlobalDataManager>.Instance.playerInfoGetResForLogin = null;
                }
            }
        }
    }

    private void OnResponsUserInfoNew(WWW response)
    {
        APIUserNewInfoCountRes res = NetworkProcesser.RecvProcess<APIUserNewInfoCountRes>(response);
        if (res.result == (int)ResponseCode.SUCCESS)
        {
            // Stores the gift, friend-approval and mission-reward counts and then the banner list,
            // both of which LobbyNewInfoSetting reads back.
            Singleton<UserinfoManager>.Instance.SetNewInfo(res.newGiftCount, res.newApproveFriendCount, res.newMissionRewardCount);            
            Singleton<GlobalDataManager>.Instance.SetLobbyBannerList(res.lobbyBannerList);
            LobbyNewInfoSetting();

            // ロビーに来た際にログイン日数情報を持ってないか、前回取得した日付とログイン時の日付が異なる場合はリクエストを送る
            if (Singleton<GlobalDataManager>.Instance.playerInfoGetResForLogin == null)
            {
                // Only the Day component is compared. For example, a stamp on day 14 against a
                // local date on day 15 updates the stamp and requests login data.
                if(Singleton<UserinfoManager>.Instance.LoginTimeStamp.Day != System.DateTime.UtcNow.ToLocalTime().Day)
                {
                    Singleton<UserinfoManager>.Instance.UpdateLoginTimeStamp();
                    RequestLoginBonusInfo();
                }
                else
                {
                    // Same day and no cached data, so CheckLoginBonus finds nothing and shows no
                    // dialog.
                    CheckLoginBonus();
                }                
            }
            else
            {
                // Login data cached from an earlier fetch is shown now.
                CheckLoginBonus();
            }   
        }
        else if (res.result == (int)ResponseCode.SYSTEM_ERROR)
        {
            //エラー            
        }
    }

    private void LobbyNewInfoSetting()
    {	
		if(Singleton<UserinfoManager>.Instance.NewGiftCount > 0)
		{
			giftNew.SetActive(true);
		}

		if(Singleton<UserinfoManager>.Instance.NewRequestFriendCount > 0)
		{
			friendNew.SetActive(true);
		}

		// The mission badge covers daily, monthly and weekly reward counts together; any one above
		// zero turns it on.
		if(Singleton<UserinfoManager>.Instance.NewMissionDailyRewardCount > 0 ||
		   Singleton<UserinfoManager>.Instance.NewMissionMonthRewardCount > 0||
		   Singleton<UserinfoManager>.Instance.NewMissionWeekRewardCount > 0 )
		{
			missionNew.SetActive(true);
		}

        // Each banner gets its own child item, whose initialisation starts that banner's image
        // download.
        if(Singleton<GlobalDataManager>.Instance.GetLobbyBannerList().Count > 0)
        {
            foreach(LobbyBanner banner in Singleton<GlobalDataManager>.Instance.GetLobbyBannerList())
            {
                GameObject itemOb = NGUITools.AddChild(lobbyBannerGrid.gameObject, lobbyBannerPrefab);
                itemOb.GetComponent<MainLobbyBannerItem>().InitMainLobbyBannerItem(banner);
            }

            // Tells the grid to lay out the newly added children.
            lobbyBannerGrid.repositionNow = true;
        }
    }
 
    /// <summary>
    /// Requests daily login data; the response is cached in GlobalDataManager before
    /// CheckLoginBonus reads it.
    /// </summary>
    void RequestLoginBonusInfo()
    {
        APIPlayerInfoGetReq req = new APIPlayerInfoGetReq();
        NetworkProcesser.SendProcess("/api/user/CheckDailyLogin", req, OnResponsLoginBonusInfo, true);
    }

    private void OnResponsLoginBonusInfo(WWW response)
    {
        APIPlayerInfoGetRes res = NetworkProcesser.RecvProcess<APIPlayerInfoGetRes>(response);
        if (res.result == (int)ResponseCode.SUCCESS)
        {
            Debug.Log(string.Format("%%% dailyLogin Count {0} ", res.todayDailyLoginCount));
            Singleton<GlobalDataManager>.Instance.playerInfoGetResForLogin = res;
            CheckLoginBonus();
        }
        else if (res.result == (int)ResponseCode.SYSTEM_ERROR)
        {
            //エラー
        }
    }

    /// <summary>
    /// Reached only through the delayed Invoke in Start; ShowPanel belongs to the base panel class.
    /// </summary>
    private void InvokeStart()
    {
        ShowPanel(null);
    }

    /// <summary>
    /// Callback from MissionDlg; the name "new" turns on the gift badge, not the mission badge.
    /// </summary>
    void OnMissionCallback(string name)
    {
        if (name == "new")
        {
            giftNew.SetActive(true);
        }
    }


    public void OnMissionButtonClick()
    {
        Singleton<SoundManager>.Instance.PlayEffect("UI/btn_click", false);
        MissionDlg dlg = Singleton<DialogManager>.Instance.AddDialog("MissionDlg", string.Empty, new DialogBase.DialogCallback(OnMissionCallback)).GetComponent<MissionDlg>();
        dlg.InitMissionDlg();
        // The mission badge is hidden as soon as the dialog opens, whatever happens inside it.
        missionNew.SetActive(false);

    }
    public void OnFriendButtonClick()
    {
        Singleton<SoundManager>.Instance.PlayEffect("UI/btn_click", false);
        FriendDlg dlg = Singleton<DialogManager>.Instance.AddDialog("FriendDlg", string.Empty).GetComponent<FriendDlg>();
        // FriendDlg is told whether the friend badge was showing, so this call must come before
        // the badge is hidden.
        dlg.InitFriendDlg(friendNew.activeSelf);

        friendNew.SetActive(false);
    }

    public void OnGfitButtonClick()
    {
        Singleton<SoundManager>.Instance.PlayEffect("UI/btn_click", false);
        Singleton<DialogManager>.Instance.AddDialog("GiftDlg", string.Empty);
        giftNew.SetActive(false);
    }

    public void OnNotifyButtonClick()
    {
        Singleton<SoundManager>.Instance.PlayEffect("UI/btn_click", false);
        // Loads the notice web view prefab from Resources and points it at the notice URL held in
        // GlobalDataManager.
        GameObject webPrefab = Instantiate(Resources.Load("Webview/WebviewUI_Notice") as GameObject) as GameObject;
        webPrefab.GetComponent<WebViewUI>().SetUrl(Singleton<GlobalDataManager>.Instance.noticeUrl);
        notifyNew.SetActive(false);
    }

    public void OnMultiQuestHyperLinkButtonClick()
    {
        // Forwarding the click through SendMessage runs the button's own tutorial, level and
        // inventory checks, as if it had been tapped.
        multiQuestButton.SendMessage("OnClick");
    }

    /// <summary>
    /// The back key is ignored during the tutorial, while any dialog is open, or while an object
    /// named NetworkLoading or WebViewUI_Notice exists; otherwise a yes/no quit dialog is shown.
    /// </summary>
    public override void OnBackButtonClickForAndroid()
    {
        if ((Singleton<TutorialManager>.IsExist() == true) && (Singleton<TutorialManager>.Instance.IsTutorialMode() == true))
        {
            return;
        }
        
        if(Singleton<DialogManager>.Instance.GetDialogCount() > 0)
        {
            return;
        }

        GameObject networkLoding = GameObject.Find("NetworkLoading");
        GameObject webViewAd = GameObject.Find("WebViewUI_Notice");

        if(networkLoding != null || webViewAd != null)
        {
            return;
        }

        Singleton<DialogManager>.Instance.AddDialog("DefaultYesNo", "ゲームを終了しますか？", new DialogBase.DialogCallback(OnGameCloseDlg));
    }

    private void OnGameCloseDlg(string name)
    {
        // Only the "yes" button quits; any other name closes the dialog and leaves the game
        // running.
        if (name == "yes")
        {
            Application.Quit();
        }
    }
}
