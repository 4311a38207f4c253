/*
 * Starts a multi-stage battle and handles the sunstone shortage flow around it. OnBattleStart
 * stores the stage setting, then either stops on a full equipment inventory or sends a start
 * request carrying the team's average level. bRequest blocks a second request until a failure
 * response clears it. A successful response stores reward, token and entry player data, updates
 * sunstones and loads the battle loading scene. A shortage leads through yes/no dialogs to either
 * a moonstone refill request or the shop.
 */
using UnityEngine;
using System.Collections.Generic;

public class MultiQuestSceneManager : Singleton<MultiQuestSceneManager>, IQuestSceneManager
{
    public MultiQuestMainPanel mainPanel;
    public MultiQuestSupporterSelectPanel supporterPanel;
    public BattleReadyPanel battleReadyPanel;


    /// <summary>
    /// Set when a start request is sent; cleared on every non-success response and left set on
    /// success, where the scene changes.
    /// </summary>
    bool bRequest = false;
    public void OnBattleStart()
    {
        Singleton<BattleDataController>.Instance.SetBattleStageSetting(Singleton<GlobalDataManager>.Instance.multiStageInfo.stageInfo);
        // When the tutorial manager exists and the step is 10, the inventory check is skipped.
        // Otherwise an inventory capacity at or below the owned equipment count shows the upgrade
        // tip instead of starting.
        if (Singleton<TutorialManager>.IsExist() && Singleton<UserinfoManager>.Instance.GetTutorialStep() == 10)
        {
            RequestMultiStageStart();
        }
        else if (Singleton<UserinfoManager>.Instance.Inventory <= Singleton<UserinfoManager>.Instance.HasEquips.Count)
        {
            Singleton<DialogManager>.Instance.AddDialog("InventoryUpgradeTipDlg", string.Empty, null, Dialog.Option.BLACK_MASK);
        }
        else
        {
            RequestMultiStageStart();
        }
    }

    private void RequestMultiStageStart()
    {
        if (bRequest)
            return;

        APIStageMultiStartReq req = new APIStageMultiStartReq();
        int i, avg = 0;

        // Integer average of the first three equipped characters' levels, so 10, 11 and 13 give 34
        // / 3 = 11; EquipCharacters needs at least three entries.
        for (i = 0; i < 3; i++)
        {
            avg += Singleton<BattleDataController>.Instance.EquipCharacters[i].Cha_Level;
        }
        req.AvgLevel = avg / 3;

        bRequest = true;
        NetworkProcesser.SendProcess("/api/quest/StartMultiStage", req, OnResponsMultiStageStart, true);
    }

    void OnResponsMultiStageStart(WWW response)
    {
        // Both codes listed here are passed to RecvProcess and handled in the branches below.
        APIStageMultiStartRes res = NetworkProcesser.RecvProcess<APIStageMultiStartRes>(response, new ResponseCode[] { ResponseCode.NOT_ENOUGH_SUNSTONE, ResponseCode.INVALID_STAGE_INDEX });

        if (res.result == (int)ResponseCode.SUCCESS)
        {
            Singleton<SoundManager>.Instance.PlayEffect("UI/stage_start");
            Singleton<BattleDataController>.Instance.SetBattleReward(res);
            Singleton<BattleDataController>.Instance.SetBattleToken(res.token);

            List<MULTI_QUEST_ENTRY_PLAYER_DATA> list = new List<MULTI_QUEST_ENTRY_PLAYER_DATA>();
            foreach (var m in res.entryPlayerList)
            {
                list.Add(new MULTI_QUEST_ENTRY_PLAYER_DATA(m.playerUid, m.playerNickName, m.cardId, m.cardEvolutionCount, m.cardLevel, m.playerLevel, m.scorePerWave));
            }
            Singleton<BattleDataController>.Instance.SetMultiQuestEntryPlayerData(list);


            Singleton<UserinfoManager>.Instance.UpdateSunStoneWithTimestamp(res.stageStartRemainSunstone, res.remainTimeRecoverySunstone);

            Singleton<SceneManager>.Instance.LoadScene(Define.SceneIndex.BATTLE_LOADING_SCENE, true, 0.15f, 0f);
            // The shared top/bottom widget is destroyed as the battle loading scene is loaded.
            Destroy(Singleton<CommonTopBottomWidgetController>.Instance.gameObject);
        }
        else if (res.result == (int)ResponseCode.NOT_ENOUGH_SUNSTONE)
        {
            bRequest = false;
            Singleton<DialogManager>.Instance.AddDialog("DefaultYesNo", "サンストーンが足りません\nサンストーンを全回復しますか？", OnSunstoneMsg, Dialog.Option.BLACK_MASK);
        }
        else if (res.result == (int)ResponseCode.INVALID_STAGE_INDEX)
        {
            bRequest = false;
            Debug.LogError("invalid stage index");
        }
        else
        {
            bRequest = false;
        }
    }

