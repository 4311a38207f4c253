/*
 * Fills a fixed set of inventory card slots from one page of deck data and switches their display
 * state together. In InitInventoryPackageItem, slot ii gets dataList[ii] with global index
 * startIndex + ii, and slots past the data are emptied; for example, with 3 items and 5 slots,
 * slots 3 and 4 are emptied. Only filled slots are cached, so mode changes and UpdateItem affect
 * only those.
 */
using UnityEngine;
using System.Collections.Generic;
using Define;

public class DeckEditinventroyPackageItem : MonoBehaviour {
	public DeckEditInventoryCardItem[] itemList;
	private List<DeckEditInventoryCardItem> childCacheItemList = new List<DeckEditInventoryCardItem>();
	
	public void InitInventoryPackageItem(int startIndex, List<ZZDP_UserDeck> dataList)
	{
		//Reset
		childCacheItemList.Clear();
		
		for(int ii=0; ii<itemList.Length; ++ii)
		{
			var item = itemList[ii];
			if (dataList.Count > ii) {
				childCacheItemList.Add(item);
				item.InitInventoryCardItem(startIndex + ii, dataList[ii]);
			}else{
				item.SetEmptyItem();
			}
		}
	}
	
	#region 編集モードの設定
	public void TeamDeckEditMode(GameObject excludeItem)
	{
		for (int ii=0; ii<childCacheItemList.Count; ++ii) {	
			// The excluded object keeps its current state while every other filled slot is masked.
			if (childCacheItemList[ii].gameObject != excludeItem) {
				childCacheItemList[ii].SetState(DeckEditInventoryCardItem.CARD_STATE.BLACK_MASK);
			}
		}
	}
	
	public void NormalMode()
	{
		for (int ii=0; ii<childCacheItemList.Count; ++ii) {			
			childCacheItemList[ii].SetState(DeckEditInventoryCardItem.CARD_STATE.NORMAL);
		}
	}
	#endregion

    public void UpdateItem()
    {
        foreach (var data in childCacheItemList)
        {
            data.UpdateItem();
        }
    }
}
