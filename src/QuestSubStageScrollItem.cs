/*
 * One stage row in the sub-stage list. InitSubStageScrollItem fills the labels, lock and clear
 * mark from the stage data and the player's progress, and it must run before OnClick, which uses
 * the stored parent panel and stage. A tap enters the stage when the user's level and sunstone are
 * high enough. Otherwise a chain of dialogs offers a sunstone refill paid in moonstone, or a move
 * to the shop scene. The refill runs OnSunstoneMsg, OnSunstoneDlg, RequestSunstoneRecovery and
 * OnResponsShopUpdate in that order.
 */
using UnityEngine;

public class QuestSubStageScrollItem : MonoBehaviour
{
	public UILabel sunStoneCountLabel;
	public UILabel stageNameLabel;
	public UILabel mapNameLabel;
	public UILabel needLevelLabel;
	public GameObject lockObject;
	public GameObject clearMark;
	
	private QuestSubStagePanel parentPanel;
	private ZZData_QuestStage questStage;
	
	public void InitSubStageScrollItem(QuestSubStagePanel parent, ZZData_QuestStage stage, bool bLock)
	{
		// The object name follows the stage level, for example "sub_stage_3".
		gameObject.name = "sub_stage_" + stage.StageLevel;
		parentPanel = parent;
		questStage = stage;

		sunStoneCountLabel.text = "x" + stage.NeedSunstone;
		// T3WA2セットでの表示のため仮センテンス
		mapNameLabel.text = "WORLD " + stage.MapId.ToString();

		needLevelLabel.text = string.Format("必要Lv.{0}", stage.NeedUserLevel);

		// A locked row masks the name with one "?" per character, so a five-character name shows
		// as "?????".
		if(bLock)
		{
			string lockName = string.Empty;
			for(int i=0; i<stage.StageName.Length; ++i)
			{
				lockName += "?";
			}
			
			stageNameLabel.text = lockName;
			lockObject.SetActive (true);
		}
		else
		{
			stageNameLabel.text = stage.StageName;
			lockObject.SetActive (false);
		}

		// Event stages never show a clear mark, and they turn the lock on when the user's level is
		// below NeedUserLevel. This check can only add a lock, never remove one.
		if (stage.QuestType == (int)ZZGameDefine.QuestMode.Event ||
		    stage.QuestType == (int)ZZGameDefine.QuestMode.EventLimited) {
			if (stage.NeedUserLevel > Singleton<UserinfoManager>.Instance.Level)
					lockObject.SetActive (true);
			clearMark.SetActive (false);
		} else {
			// クリアマークの表示切り替え
			if (Singleton<UserinfoManager>.Instance.LastStageInfo.mapId > stage.MapId) {
					clearMark.SetActive (true);
			} else if (Singleton<UserinfoManager>.Instance.LastStageInfo.stageId > stage.StageLevel) {
					clearMark.SetActive (true);
			} else if (stage.MapId == Singleton<UserinfoManager>.Instance.LastStageInfo.mapId &&
					stage.StageLevel == Singleton<UserinfoManager>.Instance.LastStageInfo.stageId &&
					Singleton<UserinfoManager>.Instance.LastStageInfo.isEndOfMap) {
					clearMark.SetActive (true);
			} else {
					clearMark.SetActive (false);
			}
		}

	}

	private void OnClick()
	{
		// The level check comes first and shows the required level. A row that is locked but meets
		// the level does nothing on tap.
		if (questStage.NeedUserLevel > Singleton<UserinfoManager>.Instance.Level) { 
			Singleton<DialogManager>.Instance.AddDialog("DefaultOk", string.Format("レベルが足りません\n\n必要レベル：{0}", questStage.NeedUserLevel), null, Dialog.Option.NONE);
		} else if (!lockObject.activeSelf) {
			// Entry needs SunStone at least NeedSunstone; equal counts are enough.
			if (questStage.NeedSunstone <= Singleton<UserinfoManager>.Instance.SunStone) {
				parentPanel.OnSelectSubStage(questStage);
			} else {
					Singleton<DialogManager>.Instance.AddDialog("DefaultYesNo", "サンストーンが足りません\nサンストーンを全回復しますか？", OnSunstoneMsg, Dialog.Option.NONE);
			}
		}
	}

