/*
 * Opens the event quest list when the button is pressed. If the equipment inventory is full, it
 * shows an upgrade tip and sends nothing. Otherwise it asks the server for the event map list. On
 * a successful, non-empty reply it records event mode and quest category 3, then lets the base
 * class move to the next scene. A master data version error instead shows a dialog whose callback
 * sends the player back to the entrance scene.
 */
using UnityEngine;

using LitJson;

public class EventQuestButton : ClickToNextSceneForTweenBasePanel {
    
    void Start () {
    }
    
    public override void OnClick () {

        // Full means the number of held equips has reached or passed the capacity: capacity 50
        // with 50 equips shows the tip and no request is sent.
        if (Singleton<UserinfoManager>.Instance.Inventory <= Singleton<UserinfoManager>.Instance.HasEquips.Count) {
            Singleton<DialogManager>.Instance.AddDialog ("InventoryUpgradeTipDlg", string.Empty, null, Dialog.Option.BLACK_MASK);
        } else {
            RequestEventQuestList();
        }
    }

    void RequestEventQuestList ()
    {   
        APIStageEventListReq erp = new APIStageEventListReq();
        erp.MasterVer = Singleton<UserinfoManager>.Instance.MasterVer;
        NetworkProcesser.SendProcess("/api/quest/GetEventMapList", erp, OnResponsEventQuestList, true);
    }

    void OnResponsEventQuestList (WWW respons)
    {   
        // MASTER_DATA_VERSION_ERROR is passed in the list of response codes, and the else-if below
        // has its own branch for that result.
        APIStageEventListRes res = NetworkProcesser.RecvProcess<APIStageEventListRes>(respons, new ResponseCode[]{ ResponseCode.MASTER_DATA_VERSION_ERROR }, true, true);
        if (res.result == 0)
        {
            if(res.eventMapList == null || res.eventMapList.Count == 0)
            {
                Singleton<DialogManager>.Instance.AddDialog ("DefaultOk", "現在、開催中のイベントはありません", null, Dialog.Option.BLACK_MASK);
            }
            else
            {   
                Singleton<UserinfoManager>.Instance.SetLatestSelectQuestMode(ZZGameDefine.QuestMode.Event);
                Singleton<GlobalDataManager>.Instance.CurrentQuestCategory = 3;
                // The scene change only happens here, after a non-empty reply arrives, so pressing
                // the button never leaves the current scene on its own.
                base.OnClick ();
            }
            // Stored on every successful reply, including an empty list.
            Singleton<GlobalDataManager>.Instance.eventStageList = res;
        }
        else if (res.result == (int)ResponseCode.MASTER_DATA_VERSION_ERROR)
        {
            Singleton<DialogManager>.Instance.AddDialog ("DefaultOk", "クライアントバージョンのアップデートが必要です。\n\nタイトル画面に戻ります", OnMasterDataUpdate, Dialog.Option.NO_TAIL_ANIM);
        }
    }
    void OnMasterDataUpdate (string name)
    {
        Singleton<SceneManager>.Instance.LoadScene (Define.SceneIndex.ENTRANCE_SCENE, true, 0.15f, 0f);
    }
}
