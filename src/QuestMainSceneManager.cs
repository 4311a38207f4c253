/*
 * Coordinates the quest scene's panels and the request that starts a stage. OnBattleStart checks
 * the team deck and inventory space, then RequestStageStart sends the start call behind the
 * bRequest guard so only one request is pending. The response either loads the battle loading
 * scene or shows a dialog and releases the guard. When sunstone runs short, a chain of dialog
 * callbacks leads either to the shop scene or to a refill request whose response updates both
 * currencies.
 */
using UnityEngine;

public class QuestMainSceneManager : Singleton<QuestMainSceneManager>, IQuestSceneManager
{
	public QuestMainPanel				questMainPanel;
	public QuestSubStagePanel			questSubStagePanel;
	public SupporterSelectPanel			supportSelectPanel;
	public BattleReadyPanel				battleReadyPanel;
	
	/// <summary>
	/// Set before the start request is sent and cleared on every non-success response; on success
	/// it stays set while the scene changes.
	/// </summary>
	private bool bRequest;

	public void Start()
	{
		supportSelectPanel.SetBattleReadyPanel(battleReadyPanel);
	}
	
	public void OnBattleStart()
	{
		// Battle settings for the selected stage are applied before the checks, so they stay set
		// even when a check below returns early.
		Singleton<BattleDataController>.Instance.SetBattleStageSetting(Singleton<GlobalDataManager>.Instance.CurrentSelectStage);

		if (Singleton<UserinfoManager>.Instance.TeamDeckHelper.GetCurrentTeamDeck() == null)
			return;

		// Any empty deck slot stops the start without a dialog.
		for (int i = 0; i < Singleton<UserinfoManager>.Instance.TeamDeckHelper.GetCurrentTeamDeck().Count; ++i)
		{
			if (Singleton<UserinfoManager>.Instance.TeamDeckHelper.GetCurrentTeamDeck()[i] == null)
			{
				return;
			}
		}

		// 인벤토리 최대 이상일때
		if (UserinfoManager.Instance.Inventory <= Singleton<UserinfoManager>.Instance.HasEquips.Count)
		{
			// Reached when owned equipment has reached inventory capacity, e.g. 100 items with
			// capacity 100.
			Singleton<DialogManager>.Instance.AddDialog("InventoryUpgradeTipDlg", string.Empty, null, Dialog.Option.BLACK_MASK);
			return;
		}

		RequestStageStart();
	}

	void RequestStageStart()
	{
		if (bRequest)
			return;

		// The request carries the selected stage's level and map id and the chosen supporter's id.
		APIStageStartReq request = new APIStageStartReq();
		request.StageLevel = Singleton<GlobalDataManager>.Instance.CurrentSelectStage.StageLevel;
		request.MapId = Singleton<GlobalDataManager>.Instance.CurrentSelectStage.MapId;
		request.SupporterUid = Singleton<GlobalDataManager>.Instance.SupporterForBattle.SupporterId;
		
		bRequest = true;

		NetworkProcesser.SendProcess("/api/quest/startStage", request, OnResponsStageStart);
	}
	
