/*
 * Groups a fixed row of inventory cells into one page. Init fills the cells in order and blanks
 * the rest: with ten cells and three entries, cells 0 to 2 get names from startIndex+0 to
 * startIndex+2 and cells 3 to 9 are emptied. UpdateItem refreshes every cell when index is 0, and
 * otherwise only the first cell holding that UserDeckIndex.
 */
using System.Collections.Generic;
using UnityEngine;

public class CardInventoryScrollPackageItem : MonoBehaviour
{
	public CardInventoryScrollItem[] inventoryItemList;

	public void InitInventoryPackageItem(int startIndex, ICardInventoryEventHandler parent, List<ZZDP_UserDeck> dataList)
	{
		if (dataList.Count > inventoryItemList.Length)
		{
			Debug.LogError("data count is over. DeckEditinventroyPackageItem");
			return;
		}

		for (int i = 0; i < inventoryItemList.Length; ++i)
		{
			CardInventoryScrollItem inventoryItem = inventoryItemList[i];
			if (dataList.Count > i)
			{
				inventoryItem.InitInventoryCardItem(startIndex + i, parent, dataList[i]);
			}
			else
			{
				inventoryItem.SetEmpty();
			}
		}
	}

	public void UpdateItem(long index = 0)
	{
		if (index == 0)
		{
			foreach (var item in inventoryItemList)
			{
				item.UpdateCard();
			}
		}
		else
		{
			foreach (var item in inventoryItemList)
			{
				if (item.GetData() == null)
				{
					continue;
				}

				if (index == item.GetData().UserDeckIndex)
				{
					item.UpdateCard();
					break;
				}
			}
		}
	}
}
