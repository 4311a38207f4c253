// Stand-in for Stan's Assets Android Native in-app billing: a small store client that connects, lists products and answers every purchase as not paid unless a test marks the product paid; paid purchases carry an HMAC-signed receipt.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using UnityEngine;

/// <summary>The outcome of a connect, purchase or consume. On success of a purchase or consume the purchase's fields are set.</summary>
public class AndroidBillingResult
{
	public bool isSuccess;
	/// <summary>Why it failed; empty on success.</summary>
	public string message = "";
	public string productId;
	public string orderId;
	/// <summary>The purchase data: a JSON text with orderId, productId, purchaseTime and signature.</summary>
	public string receipt;
	public string signature;
}

/// <summary>A paid purchase that has not been consumed yet.</summary>
public class AndroidBillingPurchase
{
	public string productId;
	public string orderId;
	/// <summary>Milliseconds since 1970-01-01 UTC.</summary>
	public long purchaseTime;
	public GooglePurchaseState state;
	public string receipt;
	public string signature;
}

/// <summary>
/// The store. Its answers arrive as events on the next frame, as a real store answers later.
/// Every purchase fails as not paid, unless a test called MarkPaidForTest(productId) first: each such call pays for
/// one purchase of that product. Paid purchases stay unfinished until consumed; they are kept per device (data folder).
/// Receipts are signed with a key made when the process starts and held only here; VerifyReceipt checks them.
/// </summary>
public static class AndroidBillingClient
{
	public static event Action<AndroidBillingResult> SetupFinished;
	public static event Action<AndroidBillingResult> PurchaseFinished;
	public static event Action<AndroidBillingResult> ConsumeFinished;

	static readonly byte[] signingKey = RandomNumberGenerator.GetBytes(32);
	static readonly List<string> catalog = new List<string>();
	static readonly List<string> products = new List<string>();
	static readonly Dictionary<string, int> paidForTest = new Dictionary<string, int>();
	static readonly Dictionary<string, List<AndroidBillingPurchase>> unfinishedByDevice = new Dictionary<string, List<AndroidBillingPurchase>>();
	static bool connected;

	public static bool IsConnected
	{
		get { return connected; }
	}

	/// <summary>The products the store listed at the last connect.</summary>
	public static List<string> Products
	{
		get { return new List<string>(products); }
	}

	/// <summary>Purchased and not consumed, on this device.</summary>
	public static List<AndroidBillingPurchase> UnfinishedPurchases
	{
		get { return new List<AndroidBillingPurchase>(Unfinished()); }
	}

	/// <summary>Registers a product id to be listed on connect.</summary>
	public static void AddProduct(string productId)
	{
		if (!string.IsNullOrEmpty(productId) && !catalog.Contains(productId))
			catalog.Add(productId);
	}

	/// <summary>Connects and lists the registered products; raises SetupFinished.</summary>
	public static void Connect()
	{
		connected = true;
		products.Clear();
		products.AddRange(catalog);
		Engine.Output("[billing] connected, products: " + string.Join(", ", products));
		Raise(SetupFinishedHandler, new AndroidBillingResult { isSuccess = true });
	}

	/// <summary>Asks for a purchase; raises PurchaseFinished. Not paid unless marked paid by a test.</summary>
	public static void Purchase(string productId)
	{
		AndroidBillingResult result = new AndroidBillingResult { productId = productId };
		int paid;
		if (!connected)
			result.message = "billing is not connected";
		else if (!products.Contains(productId))
			result.message = "item unavailable: " + productId;
		else if (Unfinished().Exists(p => p.productId == productId))
			result.message = "item already owned: " + productId;
		else if (!paidForTest.TryGetValue(productId, out paid) || paid <= 0)
			result.message = "payment not completed";
		else
		{
			paidForTest[productId] = paid - 1;
			AndroidBillingPurchase purchase = Issue(productId);
			Unfinished().Add(purchase);
			Fill(result, purchase);
			result.isSuccess = true;
		}
		Engine.Output("[billing] purchase " + productId + ": " + (result.isSuccess ? "paid, order " + result.orderId : result.message));
		Raise(PurchaseFinishedHandler, result);
	}

	/// <summary>Consumes the unfinished purchase of that product; raises ConsumeFinished with the purchase.</summary>
	public static void Consume(string productId)
	{
		AndroidBillingResult result = new AndroidBillingResult { productId = productId };
		List<AndroidBillingPurchase> unfinished = Unfinished();
		AndroidBillingPurchase purchase = unfinished.Find(p => p.productId == productId);
		if (!connected)
			result.message = "billing is not connected";
		else if (purchase == null)
			result.message = "item not owned: " + productId;
		else
		{
			unfinished.Remove(purchase);
			Fill(result, purchase);
			result.isSuccess = true;
		}
		Engine.Output("[billing] consume " + productId + ": " + (result.isSuccess ? "done, order " + result.orderId : result.message));
		Raise(ConsumeFinishedHandler, result);
	}

