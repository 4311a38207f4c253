/*
 * Gift box dialog. On start it clears the new-gift flag and fetches the gift list, then builds one
 * row for each gift with a nonzero count. Receiving one gift or all of them sends gift ids to the
 * open endpoint. The reply applies the rewards, removes the opened gifts from the list and their
 * rows from the grid, and updates the count label and the receive-all button. bServerConnect is
 * true from sending an open request until its reply is handled, and blocks the Android back button
 * meanwhile.
 */
using UnityEngine;
using System.Collections.Generic;
using TapjoyUnity;

public class GiftDlg : DialogBase {

    public UIGrid grid;

    public UIScrollView scrollView;
    public GameObject itemPrefab;

    /// <summary>
    /// Gifts from the last successful list reply, minus those opened since; null until such a reply
    /// arrives.
    /// </summary>
    List<ZZData_Gift> giftItemLIst;

    public UIButton getAllButton;
    public UILabel giftCount;

    /// <summary>
    /// Set when an open request is sent and cleared when its reply is handled, whatever the result.
    /// </summary>
    bool bServerConnect;
    
    public override void OnMaskClicked()
    {
    }
    
    public override void Start() {
        base.Start();
        Singleton<UserinfoManager>.Instance.ClearNewGift();
        RequestGfitList();
    }

    void RequestGfitList() {
        APIGiftListReq req = new APIGiftListReq();
        NetworkProcesser.SendProcess("/api/gift/GetGiftList", req, OnResponsGiftList, true);
    }

    void OnResponsGiftList(WWW response) {
        APIGiftListRes res = NetworkProcesser.RecvProcess<APIGiftListRes>(response, null, true, true);

        // On a failed call, or a null list, giftItemLIst stays null; OnClickAllReciveButton
        // checks for that.
        if (res.result == 0 && res.giftList != null) {
            giftItemLIst = new List<ZZData_Gift>(res.giftList);
            InitGiftScrollView();

            // ギフトが０個の場合、全部受け取るボタンを消す
            getAllButton.isEnabled = (giftItemLIst.Count == 0) ? false : true;
            giftCount.text = string.Format("{0}個", giftItemLIst.Count);
        }
    }
    
    public void OnClickAllReciveButton() {
        // Rows are only made for gifts with a nonzero count, so the list can hold gifts while the
        // grid has no rows; either empty case stops here.
        if ((giftItemLIst == null) || (giftItemLIst.Count <= 0) || (grid.transform.childCount == 0)) {
            return;
        }

        Singleton<SoundManager>.Instance.PlayEffect("UI/btn_click", false, 1f);

        List<long> giftIDList = new List<long>();
        // Takes at most the first 20 gifts in list order. With 35 gifts, one tap asks for 20, and
        // if all open, a second tap asks for the remaining 15.
        for (int i = 0; i < giftItemLIst.Count; i++) {
            giftIDList.Add(giftItemLIst[i].giftIndex);
            if( giftIDList.Count >= 20 ) {
                break;
            }
        }

        RequestGiftOpen(giftIDList);
    }

    public void OnClickReceive(ZZData_Gift gift) {
        Singleton<SoundManager>.Instance.PlayEffect("UI/btn_click", false, 1f);

        List<long> giftIDList = new List<long>();
        giftIDList.Add(gift.giftIndex);
        RequestGiftOpen(giftIDList);
    }

    void RequestGiftOpen(List<long> giftId) {
        if (giftId.Count == 0) {
            return;
        }

        bServerConnect = true;
        
        APIGiftOpenReq req = new APIGiftOpenReq();
        req.UniqueId = giftId;
        NetworkProcesser.SendProcess("/api/gift/OpenGifts", req, OnResponsGiftOpen, true);
    }

