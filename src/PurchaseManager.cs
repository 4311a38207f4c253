using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's side of in-app billing. Connects to the store, asks it for purchases and consumes
/// them, and hands the store's order id and receipt to the caller, which sends them to the server;
/// only the server credits anything.
///
/// Callbacks are (id, orderidForAndroid, receipt, error): on success error is null and the receipt
/// is set; on failure error holds a message for the player and the other values are null. The store
/// answers a frame later, so a callback never runs inside the call that started it.
///
/// A purchase is consumed as soon as it is paid, and the receipt then goes to the caller. A paid
/// purchase that could not be consumed (or that arrived with no one waiting for it) stays in the
/// store's unfinished list; it is listed by GetNotCompetedPurchaseInfo so the loading screen can
/// complete it on the next start.
/// </summary>
public class PurchaseManager : Singleton<PurchaseManager>
{
	// The moonstone products the store is asked to list.
	static readonly string[] productIds =
	{
		Define.PurchaseKey.MOONSTONE_1,
		Define.PurchaseKey.MOONSTONE_2,
		Define.PurchaseKey.MOONSTONE_3,
		Define.PurchaseKey.MOONSTONE_4,
		Define.PurchaseKey.MOONSTONE_5,
		Define.PurchaseKey.MOONSTONE_6,
		Define.PurchaseKey.MOONSTONE_7,
	};

	// The live list the loading screen reads and removes from; never replaced, only refilled.
	readonly List<NotCompetedPurchaseItemInfo> notCompetedList = new List<NotCompetedPurchaseItemInfo>();

	Action<string, string, string, string> purchaseCallback;
	// Product of the request in flight, or null.
	string requestProductId;

	bool bListening;
	bool bSetupFinished;

	protected override void OnAwake()
	{
		base.OnAwake();
		DontDestroyOnLoad(this);
	}

	void OnDestroy()
	{
		if (bListening)
		{
			AndroidBillingClient.SetupFinished -= OnSetupFinished;
			AndroidBillingClient.PurchaseFinished -= OnPurchaseFinished;
			AndroidBillingClient.ConsumeFinished -= OnConsumeFinished;
			bListening = false;
		}
	}

	/// <summary>Registers the products and connects to the store; the result arrives later.</summary>
	public void Init()
	{
		if (!bListening)
		{
			AndroidBillingClient.SetupFinished += OnSetupFinished;
			AndroidBillingClient.PurchaseFinished += OnPurchaseFinished;
			AndroidBillingClient.ConsumeFinished += OnConsumeFinished;
			bListening = true;
		}

		foreach (string id in productIds)
		{
			AndroidBillingClient.AddProduct(id);
		}

		AndroidBillingClient.Connect();
	}

	/// <summary>Whether the store is connected and purchases can be asked for.</summary>
	public bool IsEnablePurchase()
	{
		return bSetupFinished && AndroidBillingClient.IsConnected;
	}

	/// <summary>The live list of paid purchases not yet completed with the server.</summary>
	public List<NotCompetedPurchaseItemInfo> GetNotCompetedPurchaseInfo()
	{
		return notCompetedList;
	}

	/// <summary>Asks the store for a purchase of storeKey; when it is paid it is consumed and the callback gets the receipt.</summary>
	public void RequestPurchase(string storeKey, Action<string, string, string, string> callback)
	{
		purchaseCallback = callback;
		requestProductId = storeKey;
		AndroidBillingClient.Purchase(storeKey);
	}

	/// <summary>Consumes the paid, unfinished purchase of product id; the callback gets its receipt.</summary>
	public void ConsumePurchase(string id, Action<string, string, string, string> callback)
	{
		purchaseCallback = callback;
		requestProductId = id;
		AndroidBillingClient.Consume(id);
	}

	/// <summary>Forgets the waiting callback, so a late store answer does not reach the caller.</summary>
	public void ClearPurchaseCallback()
	{
		purchaseCallback = null;
		requestProductId = null;
	}

	void OnSetupFinished(AndroidBillingResult result)
	{
		bSetupFinished = result.isSuccess;
		if (!result.isSuccess)
		{
			CLog.Log("billing setup failed : " + result.message, CLog.LEVEL.ERROR);
			return;
		}

		// The store's unfinished purchases are the ones still to be completed with the server.
		notCompetedList.Clear();
		AddUnfinishedPurchases();
	}

	void OnPurchaseFinished(AndroidBillingResult result)
	{
		bool bWaiting = purchaseCallback != null && requestProductId == result.productId;

		if (!result.isSuccess)
		{
			CLog.Log("purchase failed : " + result.productId + " : " + result.message, CLog.LEVEL.WARNING);
			if (bWaiting)
			{
				Finish(result.productId, null, null, "購入できませんでした。\n(" + result.message + ")");
			}
			return;
		}

		if (bWaiting)
		{
			// Consumed right away so the product can be bought again; the receipt goes to the
			// caller once the store confirms the consume.
			AndroidBillingClient.Consume(result.productId);
		}
		else
		{
			// Paid with no one waiting: kept for the loading screen to complete later.
			CLog.Log("paid purchase with no callback, kept for later : " + result.productId, CLog.LEVEL.WARNING);
			AddUnfinishedPurchases();
		}
	}

	void OnConsumeFinished(AndroidBillingResult result)
	{
		bool bWaiting = purchaseCallback != null && requestProductId == result.productId;

		if (result.isSuccess)
		{
			if (bWaiting)
			{
				Finish(result.productId, result.orderId, result.receipt, null);
			}
			else
			{
				CLog.Log("consumed purchase with no callback : " + result.productId + " order " + result.orderId, CLog.LEVEL.ERROR);
			}
			return;
		}

		CLog.Log("consume failed : " + result.productId + " : " + result.message, CLog.LEVEL.WARNING);
		// A paid purchase the store still holds is kept for the next start.
		AddUnfinishedPurchases();
		if (bWaiting)
		{
			Finish(result.productId, null, null, "購入処理を完了できませんでした。アプリを再起動してください。\n(" + result.message + ")");
		}
	}

	void Finish(string id, string orderId, string receipt, string error)
	{
		Action<string, string, string, string> callback = purchaseCallback;
		purchaseCallback = null;
		requestProductId = null;
		if (callback != null)
		{
			callback(id, orderId, receipt, error);
		}
	}

	// Adds the store's unfinished purchases that are not listed yet, leaving the existing entries
	// (and their order) as they are.
	void AddUnfinishedPurchases()
	{
		foreach (AndroidBillingPurchase purchase in AndroidBillingClient.UnfinishedPurchases)
		{
			if (!notCompetedList.Exists(x => x.id_ == purchase.productId))
			{
				notCompetedList.Add(new NotCompetedPurchaseItemInfo(purchase.productId));
			}
		}
	}
}