    private void OnSunstoneMsg(string name)
    {
        // Accepts "yes" in any letter case, while the later handlers compare it exactly.
        if (name.ToLower() == "yes")
        {
            Singleton<DialogManager>.Instance.AddDialog("MoonstoneYesNoDlg",
            string.Format("ムーンストーン{0}個を使って\nサンストーンを全回復しますか？", ZZDataContainer.Instance.GetCommonValueInt(ZZGameDefine.ZZDATA_COMMON_VALUE_KEY.PRICE_RECORVERY_SUNSTONE)), OnSunstoneDlg, Dialog.Option.BLACK_MASK);

        }
    }

    private void OnSunstoneDlg(string name)
    {
        if (name == "yes")
        {
            // Refill is refused when sunstones are already at the maximum. Otherwise the refill
            // price from common values is compared with the moonstone balance, and a short balance
            // offers the shop.
            if (Singleton<UserinfoManager>.Instance.SunStone >= Singleton<UserinfoManager>.Instance.MaxSunStone)
            {
                Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "Max Sunstone", null, Dialog.Option.BLACK_MASK);
                return;
            }

            if (Singleton<UserinfoManager>.Instance.MoonStone >= ZZDataContainer.Instance.GetCommonValueInt(ZZGameDefine.ZZDATA_COMMON_VALUE_KEY.PRICE_RECORVERY_SUNSTONE))
            {
                RequestSunstoneFull();
            }
            else
            {
                Singleton<DialogManager>.Instance.AddDialog(
                    "DefaultYesNo", "ムーンストーンが足りません\nムーントーンを購入しますか？", OnMoonStoneBuy, Dialog.Option.BLACK_MASK);
            }
        }
    }

    private void OnMoonStoneBuy(string name)
    {
        if (name == "yes")
        {
            Singleton<SceneManager>.Instance.LoadScene(Define.SceneIndex.SHOP_SCENE, true, 0.15f, 0f);
        }
    }

    private void RequestSunstoneFull()
    {
        APIShopUpdateReq req = new APIShopUpdateReq();
        NetworkProcesser.SendProcess("/api/shop/BuySunstone", req, OnResponsShopUpdateForSunstone, true);
    }

    private void OnResponsShopUpdateForSunstone(WWW respons)
    {
        APIShopUpdateRes res = NetworkProcesser.RecvProcess<APIShopUpdateRes>(respons);

        if (res.result == (int)ResponseCode.SUCCESS)
        {
            //現在のムーンストーン数カウント
            if (Singleton<UserinfoManager>.Instance.MoonStone != res.remainMoonStone)
            {
                //購入後のムーンストーンから使ったムーンストーン数を取得
                int moonstone = Singleton<UserinfoManager>.Instance.MoonStone - res.remainMoonStone;
                //使用したムーンストーン数分トラッキリング
                // Tapjoyのトラッキングにてサンストーン回復なら"sunstoneBuy"このようにトラッキング
                TapjoyUnity.Tapjoy.TrackEvent("Economy", "UseMoonstone", "Sunstone Refill", null, "sunstoneBuy", moonstone, null, 0, null, 0);

            }
            // Moonstones are updated only after the spent amount was worked out from the old
            // balance; 100 held with 70 remaining tracks 30.
            Singleton<UserinfoManager>.Instance.UpdateSunStoneFromBuy(res.currentSunStone);
            Singleton<UserinfoManager>.Instance.UpdateMoonStone(res.remainMoonStone);
            Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "サンストーンを全回復しました", null, Dialog.Option.BLACK_MASK);
        }
    }
}