	void OnResponsStageStart(WWW response)
	{
		// The three codes passed here are the ones given their own branches below.
		APIStageStartRes respons = NetworkProcesser.RecvProcess<APIStageStartRes>(response, new ResponseCode[] { ResponseCode.NOT_ENOUGH_SUNSTONE, ResponseCode.INVALID_STAGE_INDEX, ResponseCode.EVENT_EXPIRED });
				
		if (respons.result == (int)ResponseCode.SUCCESS)
		{
			Singleton<SoundManager>.Instance.PlayEffect("UI/stage_start", false, 1);
			// Reward and token from the response are stored before the scene changes.
			Singleton<BattleDataController>.Instance.SetBattleReward (respons);	// 보상을 미리 받아둠.
			Singleton<BattleDataController>.Instance.SetBattleToken(respons.token);

			Singleton<UserinfoManager>.Instance.UpdateSunStoneWithTimestamp(respons.stageStartRemainSunstone, respons.remainTimeRecoverySunstone);

			// The supporter used in this battle is dropped from the cached list; when it is absent
			// nothing is removed.
			int findIndex = UserinfoManager.Instance.SupporterList.FindIndex(x => x.SupporterId == GlobalDataManager.Instance.SupporterForBattle.SupporterId);
			if (findIndex != -1)
			{
				UserinfoManager.Instance.SupporterList.RemoveAt(findIndex);
			}
			
			Singleton<SceneManager>.Instance.LoadScene(Define.SceneIndex.BATTLE_LOADING_SCENE, true);
			Destroy(Singleton<CommonTopBottomWidgetController>.Instance.gameObject);
			return;
		}
		else if (respons.result == (int)ResponseCode.NOT_ENOUGH_SUNSTONE)
		{
			// Offers a full refill; OnSunstoneMsg receives the pressed button's name.
			Singleton<DialogManager>.Instance.AddDialog("DefaultYesNo", "サンストーンが足りません\nサンストーンを全回復しますか？", OnSunstoneMsg, Dialog.Option.BLACK_MASK);
			bRequest = false;
		}
		else if (respons.result == (int)ResponseCode.INVALID_STAGE_INDEX)
		{
			Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "Invalid Stage Index", null, Dialog.Option.BLACK_MASK);

			Debug.LogError("invalid stage index");
			bRequest = false;
		}
		else if (respons.result == (int)ResponseCode.EVENT_EXPIRED)
		{
			Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "イベントの期間ではありません", null, Dialog.Option.BLACK_MASK);
			bRequest = false;
		}
		else
			bRequest = false;
	}

	void OnSunstoneMsg(string name)
	{
		// Compared case-insensitively, unlike the exact "yes" checks in OnSunstoneDlg and
		// OnMoonStoneBuy.
		if (name.ToLower() == "yes")
		{
			Singleton<DialogManager>.Instance.AddDialog("MoonstoneYesNoDlg", string.Format("ムーンストーン{0}個を使って\nサンストーンを全回復しますか？", ZZDataContainer.Instance.GetCommonValueInt(ZZGameDefine.ZZDATA_COMMON_VALUE_KEY.PRICE_RECORVERY_SUNSTONE)), OnSunstoneDlg, Dialog.Option.BLACK_MASK);
		}
	}

	void OnSunstoneDlg(string name)
	{
		if (name == "yes")
		{
			// 이미 최대보다 선스톤이 많을때
			if (Singleton<UserinfoManager>.Instance.SunStone >= Singleton<UserinfoManager>.Instance.MaxSunStone)
			{
				Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "Max Sunstone", null, Dialog.Option.BLACK_MASK);
				return;
			}

			// With enough moonstone for the configured refill price the purchase is sent;
			// otherwise the shop is offered.
			if (Singleton<UserinfoManager>.Instance.MoonStone >= ZZDataContainer.Instance.GetCommonValueInt(ZZGameDefine.ZZDATA_COMMON_VALUE_KEY.PRICE_RECORVERY_SUNSTONE))
			{
				RequestSunstoneFull();
			}
			else
			{
				Singleton<DialogManager>.Instance.AddDialog("DefaultYesNo", "ムーンストーンが足りません\nムーントーンを購入しますか？", OnMoonStoneBuy, Dialog.Option.BLACK_MASK);
			}
		}
	}

	void OnMoonStoneBuy(string name)
	{
		if (name == "yes")
		{
			Singleton<SceneManager>.Instance.LoadScene(Define.SceneIndex.SHOP_SCENE, true);
		}
	}
	
	private void RequestSunstoneFull()
	{
		APIShopUpdateReq request = new APIShopUpdateReq();
		NetworkProcesser.SendProcess("/api/shop/BuySunstone", request, OnResponsShopUpdateForSunstone);
	}
	
	void OnResponsShopUpdateForSunstone(WWW respons)
	{
		APIShopUpdateRes respon = NetworkProcesser.RecvProcess<APIShopUpdateRes>(respons);
		
		// 받아오기 성공
		if (respon.result == (int)ResponseCode.SUCCESS)
		{
			// Spending is tracked only when the balance changed: 50 before and 40 remaining
			// records 10. Non-success results show nothing.
			if (Singleton<UserinfoManager>.Instance.MoonStone != respon.remainMoonStone)
			{
				int usedCoinAmount = Singleton<UserinfoManager>.Instance.MoonStone - respon.remainMoonStone;
				TapjoyUnity.Tapjoy.TrackEvent ("Economy", "UseMoonstone", "Sunstone Refill", null, "sunstoneBuy", usedCoinAmount, null, 0, null, 0);
			}
			
			Singleton<UserinfoManager>.Instance.UpdateSunStoneFromBuy(respon.currentSunStone);
			Singleton<UserinfoManager>.Instance.UpdateMoonStone(respon.remainMoonStone);
			Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "サンストーンを全回復しました", null, Dialog.Option.BLACK_MASK);
		}
	}
	
}
