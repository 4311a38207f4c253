/*
 * Lists the stages of one quest map as scroll items in a grid, chosen by quest type and the
 * player's progress, and serves the event-detail button, which opens either a web page or an
 * exchange-shop request. InitSubStagePanel filters and sorts the stage data, picks a prefab and
 * adds one QuestSubStageScrollItem per visible stage. Each item calls back OnSelectSubStage. The
 * eventBannerInfo field is filled during InitSubStagePanel and read later by OnClickEventDetail
 * and the shop response handler. OnBackComplete resets the scroll view and removes the created
 * items.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

public class QuestSubStagePanel : TweenAnimatorBasePanel
{
	public UIGrid grid;
	public GameObject stagePrefab;
	public GameObject eventPrefab;
	public UILabel titleLabel;
	public GameObject eventButton;
	ZZData_QuestMap mapData;
	/// <summary>
	/// Set only while listing an EventLimited map whose MapId equals a banner's eventId;
	/// OnClickEventDetail does nothing while it is null.
	/// </summary>
	LobbyBanner eventBannerInfo;

	public void InitSubStagePanel(ZZData_QuestMap map)
	{
		// Keeps only stages whose MapId and QuestType both match the given map.
		ZZData_QuestStage[] stageDataList =
			new List<ZZData_QuestStage>(
				ZZDataContainer.Instance.questStageList.Where(x=>x.MapId == map.MapId && x.QuestType == map.QuestType))
				.ToArray();

		// Sorts by StageLevel in descending order, so levels 1, 2, 3 are listed as 3, 2, 1.
		System.Array.Sort(stageDataList, (x, y) => {
			return y.StageLevel - x.StageLevel;});

		mapData = map;
		titleLabel.text = map.Name2;

		GameObject targetPrefab = stagePrefab;

		// スペシャルクエスト用イベントボタン表示切り替え
		eventButton.SetActive(false);
		// Event and EventLimited maps use eventPrefab; every other quest type uses stagePrefab.
		if (map.QuestType == (int)ZZGameDefine.QuestMode.Event || map.QuestType == (int)ZZGameDefine.QuestMode.EventLimited)
		{
			targetPrefab = eventPrefab;
		}

		// 期間限定クエスト用ユーザー進行情報取得
		LastStageInfo lastStageInfo = null;
		// For a limited event, the first progress record whose mapId equals the map's MapId is
		// used; lastStageInfo stays null when none matches.
		if (map.QuestType == (int)ZZGameDefine.QuestMode.EventLimited && 
			Singleton<GlobalDataManager>.Instance.eventStageList.lastLimitedEventStageUserInfo != null &&
			Singleton<GlobalDataManager>.Instance.eventStageList.lastLimitedEventStageUserInfo.Count > 0)
		{
			// 選択中イベントIDの進行情報を取得
			foreach (LastStageInfo info in Singleton<GlobalDataManager>.Instance.eventStageList.lastLimitedEventStageUserInfo)
			{
				if (map.MapId == info.mapId)
				{
					lastStageInfo = info;
					break;
				}
			}
		}

		foreach (ZZData_QuestStage stageData in stageDataList)
		{
			// With last progress at mapId 2, stageId 3: map 1 lists all its stages, map 2 lists
			// levels 1 to 3, and map 3 lists nothing.
			if (map.QuestType == (int)ZZGameDefine.QuestMode.Story)
			{
				if (stageData.MapId < Singleton<UserinfoManager>.Instance.LastStageInfo.mapId) 
				{
					// 既に開放済みのマップ
					GameObject item = NGUITools.AddChild (grid.gameObject, targetPrefab);
					// Items here are never created locked; event items can still lock themselves
					// by user level inside InitSubStageScrollItem.
					item.GetComponent<QuestSubStageScrollItem> ().InitSubStageScrollItem (this, stageData, false);
				} 
				else if (stageData.MapId == Singleton<UserinfoManager>.Instance.LastStageInfo.mapId)
				{
					// 今開放中のマップのステージのみ開放
					if (stageData.StageLevel > Singleton<UserinfoManager>.Instance.LastStageInfo.stageId)
					{
						continue;
					}

					GameObject item = NGUITools.AddChild (grid.gameObject, targetPrefab);
					item.GetComponent<QuestSubStageScrollItem> ().InitSubStageScrollItem (this, stageData, false);
				}
				else
				{
					continue;
				}
			}
			else if (map.QuestType == (int)ZZGameDefine.QuestMode.EventLimited)
			{
				// The banner search runs again for each stage and takes the first banner whose
				// eventId equals the map's MapId.
				if (Singleton<GlobalDataManager>.Instance.GetLobbyBannerList().Count > 0)
				{
					foreach (LobbyBanner banner in Singleton<GlobalDataManager>.Instance.GetLobbyBannerList())
					{
						if (banner.eventId == map.MapId)
						{
							this.eventBannerInfo = banner;
							this.eventButton.SetActive(true);
							break;
						}
					}
				}
				// With a progress record, stages above its stageId are skipped; without one, every
				// stage of the limited event is listed.
				if (lastStageInfo != null)
				{
					if (stageData.StageLevel > lastStageInfo.stageId)
						continue;

					GameObject item = NGUITools.AddChild (grid.gameObject, targetPrefab);
					item.GetComponent<QuestSubStageScrollItem> ().InitSubStageScrollItem (this, stageData, false);
				}
				else
				{
					GameObject item = NGUITools.AddChild (grid.gameObject, targetPrefab);
					item.GetComponent<QuestSubStageScrollItem> ().InitSubStageScrollItem (this, stageData, false);
				}
			}
			else
			{
				// Any other quest type lists every stage of the map without a progress check.
				GameObject item = NGUITools.AddChild (grid.gameObject, targetPrefab);
				item.GetComponent<QuestSubStageScrollItem> ().InitSubStageScrollItem (this, stageData, false);
			}
		}

		// Asks the UIGrid to lay out the newly added children.
		grid.repositionNow = true;
	}
	
	/// <summary>
	/// Called by a scroll item; stores the chosen stage globally, then passes the supporter select
	/// panel to HidePanel.
	/// </summary>
	public void OnSelectSubStage(ZZData_QuestStage stage)
	{
		Singleton<GlobalDataManager>.Instance.CurrentSelectStage = stage;

		HidePanel (Singleton<QuestMainSceneManager>.Instance.supportSelectPanel);
	}
	
	public void OnClickEventDetail()
	{
		// イベントタイプに分岐
		if(this.eventBannerInfo != null)
		{
			// Only web-view and exchange-event banner types act; any other type does nothing.
			switch((ZZGameDefine.LOBBY_BANNER_TYPE)this.eventBannerInfo.bannerType)
			{
			case ZZGameDefine.LOBBY_BANNER_TYPE.WEB_VIEW:
				GameObject noticeDlg = Instantiate(Resources.Load("Webview/WebviewUI_Notice") as GameObject) as GameObject;
				noticeDlg.GetComponent<WebViewUI>().InitWebview(this.eventBannerInfo.detailUrl, this.OnCloseNoticeWebView, "詳細");
				break;

			case ZZGameDefine.LOBBY_BANNER_TYPE.EXCHANGE_EVENT:
				APIEventExchangeShopInfoReq req = new APIEventExchangeShopInfoReq();
				req.EventId = this.eventBannerInfo.eventId;
				// The reply is handled by OnResponsEventExchageShopInfo, which reads
				// eventBannerInfo again.
				NetworkProcesser.SendProcess("/api/event/GetEventExchangeShopInfo", req, OnResponsEventExchageShopInfo, true);
				break;
			}
		}
	}

	private void OnResponsEventExchageShopInfo(WWW respons)
	{
		// Result 0 opens the exchange shop dialog with the banner's event ID and dates, and 120
		// shows an out-of-period message. Any other result does nothing here.
		APIEventExchangeShopInfoRes res = NetworkProcesser.RecvProcess<APIEventExchangeShopInfoRes>(
			respons, new ResponseCode[] { ResponseCode.EVENT_EXPIRED }, true, true);

		// リザルトコード：0
		if (res.result == 0) {
			// ダイアログ表示
			GameObject dialog = (GameObject)Singleton<DialogManager>.Instance.AddDialog ("EventExchangeShopDlg", string.Empty, null, Dialog.Option.BLACK_MASK);
			dialog.GetComponent<EventExchangeShopDlg>().InitEventExchangeShopDlg(eventBannerInfo.eventId, res, eventBannerInfo.fromDate, eventBannerInfo.toDate);
		} else if (res.result == 120) { 
			// イベントの期間ではありません
			Singleton<DialogManager>.Instance.AddDialog ("DefaultOk", "イベントの期間ではありません", null, Dialog.Option.BLACK_MASK);
		}
	}		
	
	void OnCloseNoticeWebView()
	{
		
	}
	
	protected override void OnShowComplete ()
	{		
	}
	
	IEnumerator BannerImageDownload(string url)
	{
		// Appends the current tick count as a query value so that each request URL differs.
		WWW www = new WWW(url + "?time=" + System.DateTime.Now.Ticks);
		yield return www;
		
		// エラー発生
		if(www.error != null) {
			Debug.Log("Error" + www.error);
			yield break;
		}
		
		// テクスチャサイズを設定する。
		UITexture bannerTex = eventButton.transform.FindChild("Texture").GetComponent<UITexture>();
		bannerTex.gameObject.SetActive(true);
		bannerTex.mainTexture = www.texture;
		bannerTex.MakePixelPerfect();
	}
	
	/// <summary>
	/// Destroy takes effect at the end of the frame, so childCount does not shrink while the loop
	/// runs and each child is reached.
	/// </summary>
	protected override void OnBackComplete ()
	{
		// スクロール位置をリセット
		grid.transform.parent.GetComponent<UIScrollView>().ResetPosition();
		
		//削除
		for(int i = 0; i < grid.transform.childCount; ++i)
		{
			Destroy(grid.transform.GetChild(i).gameObject);
		}
	}	
}
