/*
 * Fills a fixed array of item slots from the given list, one slot per frame in a coroutine, and
 * can clear the check mark on every slot.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MaterialInventoryPackageItem : MonoBehaviour {

    public MaterialInventoryItem[] itemList;
    private MaterialItemListSelectPanel parentPanel;

    public void InitInventoryPackageItem(MaterialItemListSelectPanel parent, List<ZZDP_UserItem> list)
    {
        parentPanel = parent;

        // The list is copied, so later changes to the caller's list do not affect the running
        // coroutine.
        StartCoroutine(LoadInventoryItem(new List<ZZDP_UserItem>(list)));
    }

    IEnumerator LoadInventoryItem(List<ZZDP_UserItem> list)
    {
        int index = 0;
        foreach (ZZDP_UserItem item in list)
        {
            // Slots are filled in list order; the list may not be longer than itemList.
            itemList[index].InitMaterialInventoryItem(parentPanel, item);
            ++index;

            yield return null;
        }
    }

    public void ClearCheckItem()
    {
        foreach(MaterialInventoryItem item in itemList)
        {
            item.ClearCheckMark();
        }
    }
}
