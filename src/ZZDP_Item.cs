/*
 * Looks up one item's master data by id and exposes its id, effect type, name and description.
 */
using UnityEngine;

// For popUp Message at DashBoard
public class ZZDP_Item
{
    ZZData_Item dataItem;

    /// <summary>
    /// These getters read dataItem directly, so they need the lookup to have succeeded.
    /// </summary>
    public int DpItemId { get { return dataItem.ItemId; } }
    public int DpItemCategory { get { return dataItem.EffectType; } }
    public string DpItemName { get { return dataItem.Name; } }
    public string DpItemDescription { get { return dataItem.Description; } }

    public ZZDP_Item(int itemId)
    {
        RefreshData(itemId);
    }

    private void RefreshData(int itemId)
    {
        dataItem = ZZDataContainer.Instance.itemList.Find(x => x.ItemId == itemId);
        if (dataItem == null)
        {
            Debug.LogError("could not find data item ! itemId :" + itemId);
            return;
        }
    }
}