    /// <summary>
    /// Applies the opened rewards and brings the list and grid in line with the reply. bDialogMsg
    /// makes each opened gift show its own named notice; the caller passes true only when exactly
    /// one gift opened.
    /// </summary>
    void GiftProcess(APIGiftOpenRes res, bool bDialogMsg = false) {
        // 戦闘結果として出力されたアイテムをアプリに反映
        foreach (RewardItem item in res.openedItemList ) {
            ProjectCUtil.RewardItemApply(item, false);
        }

        // Each opened id is matched in giftItemLIst to get the category, item id and count used
        // for the notice and the tracking event.
        foreach (long openid in res.openedGiftIdList ) {
            ZZData_Gift gift = giftItemLIst.Find(
                delegate(ZZData_Gift x) {
                    return x.giftIndex == openid;
                }
            );

            switch((ZZGameDefine.ItemCategory)gift.itemCategory) {
                case ZZGameDefine.ItemCategory.Character:{
                        ZZData_Character glCh = ZZDataContainer.Instance.characterList.Find(
                            delegate(ZZData_Character x) {
                                return x.CharacterId == gift.itemId;
                            }
                        );

                        if( bDialogMsg ) {
                            Singleton<DialogManager>.Instance.AddDialog("DefaultOk", string.Format("[{0}] {1}個を受け取りました", glCh.Name, gift.itemCnt), null, Dialog.Option.NONE);
                        }
                    }
                    break;
                case ZZGameDefine.ItemCategory.Equip:{
                        ZZData_Equip glEq = ZZDataContainer.Instance.equipList.Find(
                            delegate(ZZData_Equip x) {
                                return x.EquipmentId == gift.itemId;
                            }
                        );

                        if( bDialogMsg ) {
                            Singleton<DialogManager>.Instance.AddDialog("DefaultOk", string.Format("[{0}] {1}個を受け取りました", glEq.Name, gift.itemCnt), null, Dialog.Option.NONE);
                        }
                    }
                    break;
                case ZZGameDefine.ItemCategory.Item:{
                        ZZData_Item glIt = ZZDataContainer.Instance.itemList.Find(
                            delegate(ZZData_Item x) {
                                return x.ItemId == gift.itemId;
                            }
                        );

                        if( bDialogMsg ) {
                            Singleton<DialogManager>.Instance.AddDialog("DefaultOk", string.Format("[{0}] {1}個を受け取りました", glIt.Name, gift.itemCnt), null, Dialog.Option.NONE);
                        }
                    }
                    break;
                    
                // Moon stone, gold and gacha ticket gifts send a Tapjoy economy event whatever
                // bDialogMsg is. Character, equipment and item gifts only show a notice, and sun
                // stone gifts do neither.
                case ZZGameDefine.ItemCategory.MoonStone:{
                        
                        // Tapjoy Event
                        Tapjoy.TrackEvent("Economy", "EarnMoonstone", "Gift_" + gift.reason, null, "getMoonStone", gift.itemCnt);
                        
                        if( bDialogMsg ) {
                            Singleton<DialogManager>.Instance.AddDialog("DefaultOk", string.Format("[{0}] {1}個を受け取りました", "ムーンストーン", gift.itemCnt), null, Dialog.Option.NONE);
                        }
                    }
                    break;
                case ZZGameDefine.ItemCategory.SunStone:{
                    }
                    break;
                case ZZGameDefine.ItemCategory.Gold:{
                        
                        // Tapjoy Event
                        Tapjoy.TrackEvent("Economy", "EarnGold", "Gift_" + gift.reason, null, "getGold", gift.itemCnt);
                        
                        if( bDialogMsg ) {
                            Singleton<DialogManager>.Instance.AddDialog("DefaultOk", string.Format("[{0}] {1}を受け取りました", "ゴールド", gift.itemCnt), null, Dialog.Option.NONE);
                        }
                    }
                    break;
                case ZZGameDefine.ItemCategory.GachaTicket:{
                        
                        // Tapjoy Event
                        Tapjoy.TrackEvent("Economy", "EarnGachaTicket", "Gift_" + gift.reason, null, "getTicket", gift.itemCnt);
                        
                        if( bDialogMsg ) {
                            Singleton<DialogManager>.Instance.AddDialog("DefaultOk", string.Format("[{0}] {1}個を受け取りました", "ガチャチケット", gift.itemCnt), null, Dialog.Option.NONE);
                        }
                    }
                    break;
            }
            
            // Removes the matched gift, so the count label below counts only unopened gifts.
            giftItemLIst.Remove(gift);
        }
        
        // Destroy takes effect at the end of the frame in Unity, so childCount and the child
        // indices stay stable during this loop. This lets every row whose gift id was opened be
        // found.
        for (int i = 0; i < grid.transform.childCount; i++) {
            if (res.openedGiftIdList.FindIndex(
                    delegate(long x) {
                        return x == grid.transform.GetChild(i).GetComponent<GiftDlgItem>().GetData().giftIndex;
                    }
            ) != -1) {
                Destroy(grid.transform.GetChild(i).gameObject);
            }
        }
        giftCount.text = string.Format("{0}個", giftItemLIst.Count);

        // ギフトが０個の場合、全部受け取るボタンを消す
        if ((giftItemLIst.Count <= 0) || (grid.transform.childCount == 0)) {
            getAllButton.isEnabled = false;
        }
    }

    void OnResponsGiftOpen(WWW response) {
        APIGiftOpenRes res = NetworkProcesser.RecvProcess<APIGiftOpenRes>(response, null, true, true);

        if( res.result == 0 ) {
            // Several opened gifts get one summary notice with their count before processing. A
            // single gift gets its own named notice from GiftProcess, and an empty id list applies
            // nothing.
            if( res.openedGiftIdList.Count > 1 ) {
                // 複数個
                Singleton<DialogManager>.Instance.AddDialog("DefaultOk", string.Format("ギフト{0}個を受け取りました", res.openedGiftIdList.Count), null, Dialog.Option.NONE);
                GiftProcess(res);
            }
            else if( res.openedGiftIdList.Count > 0 ) {
                GiftProcess(res, true);
            }

            // Runs after any successful reply so the grid re-lays out the remaining rows.
            grid.repositionNow = true;
        }

        bServerConnect = false;
    }

    /// <summary>
    /// Destroys every row; because destruction is deferred to the end of the frame, the index loop
    /// reaches each child.
    /// </summary>
    void ClearItem() {
        for (int i = 0; i < grid.transform.childCount; i++) {
            Destroy(grid.transform.GetChild(i).gameObject);
        }
    }

    void InitGiftScrollView() {
        scrollView.ResetPosition();

        ClearItem();
        foreach (ZZData_Gift gift in giftItemLIst) {
            // Gifts with a count of zero stay in giftItemLIst but get no row.
            if (gift.itemCnt == 0) {
                continue;
            }

            GameObject go = NGUITools.AddChild(grid.gameObject, itemPrefab);
            GiftDlgItem giftDlgItem = go.GetComponent<GiftDlgItem>();
            giftDlgItem.InitGiftDlgItem(this, gift);
        }
        grid.repositionNow = true;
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
