/*
 * Entry button for single quests. Its lock is hidden on Start. A click outside tutorial mode first
 * checks inventory space, then records Single as the chosen quest mode and moves on through the
 * base class.
 */
using UnityEngine;

public class QuestButton : ClickToNextSceneForTweenBasePanel
{

    // Use this for initialization
    void Start()
    {
        this.transform.FindChild("lock").gameObject.SetActive(false);
    }


    public override void OnClick()
    {
        // In tutorial mode the inventory check is skipped and the click always proceeds.
        if ((Singleton<TutorialManager>.IsExist() == true) && (Singleton<TutorialManager>.Instance.IsTutorialMode() == true))
        {
        }
        else if (Singleton<UserinfoManager>.Instance.Inventory <= Singleton<UserinfoManager>.Instance.HasEquips.Count)
        {
            Singleton<DialogManager>.Instance.AddDialog("InventoryUpgradeTipDlg", string.Empty);
            return;
        }

        Singleton<UserinfoManager>.Instance.SetLatestSelectQuestMode(ZZGameDefine.QuestMode.Single);
        Singleton<GlobalDataManager>.Instance.CurrentQuestCategory = (int)ZZGameDefine.QuestMode.Single;
        base.OnClick();
    }
}
