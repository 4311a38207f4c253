/*
 * Joins a user's owned item row with the master item row of the same id. Count, id and category
 * come from the user row, while name, description and grade come from the master row found once at
 * construction.
 */
using System;
using UnityEngine;

[Serializable]
public class ZZDP_UserItem
{
    private ZZData_UserItem dataUserItem;
    private ZZData_Item masterData;

    public ZZDP_UserItem(ZZData_UserItem data)
    {
        masterData = ZZDataContainer.Instance.itemList.Find(x => x.ItemId == data.itemId);
        dataUserItem = data;
    }

    public int ItemId
    {
        get { return dataUserItem.itemId; }
    }

    public int ItemCategory
    {
        get { return dataUserItem.itemCategory; }
    }

    public int ItemCnt
    {
        get { return dataUserItem.itemCnt; }
    }

    public string Name
    {
        get { return masterData.Name; }
    }

    public string Desc
    {
        get { return masterData.Description; }
    }

    public int Grade
    {
        get { return masterData.Grade; }
    }

    /// <summary>
    /// Overwrites the count rather than adding to it: UpdateItem(5) on a count of 3 gives 5.
    /// </summary>
    public void UpdateItem(int itemCnt)
    {
        this.dataUserItem.itemCnt = itemCnt;
    }

}
