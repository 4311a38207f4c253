/*
 * Drives the title screen through a chain of steps. On start it locks the start button and
 * downloads a maintenance schedule. If no maintenance window covers the current time, it downloads
 * a server list, picks the entry whose ClientVer matches the build version and sends a device
 * login to that entry's login address. A successful login, or a result of 999 or 12, re-enables
 * the button through UnlockScreenTouch. bMaintenance is shared state: while it is set, the start
 * button reruns the maintenance check, and the shared dialog callback reruns the server-list
 * download instead of quitting.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class EntranceMainPanel : MonoBehaviour {

	private GameObject inputNickDlg = null;
	public GameObject gameStartClickBoxObject;

	bool bLoginProcessComplete = false;

	/// <summary>
	/// Holds the notice web view once it has been created; while it is non-null, further start
	/// clicks return early, so one click creates at most one notice view.
	/// </summary>
	private WebViewUI currentWebview = null;

	/// <summary>
	/// This is the server-list entry whose ClientVer equals BuildInfo.VERSION. It stays null until
	/// ClientConnectToServerSetting finds a match, and its Login address is reused after account
	/// registration.
	/// </summary>
	ClientConnectInfo serverInfo;

	/// <summary>
	/// Set when a maintenance window is active or when login returns 999 or 12. It is cleared
	/// before each schedule scan and on a successful login.
	/// </summary>
	bool bMaintenance = false;

	public UILabel versionLabel;

	private void Start() {
		if ( Singleton<TutorialManager>.IsExist() ) {
			Singleton<TutorialManager>.Instance.SetEnable( false );
		}

		//체험판 튜토리얼 종료시점까지만 미리 스킵해주고
		switch ( ( ZZGameDefine.TUTORIAL_STEP )Singleton<UserinfoManager>.Instance.GetTutorialStep() ) {
		case ZZGameDefine.TUTORIAL_STEP.TUTORIAL_CARD_BUILDUP:		///< 파츠 강화 튜토리얼
		case ZZGameDefine.TUTORIAL_STEP.TUTORIAL_CARD_EQUIP:			///< 파츠 장비 튜토리얼
		case ZZGameDefine.TUTORIAL_STEP.TUTORIAL_EQUIP_BUILDUP:		///< 무기 강화 튜토리얼
		case ZZGameDefine.TUTORIAL_STEP.TUTORIAL_GACHA:				///< 무기 획득 튜토리얼
		case ZZGameDefine.TUTORIAL_STEP.TUTORIAL_CARD_EVOLUTION:		///< 파츠 진화 튜토리얼
		case ZZGameDefine.TUTORIAL_STEP.TUTORIAL_MULTI_QUESET:		///< 협동 스토리 튜토리얼
			//메인으로 돌려준다.
			Singleton<UserinfoManager>.Instance.SetTutorialStep( 4 );
			break;
		}

		if ( versionLabel != null ) {
			versionLabel.text = "VER " + BuildInfo.VERSION;
		}

		//start버튼 lock
		gameStartClickBoxObject.GetComponent<UIButton>().isEnabled = false;

		//서버 상태 체크
		StartCoroutine( CheckMaintenance() );

		Singleton< SoundManager >.Instance.PlayBgmFromResource( "bgm_home" );

		//같이 체크
		Singleton<PurchaseManager>.Instance.Init();
	}

	/// <summary>
	/// ログインリクエスト送る前の準備
	/// </summary>
	private void RequestPlayerLogin( string loginServerUrl ) {
		APIPlayerLoginReq reqBody = new APIPlayerLoginReq();
		reqBody.DeviceId = Singleton< UserinfoManager >.Instance.DeviceUid;
		NetworkProcesser.SendProcessCustomUrl( loginServerUrl, "/api/user/CheckRegistedDevice", reqBody, this.OnPlayerLoginRespons, true );
	}

	//スタートボタン判定チェック
	public void OnClickStartButton() {
		// During maintenance a click locks the button again and rechecks the schedule; otherwise
		// it opens the notice view.
		if ( bMaintenance ) {
			//start버튼 lock
			gameStartClickBoxObject.GetComponent<UIButton>().isEnabled = false;

			//서버 상태 체크
			StartCoroutine( CheckMaintenance() );
		} else {
			//공지화면 연결
			if ( currentWebview != null ) {
				return;
			}
			GameObject webviewOb = (GameObject)Instantiate((GameObject)Resources.Load( "Webview/WebviewUI_Notice" ));
			currentWebview = webviewOb.GetComponent<WebViewUI>();
			currentWebview.InitWebview( Singleton< GlobalDataManager >.Instance.noticeUrl, OnCloseNoticeWebView, string.Empty );
		}
	}

	private void OnCloseNoticeWebView() {
		// Closing the notice view moves the game on from this screen to the data-loading scene.
		Singleton< SceneManager >.Instance.LoadScene( Define.SceneIndex.DATA_LOADING_SCENE, true, 0.15f, 0.0f );
	}

	IEnumerator CheckMaintenance() {

		string url = string.Empty;

		url = NetworkSetting.Data.maintenanceUrl_;

		// The tick-count query parameter makes every request URL unique, so a cached copy of the
		// schedule is not reused.
		WWW www = new WWW( url + "?time=" + ( System.DateTime.Now.Ticks ) );
		Debug.Log( "maiternance" + url );

		// Yields once per frame until the download finishes or reports an error.
		while ( www.isDone == false && www.error == null ) {
			yield return 0;
		}

		if ( www.isDone && www.error == null ) {
			var maintenanceList = ProjectCUtil.GetCSVToData<ZZData_Maintenance>(www.text);

			// The flag is reset before the scan, so a value set on an earlier check does not
			// survive when no window matches.
			bMaintenance = false;
			foreach (ZZData_Maintenance maintenanace in maintenanceList) {
				// Both ends of the window are inclusive: with From 10:00 and To 12:00, a check at
				// exactly 12:00 still counts as maintenance. The break means only the first
				// matching window is shown.
				if (DateTime.Compare(maintenanace.FromDate, DateTime.Now) <= 0 &&
					DateTime.Compare(DateTime.Now, maintenanace.ToDate) <= 0) {
					Debug.Log("maintenanace ing");
					bMaintenance = true;

					// Formats dates as month/day with a two-digit hour and minute, for example 3/5
					// 09:00.
					string fromstring = string.Format( "{0}/{1} {2:D2}:{3:D2}", maintenanace.FromDate.Month, maintenanace.FromDate.Day, maintenanace.FromDate.Hour, maintenanace.FromDate.Minute );
					string tostring = string.Format( "{0}/{1} {2:D2}:{3:D2}", maintenanace.ToDate.Month, maintenanace.ToDate.Day, maintenanace.ToDate.Hour, maintenanace.ToDate.Minute );

					Singleton<DialogManager>.Instance.AddDialog(
						"DefaultOk",
						string.Format("メンテナンス中\n\n日時\n {0} から {1}", fromstring, tostring ) + "\n\n" + maintenanace.Description,
						OnMaintenanaceDlg,
						Dialog.Option.BLACK_MASK );

					break;
				}
			}

			// When a window matched, pressing OK on the dialog calls OnMaintenanaceDlg, which
			// loads the server list because bMaintenance is true.
			if ( bMaintenance == false ) {
				StartCoroutine( ClientConnectToServerSetting() );
			}

		} else {
			CLog.Log("Load Maintenance List Fail", CLog.LEVEL.ERROR);

			// bMaintenance is not changed here, so closing this dialog quits the app unless the
			// flag was already set by an earlier step.
			Singleton<DialogManager>.Instance.AddDialog(
				"DefaultOk",
				"ネットワークの状態が不安定です。",
				OnMaintenanaceDlg,
				Dialog.Option.BLACK_MASK );

		}
	}

	IEnumerator ClientConnectToServerSetting() {

		string url = string.Empty;

		url = NetworkSetting.Data.connectServerFileUrl_;

		WWW www = new WWW( url + "?time=" + ( System.DateTime.Now.Ticks ) );

		while ( www.isDone == false && www.error == null ) {
			yield return 0;
		}

		if ( www.isDone && www.error == null ) {
			var connectServerList = ProjectCUtil.GetCSVToData<ClientConnectInfo>(www.text);

			// Find returns the first entry whose ClientVer exactly equals the build version, or
			// null when no entry lists this version.
			serverInfo =connectServerList.Find( x => x.ClientVer == BuildInfo.VERSION );

			if ( serverInfo == null ) {
				Singleton<DialogManager>.Instance.AddDialog(
				"DefaultOk",
				"クライアントのバージョンが違います。アプリのアップデートが必要です。",
				OnUpdateApp,
				Dialog.Option.BLACK_MASK );
			} else {
				// The app and notice addresses are stored globally before login, so later requests
				// and the notice view use this entry's addresses.
				NetworkSetting.Data.appUrl_ = serverInfo.App;
				Singleton< GlobalDataManager >.Instance.noticeUrl = serverInfo.Notice;
				RequestPlayerLogin( serverInfo.Login );
			}
		} else {
			CLog.Log("Load Connect Server File Fail.", CLog.LEVEL.ERROR);

			Singleton<DialogManager>.Instance.AddDialog(
				"DefaultOk",
				"ネットワークの状態が不安定です。",
				OnMaintenanaceDlg,
				Dialog.Option.BLACK_MASK );

		}
	}

	/// <summary>
	/// This is the shared OK handler. When bMaintenance is set it retries the server-list download,
	/// which leads to a login attempt; otherwise it quits the application.
	/// </summary>
	void OnMaintenanaceDlg( string name ) {
		if ( bMaintenance ) {
			StartCoroutine( ClientConnectToServerSetting() );
		} else {
			Application.Quit();
		}
	}

	/// <summary>
	/// ログインリスポンスチェック
	/// </summary>
	/// <param name="respons">Respons.</param>
	private void OnPlayerLoginRespons( WWW respons ) {
		APIPlayerLoginRes resBody = NetworkProcesser.RecvProcess<APIPlayerLoginRes>( respons, new ResponseCode[]{ ResponseCode.NOT_REGIST_PLAYER, ResponseCode.MAINTENANCE, ResponseCode.NOT_CONNECTION }, true, true );

		// On result 0 the token is stored, the maintenance flag is cleared and the start button is
		// enabled.
		if ( resBody.result == 0 ) {
			Singleton< UserinfoManager >.Instance.SetToken( resBody.token );

			bMaintenance = false;

			Debug.Log(BuildInfo.VERSION);

			UnlockScreenTouch();
		} else if ( resBody.result == 101 ) {
			// Result 101 opens the registration dialog; when it completes, OnRegistAccountComplete
			// sends the same login request again.
			inputNickDlg = Singleton<DialogManager>.Instance.AddDialog( "RegistAccountDlg", string.Empty, this.OnRegistAccountComplete, Dialog.Option.BLACK_MASK);
		} else if ( resBody.result == 999 ) {
			// The dialog appears only when the flag was not already set; setting it makes the next
			// start click recheck the schedule.
			if ( !bMaintenance ) {
				Singleton<DialogManager>.Instance.AddDialog( "DefaultOk", "メンテナンス中です\n\nタイトル画面に戻ります", null, Dialog.Option.BLACK_MASK );
			}
			bMaintenance = true;
			UnlockScreenTouch();
		} else if ( resBody.result == 12 ) {
			if ( !bMaintenance ) {
				Singleton<DialogManager>.Instance.AddDialog( "DefaultOk", "ネットワークの状態が不安定です。", null, Dialog.Option.BLACK_MASK );
			}
			bMaintenance = true;
			UnlockScreenTouch();
		} else {
			// Any other result is only logged, and the start button stays disabled.
			Debug.Log( resBody.result );
		}
	}

	/// <summary>
	/// Option
	/// </summary>
	public void OnClickOption() {
		Singleton< DialogManager >.Instance.AddDialog( "OptionDlg", string.Empty, null, Dialog.Option.BLACK_MASK );
	}

	private void OnUpdateApp( string name ) {
		Application.OpenURL( "https://play.google.com/store/apps/details?id=jp.ixmevan.projectc" );
	}

	private void OnIsNewUserDlgCallback( string buttonname ) {
		// The button name is compared case-insensitively; any button other than "new" does
		// nothing.
		if ( buttonname.ToLower() == "new" ) {
			//네트웍에 붙고
			inputNickDlg = Singleton<DialogManager>.Instance.AddDialog("RegistAccountDlg", string.Empty, this.OnRegistAccountComplete, Dialog.Option.BLACK_MASK);
		}
	}

	public void OnRegistAccountComplete( string name ) {
		RequestPlayerLogin( serverInfo.Login );
	}

	public void UnlockScreenTouch() {
		bLoginProcessComplete = true;
		//start버튼 lock
		gameStartClickBoxObject.GetComponent<UIButton>().isEnabled = true;
	}

    public void OnVersionClick()
    {
    }
}
