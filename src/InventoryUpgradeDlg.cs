/*
 * Offers to enlarge the equipment inventory for moon stones. On start it shows the price, the
 * current and target capacity and the moon stone balance, in red when the balance is too low.
 * Confirming with enough stones sends the upgrade request; otherwise a yes/no prompt can close all
 * dialogs and go to the shop. bServerConnect blocks the Android back button while the request is
 * open.
 */
using UnityEngine;
using TapjoyUnity;

public class InventoryUpgradeDlg : DialogBase {
 
    public UILabel currentInvenLabel;
    public UILabel targetInvenLabel;
    public UILabel currentMoonstoneLabel;

    bool bServerConnect;
    
    public override void Start()
    {
        base.Start();

        /////////////////////////////////////
        // コメントラベル
        /////////////////////////////////////
        commentLabel_.text = string.Format("ムーンストーン{0}個を使って\n装備枠を拡張しますか？", ZZDataContainer.Instance.GetCommonValueInt(ZZGameDefine.ZZDATA_COMMON_VALUE_KEY.PRICE_INVENTORY_INCREASE));
     
        currentInvenLabel.text = Singleton<UserinfoManager>.Instance.Inventory.ToString();
        // The target is the current capacity plus the configured increase, so 100 slots with an
        // increase of 10 shows 110. The empty-string prefix turns the int sum into text.
        targetInvenLabel.text = string.Empty + (Singleton<UserinfoManager>.Instance.Inventory + ZZDataContainer.Instance.GetCommonValueInt(ZZGameDefine.ZZDATA_COMMON_VALUE_KEY.INVENTORY_INCREASE_NUM));
        currentMoonstoneLabel.text = Singleton<UserinfoManager>.Instance.MoonStone.ToString();

        if (Singleton<UserinfoManager>.Instance.MoonStone < ZZDataContainer.Instance.GetCommonValueInt(ZZGameDefine.ZZDATA_COMMON_VALUE_KEY.PRICE_INVENTORY_INCREASE)) {
            currentMoonstoneLabel.color = Color.red;
        }
    }
    
    public void OnClickYes() {
        Singleton<SoundManager>.Instance.PlayEffect("UI/btn_click", false, 1f);
        
        // Checked again against the balance at click time, not against what Start showed.
        if (Singleton<UserinfoManager>.Instance.MoonStone < ZZDataContainer.Instance.GetCommonValueInt(ZZGameDefine.ZZDATA_COMMON_VALUE_KEY.PRICE_INVENTORY_INCREASE)) {
            GameObject dlg = Singleton<DialogManager>.Instance.AddDialog("DefaultYesNo", "ムーンストーンが足りません\nムーントーンを購入しますか？", OnConnectMoonStoneShop, Dialog.Option.BLACK_MASK);
        } else {
            RequestBagUpgrade();
        }
    }
    
    void RequestBagUpgrade() {
        bServerConnect = true;
        
        APIShopUpdateReq req = new APIShopUpdateReq();
        NetworkProcesser.SendProcess("/api/shop/AddInventory", req, OnResponsBagUpgrade, true);
    }

    void OnResponsBagUpgrade(WWW response) {
        APIShopUpdateRes res = NetworkProcesser.RecvProcess<APIShopUpdateRes>(response, null, true, true);
        Debug.Log("@@@@@result : " + res.result );
        if( res.result == 0 ) {
            // The stones spent are the old balance minus the returned one: 500 before and 450
            // returned tracks 50. No event is sent when the balance did not change.
            if( Singleton<UserinfoManager>.Instance.MoonStone != res.remainMoonStone ) {
                int value = Singleton<UserinfoManager>.Instance.MoonStone - res.remainMoonStone;
                
                // Tapjoy Event
                Tapjoy.TrackEvent("Economy", "UseMoonstone", "InventoryUpgrade", null, "invenUpgrade", value);
            }
            
            Singleton<UserinfoManager>.Instance.UpdateMoonStone(res.remainMoonStone);
            Singleton<UserinfoManager>.Instance.UpdateMaxInventoryCount(res.currentEquipMaxInventory);

            // The previous capacity in the message is the current Inventory minus the configured
            // increase, read after both updates above; it is not stored from before the request.
            GameObject dlg = Singleton<DialogManager>.Instance.AddDialog("DefaultOk", string.Format("装備枠上限をアップしました。\n\n装備枠 {0}＞{1}", Singleton<UserinfoManager>.Instance.Inventory - ZZDataContainer.Instance.GetCommonValueInt(ZZGameDefine.ZZDATA_COMMON_VALUE_KEY.INVENTORY_INCREASE_NUM), Singleton<UserinfoManager>.Instance.Inventory), null, Dialog.Option.NONE);
            OnButtonClick("ok");
            Close(true);
        }

        // Cleared for any result, so the back button works again after a failed request.
        bServerConnect = false;
    }

    /// <summary>
    /// Only a "yes" answer goes on. It closes every dialog, then loads the shop scene unless that
    /// is already the current scene.
    /// </summary>
    void OnConnectMoonStoneShop(string name) {
        if (name != "yes") {
            return;
        }
        Singleton<DialogManager>.Instance.CloseAll(false);
        
        if( Singleton<SceneManager>.Instance.GetCurrentSceneIndex() != Define.SceneIndex.SHOP_SCENE ) {
            Singleton<SceneManager>.Instance.LoadScene(Define.SceneIndex.SHOP_SCENE, true, 0.15f, 0.0f);
        }
    }
    
    // 通信中はバックボタンでの終了を出来なくする
    public override void OnBackButtonClickForAndroid()
    {
        if( bServerConnect ) {
            return;
        }
        
        base.OnBackButtonClickForAndroid();
    }
}
