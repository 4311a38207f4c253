/*
 * Shows the daily login reward calendar across several grids, marking past, current and future
 * days. The close button stays disabled for two seconds. Closing opens a reward dialog for today's
 * item.
 */
using UnityEngine;

public class LoginBonusDlg : DialogBase {
    
    const int MAX_ROW_COUNT = 5;
    public UIGrid[] gridList;
    public GameObject itemPrefab;
    
    bool bClose;
    public UIButton closeButton;
    
    DailyLoginRewardItem getItemData;

    public void InitLoginBonusDlg(APIPlayerInfoGetRes res) {
        closeButton.isEnabled = false;
        
        bClose = false;
        int gridIndex = 0;
        int gridAddItemIndex = 0;
        int resIndex = 0;
        // Items fill the grids in order, MAX_ROW_COUNT to each, so 7 items put 5 in the first grid
        // and 2 in the second.
        foreach (DailyLoginRewardItem item in res.dailyLoginRewardItemList) {
            GameObject go = NGUITools.AddChild(gridList[gridIndex].gameObject, itemPrefab);
            LoginBonusItem.STATE state = LoginBonusItem.STATE.NOT_YET;
            // todayDailyLoginCount counts from 1: with a count of 3, items 0 and 1 are rewarded,
            // item 2 is current and saved in getItemData, and later items are not yet due.
            if(res.todayDailyLoginCount-1 > resIndex){
                state = LoginBonusItem.STATE.REWARDED;
            }else if(res.todayDailyLoginCount-1 == resIndex){
                state = LoginBonusItem.STATE.REWARD_CURRENT;
                getItemData = item;
            }else{
                state = LoginBonusItem.STATE.NOT_YET;
            }
            go.GetComponent<LoginBonusItem>().InitLoginBonusItem(item, state);
            gridAddItemIndex++;
            resIndex++;
            if (gridAddItemIndex >= MAX_ROW_COUNT) {
                gridIndex++;
                gridAddItemIndex = 0;
            }
        }

        foreach (UIGrid grid in gridList) {
            grid.repositionNow = true;
        }

        // InvokeClose runs after two seconds and enables the close button and the back button
        // together.
        base.Invoke("InvokeClose", 2.0f);
    }

    void InvokeClose() {
        bClose = true;
        closeButton.isEnabled = true;
    }

    public void OnClickClose() {
        Singleton<SoundManager>.Instance.PlayEffect("UI/btn_click", false, 1f);
        Close(false);
        GameObject dlg = Singleton<DialogManager>.Instance.AddDialog("CommonRewardDlg", string.Empty, null, Dialog.Option.BLACK_MASK);
        RewardItem reward = new RewardItem();
        // Builds the reward from today's item saved during init.
        reward.rewardItemCategory = getItemData.itemCategory;
        reward.rewardItemId = getItemData.itemId;
        reward.rewardItemNum = getItemData.itemNum;
        dlg.GetComponent<CommonRewardDlg>().InitCommonRewardDlg(reward, "ログインボーナス", "ログインボーナスで\n{0}を手に入れました。\n\n（ギフトボックスで確認できます）");
    }

    public override void OnMaskClicked()
    {
    }
    
    // 閉じられるようになるまでバックボタンでの終了を出来なくする
    public override void OnBackButtonClickForAndroid()
    {
        if (bClose) {
            base.OnBackButtonClickForAndroid();
        }
    }
}