	private void OnSunstoneMsg(string name)
	{
		// The answer is lower-cased before comparing here, while the later dialogs compare it with
		// "yes" exactly.
		if (name.ToLower() == "yes") {
			Singleton<DialogManager>.Instance.AddDialog ("MoonstoneYesNoDlg", string.Format ("ムーンストーン{0}個を使って\nサンストーンを全回復しますか？", (int)ZZDataContainer.Instance.GetCommonValueInt (ZZGameDefine.ZZDATA_COMMON_VALUE_KEY.PRICE_RECORVERY_SUNSTONE)), OnSunstoneDlg, Dialog.Option.BLACK_MASK);
		}
	}

	private void OnSunstoneDlg(string name)
	{
		if (name == "yes") {
			// A full sunstone count only shows a message and sends no request.
			if (Singleton<UserinfoManager>.Instance.SunStone >= Singleton<UserinfoManager>.Instance.MaxSunStone)
			{
				Singleton<DialogManager>.Instance.AddDialog ("DefaultOk", "Max Sunstone", null, Dialog.Option.BLACK_MASK);
				return;
			}

			// The refill price comes from the common value PRICE_RECORVERY_SUNSTONE; with too
			// little moonstone the user is offered the shop scene instead.
			if (Singleton<UserinfoManager>.Instance.MoonStone >= ZZDataContainer.Instance.GetCommonValueInt (ZZGameDefine.ZZDATA_COMMON_VALUE_KEY.PRICE_RECORVERY_SUNSTONE))
			{
				this.RequestSunstoneRecovery ();
			} 
			else 
			{
				Singleton<DialogManager>.Instance.AddDialog ("DefaultYesNo", "ムーンストーンが足りません\nムーントーンを購入しますか？", OnMoonStoneBuy, Dialog.Option.BLACK_MASK);
			}
		}
	}

	private void OnMoonStoneBuy(string name)
	{
		if (name == "yes") {
			Singleton<SceneManager>.Instance.LoadScene (Define.SceneIndex.SHOP_SCENE, bLoadingUseEffect: true, fFadeTime: 0.15f, fFadeDelay: 0.0f);
		}
	}

	private void RequestSunstoneRecovery()
	{
		APIShopUpdateReq req = new APIShopUpdateReq();
		NetworkProcesser.SendProcess("/api/shop/BuySunstone", req, OnResponsShopUpdate, true);
	}
	
	/// <summary>
	/// On result 0, moonstone use is reported to Tapjoy and the local sunstone and moonstone counts
	/// are updated.
	/// </summary>
	private void OnResponsShopUpdate(WWW respons)
	{
		// 汎用のエラーチェック関数に丸投げ！
		APIShopUpdateRes res = NetworkProcesser.RecvProcess<APIShopUpdateRes>(respons, null, true, true);
		
		// リザルトコード：0
		if (res.result == 0) {
						// ムーンストーン数が変わってたら、Tapjoyに書き出す
						if (Singleton<UserinfoManager>.Instance.MoonStone != res.remainMoonStone) {
								// Computed before UpdateMoonStone runs; afterwards the difference
								// would be zero. For example, 100 held and 90 remaining gives 10
								// used.
								int usedMoonStone = Singleton<UserinfoManager>.Instance.MoonStone - res.remainMoonStone;
								TapjoyUnity.Tapjoy.TrackEvent ("Economy", "UseMoonstone", "Sunstone Refill", null, "sunstoneBuy", usedMoonStone, null, 0L, null, 0L);
						}

						//	サンストーン情報更新
						Singleton<UserinfoManager>.Instance.UpdateSunStoneFromBuy (res.currentSunStone);
						Singleton<UserinfoManager>.Instance.UpdateMoonStone (res.remainMoonStone);

						Singleton<DialogManager>.Instance.AddDialog ("DefaultOk", "サンストーンを全回復しました", null, Dialog.Option.BLACK_MASK);
				}
	}
}