	/// <summary>For tests only: the next purchase of this product (one per call) is paid.</summary>
	public static void MarkPaidForTest(string productId)
	{
		int paid;
		paidForTest.TryGetValue(productId, out paid);
		paidForTest[productId] = paid + 1;
	}

	/// <summary>True only for a receipt this store issued for a paid purchase: its signature matches its fields.</summary>
	public static bool VerifyReceipt(string receipt, out string productId, out string orderId)
	{
		productId = null;
		orderId = null;
		if (string.IsNullOrEmpty(receipt))
			return false;
		try
		{
			using (JsonDocument document = JsonDocument.Parse(receipt))
			{
				JsonElement root = document.RootElement;
				JsonElement order, product, time, signature;
				if (root.ValueKind != JsonValueKind.Object
					|| !root.TryGetProperty("orderId", out order) || order.ValueKind != JsonValueKind.String
					|| !root.TryGetProperty("productId", out product) || product.ValueKind != JsonValueKind.String
					|| !root.TryGetProperty("purchaseTime", out time) || time.ValueKind != JsonValueKind.Number
					|| !root.TryGetProperty("signature", out signature) || signature.ValueKind != JsonValueKind.String)
					return false;
				long purchaseTime;
				if (!time.TryGetInt64(out purchaseTime) || string.IsNullOrEmpty(order.GetString()) || string.IsNullOrEmpty(product.GetString()))
					return false;
				byte[] expected = Sign(order.GetString(), product.GetString(), purchaseTime);
				byte[] given = Convert.FromBase64String(signature.GetString());
				if (!CryptographicOperations.FixedTimeEquals(expected, given))
					return false;
				productId = product.GetString();
				orderId = order.GetString();
				return true;
			}
		}
		catch (JsonException)
		{
			return false;
		}
		catch (FormatException)
		{
			return false;
		}
	}

	static AndroidBillingPurchase Issue(string productId)
	{
		AndroidBillingPurchase purchase = new AndroidBillingPurchase();
		purchase.productId = productId;
		purchase.orderId = "GPA.TEST-" + Guid.NewGuid().ToString("N");
		purchase.purchaseTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
		purchase.state = GooglePurchaseState.PURCHASED;
		purchase.signature = Convert.ToBase64String(Sign(purchase.orderId, productId, purchase.purchaseTime));
		Dictionary<string, object> data = new Dictionary<string, object>();
		data["orderId"] = purchase.orderId;
		data["productId"] = productId;
		data["purchaseTime"] = purchase.purchaseTime;
		data["signature"] = purchase.signature;
		purchase.receipt = JsonSerializer.Serialize(data);
		return purchase;
	}

	static byte[] Sign(string orderId, string productId, long purchaseTime)
	{
		string text = orderId + "\n" + productId + "\n" + purchaseTime.ToString(CultureInfo.InvariantCulture);
		using (HMACSHA256 hmac = new HMACSHA256(signingKey))
			return hmac.ComputeHash(Encoding.UTF8.GetBytes(text));
	}

	static void Fill(AndroidBillingResult result, AndroidBillingPurchase purchase)
	{
		result.productId = purchase.productId;
		result.orderId = purchase.orderId;
		result.receipt = purchase.receipt;
		result.signature = purchase.signature;
	}

	static List<AndroidBillingPurchase> Unfinished()
	{
		List<AndroidBillingPurchase> list;
		if (!unfinishedByDevice.TryGetValue(Engine.DataFolder, out list))
		{
			list = new List<AndroidBillingPurchase>();
			unfinishedByDevice[Engine.DataFolder] = list;
		}
		return list;
	}

	static void SetupFinishedHandler(AndroidBillingResult result)
	{
		if (SetupFinished != null)
			SetupFinished(result);
	}

	static void PurchaseFinishedHandler(AndroidBillingResult result)
	{
		if (PurchaseFinished != null)
			PurchaseFinished(result);
	}

	static void ConsumeFinishedHandler(AndroidBillingResult result)
	{
		if (ConsumeFinished != null)
			ConsumeFinished(result);
	}

	static void Raise(Action<AndroidBillingResult> handler, AndroidBillingResult result)
	{
		AndroidBillingDispatcher.Post(() => handler(result));
	}
}

/// <summary>Runs the store's answers on the next frame.</summary>
sealed class AndroidBillingDispatcher : MonoBehaviour
{
	static AndroidBillingDispatcher instance;
	readonly List<Action> queue = new List<Action>();

	public static void Post(Action action)
	{
		if (instance == null)
		{
			GameObject go = new GameObject("AndroidBillingClient");
			DontDestroyOnLoad(go);
			instance = go.AddComponent<AndroidBillingDispatcher>();
		}
		instance.queue.Add(action);
	}

	void Update()
	{
		Action[] due = queue.ToArray();
		queue.Clear();
		foreach (Action action in due)
			action();
	}
}
