/*
 * Offers three ways to get more equipment space: open the inventory upgrade dialog, go to the card
 * build-up scene, or go to the equipment list with a sell-mode flag set in GlobalDataManager.
 */
using UnityEngine;

public class InventoryUpgradeTipDlg : DialogBase {

    public void OnClickInvenUpgrade() {
        GameObject dlg = Singleton<DialogManager>.Instance.AddDialog("InventoryUpgradeDlg", string.Empty, null, Dialog.Option.BLACK_MASK);
    }
    
    public void OnClickKyouka() {
        Singleton<SceneManager>.Instance.LoadScene(Define.SceneIndex.CARD_BUILDUP_SCENE, true, 0.15f, 0.0f);
    }
    
    public void OnClickEquipSell() {
        Singleton<SceneManager>.Instance.LoadScene(Define.SceneIndex.EQUIP_ITEM_LIST_SCENE, true, 0.15f, 0.0f);
        Singleton<GlobalDataManager>.Instance.bEquipSellModeReserved = true;
    }
}
