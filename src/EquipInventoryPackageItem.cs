/*
 * Holds a fixed row of inventory cells and fills them from a slice of the item list. It then
 * passes calls for clearing checks, sell numbers, sell mode and level updates on to every cell.
 * The list is copied before the fill coroutine starts, so later changes to the caller's list do
 * not reach cells that are still waiting to be filled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class EquipInventoryPackageItem : MonoBehaviour 
{
    public EquipInventoryItem[] itemList;
    EquipItemSelectPanel parentPanel;

    public void InitInventoryPackageItem(int startIndex, EquipItemSelectPanel parent, List<ZZDP_UserEquip> list)
    {
        parentPanel = parent;

        StartCoroutine(LoadInventoryItem(startIndex, new List<ZZDP_UserEquip>(list)));

        

    }

    /// <summary>
    /// Fills one cell per frame from the list's items at startIndex on, as many as there are cells.
    /// Cells left over after the list are emptied at once.
    /// </summary>
    IEnumerator LoadInventoryItem(int startIndex, List<ZZDP_UserEquip> list)
    {
        int i = 0;
        // The slice holds the smaller of the cell count and the number of items left. For example,
        // 4 cells, 10 items and startIndex 8 give 2 items, so cells 2 and 3 are emptied.
        foreach (ZZDP_UserEquip item in list.GetRange(startIndex, System.Math.Min(itemList.Length, list.Count - startIndex)))
        {
            // Cells are named by their absolute position, startIndex + i, not by their slot in
            // this row.
            itemList[i].InitEquipInventoryItem(startIndex + i, parentPanel, item);

            ++i;

            yield return null;
        }
        
        while (i < itemList.Length)
        {
            itemList[i].SetEmptyItem();

            ++i;
        }
    }

    public void ClearCheckItem()
    {
        foreach (EquipInventoryItem item in itemList)
        {
            item.ClearCheckMark();
        }
    }

    public void UpdateSellMarkNumber()
    {
        foreach (EquipInventoryItem item in itemList)
        {
            item.UpdateSellItemNumber();
        }
    }

    public void SellModeSetting(bool bEnable)
    {
        foreach (EquipInventoryItem item in itemList)
        {
            item.SellMode(bEnable);
        }
    }

    public void UpdateBuildUp(ZZDP_UserEquip data)
    {
        foreach (EquipInventoryItem item in itemList)
        {
            if (item.GetData() == null)
                continue;

            // Cells are matched by UserEquipIndex, and the loop stops at the first match, so at
            // most one cell is updated.
            if (item.GetData().UserEquipIndex == data.UserEquipIndex)
            {
                item.UpdateBuildUp(data);
                break;
            }
        }
    }

}
