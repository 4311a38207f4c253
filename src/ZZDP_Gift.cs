/// <summary>
/// Wraps a downloaded ZZData_Gift in read-only properties. The gift index is converted to long and
/// the item category is cast to the ItemCategory enum.
/// </summary>
[System.Serializable]
public class ZZDP_Gift
{
    ZZData_Gift dataGift;

    public ZZDP_Gift(ZZData_Gift gift)
    {
        dataGift = gift;
    }

    public long GiftIndex
    {
        get
        {
            // Converted on every read; a giftIndex value that System.Convert cannot turn into a
            // long throws here.
            return System.Convert.ToInt64(dataGift.giftIndex);
        }
    }

    public int Reason
    {
        get
        {
            return dataGift.reason;
        }
    }

    public ZZGameDefine.ItemCategory ItemCategory
    {
        get
        {
            // The cast does no checking, so an unknown id becomes an enum value with no name.
            return (ZZGameDefine.ItemCategory)dataGift.itemCategory;
        }
    }

    public int ItemId
    {
        get
        {
            return dataGift.itemId;
        }
    }

    public int ItemCnt
    {
        get
        {
            return dataGift.itemCnt;
        }
    }

    public int IsConfirmed
    {
        get
        {
            return dataGift.isConfirmed;
        }
    }
}
