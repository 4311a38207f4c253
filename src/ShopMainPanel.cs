/*
 * Main shop screen: Start requests the moon stone pack list and, after a 0.1 s delay, unloads
 * unused assets and shows the panel. A successful list reply is stored and passed to
 * moonstonePanel. The moon stone button switches panels only once that list exists and purchasing
 * is enabled. The sun stone button runs a chain of dialogs that ends in a server request trading
 * moon stones for a full sun stone refill, and that reply updates the user's balances.
 */
using UnityEngine;
using TapjoyUnity;

public class ShopMainPanel : TweenAnimatorBasePanel
{
	
	public MoonStoneShopPanel	moonstonePanel;
	
	APIMoonStoneShopListRes		moonstoneList;

    void Start()
    {
        System.GC.Collect();
        // Runs InvokeStart by name after 0.1 seconds; the list request below is sent without
        // waiting for it.
        Invoke("InvokeStart", 0.1f);

        RequestMoonStoneShopList();
    }

    private void RequestMoonStoneShopList()
    {
        APIMoonStoneShopListReq req = new APIMoonStoneShopListReq();

        NetworkProcesser.SendProcess("/api/shop/GetMoonStoneShopList", req, OnResponsMoonStoneShopList, true);
    }

    void OnResponsMoonStoneShopList(WWW response)
    {
        APIMoonStoneShopListRes res = NetworkProcesser.RecvProcess<APIMoonStoneShopListRes>(response);

        // On failure nothing is stored, so moonstoneList stays null and OnClickMoonStoneShop does
        // nothing.
        if (res.result == (int)ResponseCode.SUCCESS)
        {
            moonstoneList = res;

            moonstonePanel.InitMoonStoneShop(moonstoneList);
        }
    }

    void InvokeStart()
    {
        Resources.UnloadUnusedAssets();

        ShowPanel(null);
    }
	
	public void OnClickMoonStoneShop()
	{
        Singleton<SoundManager>.Instance.PlayEffect("UI/btn_click", false, 1.0f);

        if (!Singleton<PurchaseManager>.Instance.IsEnablePurchase())
        {
            Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "Billing not Ready", null, Dialog.Option.BLACK_MASK);
            return;
        }

		if(moonstoneList != null)
		{
			HidePanel(moonstonePanel);
		}
	}

	public void OnClickSunStoneShop()
	{
        Singleton<SoundManager>.Instance.PlayEffect("UI/btn_click", false, 1.0f);
		// Checked here before the dialog is shown and checked again in OnSunstoneDlg after the
		// player confirms.
		if(Singleton<UserinfoManager>.Instance.SunStone >= Singleton<UserinfoManager>.Instance.MaxSunStone)
		{
			Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "サンストーンはいっぱいです", null, Dialog.Option.BLACK_MASK);
			return;
		}

		Singleton<DialogManager>.Instance.AddDialog("MoonstoneYesNoDlg",  string.Format("ムーンストーン{0}個を使って\nサンストーンを全回復しますか？",
                                              ZZDataContainer.Instance.GetCommonValueInt(ZZGameDefine.ZZDATA_COMMON_VALUE_KEY.PRICE_RECORVERY_SUNSTONE)), OnSunstoneDlg, Dialog.Option.BLACK_MASK);
	}

	void OnSunstoneDlg(string name)
	{
		if(name == "yes")
		{
			if(Singleton<UserinfoManager>.Instance.SunStone >= Singleton<UserinfoManager>.Instance.MaxSunStone)
			{
				Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "Max Sunstone", null, Dialog.Option.BLACK_MASK);
				return;
			}
			
			// The price comes from common game data under PRICE_RECORVERY_SUNSTONE, the same key
			// used for the dialog text; with a price of 10 and a balance of 9, the buy-more prompt
			// is shown instead of the request.
			if(Singleton<UserinfoManager>.Instance.MoonStone >= (ZZDataContainer.Instance.GetCommonValueInt(ZZGameDefine.ZZDATA_COMMON_VALUE_KEY.PRICE_RECORVERY_SUNSTONE)))
			{
				RequestSunstoneFull();
			}
			else 
			{
				Singleton<DialogManager>.Instance.AddDialog("DefaultYesNo", "ムーンストーンが足りません\nムーントーンを購入しますか？", OnMoonStoneBuy, Dialog.Option.BLACK_MASK);
			}
		}
	}

	void OnMoonStoneBuy(string name)
	{
		if(name == "yes")
		{
            Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "comming soon", null, Dialog.Option.BLACK_MASK);
		}
	}

	void RequestSunstoneFull()
	{
		APIShopUpdateReq req = new APIShopUpdateReq();
		
		NetworkProcesser.SendProcess("/api/shop/BuySunstone", req, OnResponsShopUpdateForSunstone, true);
	}
	
	void OnResponsShopUpdateForSunstone(WWW respons)
	{
		APIShopUpdateRes res = NetworkProcesser.RecvProcess<APIShopUpdateRes>(respons);
		
		if(res.result == (int)ResponseCode.SUCCESS)
		{
            // Logs the spent amount as the old local balance minus the server balance, so this has
            // to come before UpdateMoonStone; e.g. 50 held and 40 remaining logs 10. Nothing is
            // logged when the balance is unchanged.
            if (Singleton<UserinfoManager>.Instance.MoonStone != res.remainMoonStone)
            {
                int minus = Singleton<UserinfoManager>.Instance.MoonStone - res.remainMoonStone;
                Tapjoy.TrackEvent("Economy", "UseMoonstone", "Sunstone Refill", null, "sunstoneBuy", minus, null, 0, null, 0);
            }

			Singleton<UserinfoManager>.Instance.UpdateSunStoneFromBuy(res.currentSunStone);
			Singleton<UserinfoManager>.Instance.UpdateMoonStone(res.remainMoonStone);
			
			Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "サンストーンを全回復しました", null, Dialog.Option.BLACK_MASK);
		}
	}

	public void OnClickBagUpgrade()
	{
        Singleton<SoundManager>.Instance.PlayEffect("UI/btn_click", false, 1.0f);
		Singleton<DialogManager>.Instance.AddDialog("InventoryUpgradeDlg", string.Empty, null, Dialog.Option.BLACK_MASK);
	}


}
