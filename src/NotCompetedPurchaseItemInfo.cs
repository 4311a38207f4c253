/// <summary>
/// A store purchase that has been paid for but not yet completed with the game server. The loading
/// screen hands id_ (the store product id) to PurchaseManager.ConsumePurchase and sends the receipt
/// it gets back to the server.
/// </summary>
public class NotCompetedPurchaseItemInfo
{
	/// <summary>Store product id (SKU) of the purchase.</summary>
	public string id_;

	public NotCompetedPurchaseItemInfo()
	{
	}

	public NotCompetedPurchaseItemInfo(string id)
	{
		id_ = id;
	}
}
