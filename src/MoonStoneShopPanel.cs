/*
 * Lists moon stone packs and runs their purchase: InitMoonStoneShop builds one item per pack and
 * OnBuyItem starts a store purchase. The store callback forwards a successful receipt to the
 * server through RequestBuyConfirm, and the server reply updates the user's balance. bConnecting
 * and the networkLoading overlay are set together at the start and cleared on a store error or a
 * server reply, so only one purchase runs at a time. currentSelectId carries the chosen pack from
 * the click to the final reply.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using TapjoyUnity;

public class MoonStoneShopPanel : TweenAnimatorBasePanel
{
	
	public UIGrid			grid;
	public GameObject		itemPrefab;
	
	List<ZZData_ShopMoonStone>	shopItemList = new List<ZZData_ShopMoonStone>();
	
	/// <summary>
	/// Item id of the pack being bought; set in OnBuyItem and read in the server reply to find the
	/// pack's store key and price.
	/// </summary>
	ObscuredInt currentSelectId;
	
	public GameObject	networkLoading;

    bool bConnecting;

    NotCompetedPurchaseItemInfo currentPurchaseItemInfo;   

    protected override void OnShowPanel()
    {
        base.OnShowPanel();
    }

	public void InitMoonStoneShop(APIMoonStoneShopListRes res)
	{
		shopItemList = new List<ZZData_ShopMoonStone>(res.moonStoneShopList);
		// Sorting by dispOrder, ascending, fixes the order in which the item objects are created
		// under the grid.
		shopItemList.Sort(delegate(ZZData_ShopMoonStone a, ZZData_ShopMoonStone b)	{ return a.dispOrder.CompareTo(b.dispOrder);});

		foreach (ZZData_ShopMoonStone data in shopItemList)
		{
			GameObject obj = NGUITools.AddChild (grid.gameObject, itemPrefab);
			obj.GetComponent<MoonStoneShopItem>().InitMoonStoneItem(this, data);
		}
	}

	public void OnBuyItem(ZZData_ShopMoonStone data)
	{
        if (bConnecting)
            return;

        if (!Singleton<PurchaseManager>.Instance.IsEnablePurchase())
        {
            Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "ストアの情報が見つかりません。アプリを再起動してください", null, Dialog.Option.BLACK_MASK);
            return;
        }

        Debug.Log("buy " + data.storeKey);

		currentSelectId = data.itemId;

        // Set before the store request so further taps are ignored until a store error or the
        // server reply clears it.
        bConnecting = true;

        Singleton<PurchaseManager>.Instance.RequestPurchase(data.storeKey, OnResponsPurchaseCallback);

        networkLoading.SetActive(true);
	}

    void OnResponsPurchaseCallback(string id, string orderidForAndroid, string receipt, string error)
    {
        if (string.IsNullOrEmpty(error))
        {
            RequestBuyConfirm(id, orderidForAndroid, receipt);
        }
        else
        {
            bConnecting = false;
            networkLoading.SetActive(false);

            Singleton<DialogManager>.Instance.AddDialog("DefaultOk", error, null, Dialog.Option.BLACK_MASK);
        }        
    }

    void RequestBuyConfirm(string sku, string orderinfoForAndroid, string receipt)
    {
        // Looks up the pack by the store key returned from the store. If that pack is not the one
        // clicked, currentSelectId is moved to it, so the later reply reports the pack actually
        // bought. The server request is sent in every case and carries only the receipt and order
        // info.
        ZZData_ShopMoonStone data = shopItemList.Find(x => x.storeKey == sku);

        if (data == null)
        {
            Debug.LogError("invalid sku");
        }
        else if (currentSelectId != data.itemId)
        {
            Debug.LogError("invalid shop item id");

            currentSelectId = data.itemId;
        }


        APIShopUpdateReq req = new APIShopUpdateReq();

        req.Receipt = receipt;
        req.OrderInfo = orderinfoForAndroid;

        NetworkProcesser.SendProcess("/api/shop/BuyMoonstone", req, OnResponsMoonStoneBuyConfirm, true);
    }

    public void OnClickShopLaw1()
    {        
        GameObject webViewPrefab = Instantiate(Resources.Load("Webview/WebviewUI_Notice")) as GameObject;

        webViewPrefab.GetComponent<WebViewUI>().InitWebview("http://cdn.shop.example/web/rule/commercialTransactions.html", null, "特定商取引に基づく表示");
    }

    public void OnClickShopLaw2()
    {
        GameObject webViewPrefab = Instantiate(Resources.Load("Webview/WebviewUI_Notice")) as GameObject;

        webViewPrefab.GetComponent<WebViewUI>().InitWebview("http://cdn.shop.example/web/rule/fundSettlement.html", null, "資金決済法に基づく表示");
    }

	void OnResponsMoonStoneBuyConfirm(WWW response)
	{
		APIShopUpdateRes res = NetworkProcesser.RecvProcess<APIShopUpdateRes>(response);
		networkLoading.SetActive(false);

        if (res.result == (int)ResponseCode.SUCCESS)
		{
            // The earned amount is the server balance minus the balance still held locally, so
            // this has to run before UpdateMoonStone; e.g. 120 remaining with 20 held logs 100.
            Tapjoy.TrackEvent("Economy", "EarnMoonstone", "PurchaseMoonstone", null,
                                "getMoonStone", res.remainMoonStone - Singleton<UserinfoManager>.Instance.MoonStone, null, 0, null, 0);

			Singleton<UserinfoManager>.Instance.UpdateMoonStone(res.remainMoonStone);

			Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "購入に成功しました", null, Dialog.Option.BLACK_MASK);

            ZZData_ShopMoonStone data = shopItemList.Find(x => x.itemId == currentSelectId);
            Tapjoy.TrackPurchase(data.storeKey, "JPY", data.itemPrice, null);
		} 
		else
		{
            Tapjoy.TrackEvent("Error", "/api/shop/BuyMoonstone", "result " + res.result, null, 0);
		}

        // Cleared on success and failure alike, and only after the reply has been handled.
        bConnecting = false;
	}
}
