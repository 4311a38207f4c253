/*
 * Gates entry to multi quests. On Start it greys the button and shows a lock if the player's level
 * is below the unlock level. A click checks the tutorial step, the level and inventory space
 * before requesting multi stage info. On success it records Multi as the chosen quest mode, stores
 * the stage info and moves on through the base class, or shows a notice if no stage is active.
 */
using UnityEngine;

public class MultiQuestButton : ClickToNextSceneForTweenBasePanel
{
    // Use this for initialization
    void Start()
    {
        if (ZZDataContainer.Instance.GetCommonValueInt(ZZGameDefine.ZZDATA_COMMON_VALUE_KEY.UNLOCK_MENU_MULTI_QUEST) > Singleton<UserinfoManager>.Instance.Level)
        {
            this.GetComponent<UISprite>().color = Color.gray;
            this.transform.FindChild("lock").gameObject.SetActive(true);
        }
    }

    public override void OnClick()
    {
        // During the multi quest tutorial step the level and inventory checks are skipped.
        if((Singleton<TutorialManager>.IsExist()== true) && (Singleton<UserinfoManager>.Instance.GetTutorialStep() == (int)ZZGameDefine.TUTORIAL_STEP.TUTORIAL_MULTI_QUESET))
        {
            RequestMultiStageInfo();
            return;
        }

        if (ZZDataContainer.Instance.GetCommonValueInt(ZZGameDefine.ZZDATA_COMMON_VALUE_KEY.UNLOCK_MENU_MULTI_QUEST) > Singleton<UserinfoManager>.Instance.Level)
        {
            Singleton<DialogManager>.Instance.AddDialog("DefaultOk", string.Format("レベルが足りません\n\n必要レベル：{0}", ZZDataContainer.Instance.GetCommonValueInt(ZZGameDefine.ZZDATA_COMMON_VALUE_KEY.UNLOCK_MENU_MULTI_QUEST)));
            return;
        }

        // The inventory counts as full when capacity is at or below the number of equips held; for
        // example, 50 slots with 50 equips shows the upgrade tip.
        if (Singleton<UserinfoManager>.Instance.Inventory <= Singleton<UserinfoManager>.Instance.HasEquips.Count)
        {
            Singleton<DialogManager>.Instance.AddDialog("InventoryUpgradeTipDlg", string.Empty);
            return;
        }

        RequestMultiStageInfo();
    }

    private void RequestMultiStageInfo()
    {
        APIMultiStageInfoReq req = new APIMultiStageInfoReq();
        NetworkProcesser.SendProcess("/api/ranking/GetMultiStageInfo", req, OnResponsMultriStageInfo, true);
    }

    private void OnResponsMultriStageInfo(WWW response)
    {
        APIMultiStageInfoRes res = NetworkProcesser.RecvProcess<APIMultiStageInfoRes>(response);
        if (res.result == (int)ResponseCode.SUCCESS)
        {
            // The quest mode is recorded here, so the lobby scrolls toward multi quests the next
            // time Start runs outside the tutorial.
            Singleton<UserinfoManager>.Instance.SetLatestSelectQuestMode(ZZGameDefine.QuestMode.Multi);
            Singleton<GlobalDataManager>.Instance.CurrentQuestCategory = (int)ZZGameDefine.QuestMode.Multi;
            Singleton<GlobalDataManager>.Instance.multiStageInfo = res;
            // Mode and stage info are stored even when stageInfo is null, in which case the scene
            // does not change.
            if (res.stageInfo != null)
            {
                base.OnClick();
            }
            else
            {
                Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "期間中ではありません");
            }
        }
    }
}
