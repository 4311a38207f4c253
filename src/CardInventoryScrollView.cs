/*
 * Builds the paged card inventory. A coroutine writes the sort caption, resets the scroll view and
 * destroys the existing pages. It then asks the card manager for the cards in the chosen order and
 * adds them as pages of ten, yielding a frame after each page. Update watches which page
 * UICenterOnChild has centred and writes a "current/total" label. UpdateInventoryCard refreshes
 * cards in place, and SortInventory rebuilds the pages in a new order.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class CardInventoryScrollView : MonoBehaviour {
	
	public GameObject inventoryPackagePrefab;
	public UIGrid inventoryGrid;
	public UILabel currentPageLabel;
	public UILabel sortLabel;

	private List<CardInventoryScrollPackageItem> cacheInventoryItems = new List<CardInventoryScrollPackageItem>();

	private UICenterOnChild center;
	private GameObject centerOb;
	private ICardInventoryEventHandler parentPanel;

	public void InitCardInventoryScrollView(ICardInventoryEventHandler handler)
	{
		parentPanel = handler;

		// Update reads center whenever currentPageLabel is set, so this initialiser must run
		// before the first such frame.
		center = inventoryGrid.GetComponent<UICenterOnChild>();
		StartCoroutine(LoadInventoryScrollView());
	}

	private IEnumerator LoadInventoryScrollView(ZZGameDefine.ViewOrderBy sort= ZZGameDefine.ViewOrderBy.GRADE_UP)
	{
		if(sortLabel!=null)
		{
			// Each _UP order shows its caption with ▲ and each _DOWN order with ▼. ATTRIBUTION has
			// no arrow, and an order not listed leaves the label unchanged.
			switch (sort)
			{

				case ZZGameDefine.ViewOrderBy.GRADE_UP:
					sortLabel.text = "レア度▲";
					break;
				case ZZGameDefine.ViewOrderBy.GRADE_DOWN:
					sortLabel.text = "レア度▼";
					break;
				case ZZGameDefine.ViewOrderBy.AP_UP:
					sortLabel.text = "攻撃力▲";
					break;
				case ZZGameDefine.ViewOrderBy.AP_DOWN:
					sortLabel.text = "攻撃力▼";
					break;
				case ZZGameDefine.ViewOrderBy.HP_UP:
					sortLabel.text = "体力▲";
					break;
				case ZZGameDefine.ViewOrderBy.HP_DOWN:
					sortLabel.text = "体力▼";
					break;
				case ZZGameDefine.ViewOrderBy.CRT_UP:
					sortLabel.text = "会心▲";
					break;
				case ZZGameDefine.ViewOrderBy.CRT_DOWN:
					sortLabel.text = "会心▼";
					break;
				case ZZGameDefine.ViewOrderBy.LV_UP:
					sortLabel.text = "レベル▲";
					break;
				case ZZGameDefine.ViewOrderBy.LV_DOWN:
					sortLabel.text = "レベル▼";
					break;
				case ZZGameDefine.ViewOrderBy.UID_UP:
					sortLabel.text = "獲得順▲";
					break;
				case ZZGameDefine.ViewOrderBy.UID_DOWN:
					sortLabel.text = "獲得順▼";
					break;

				case ZZGameDefine.ViewOrderBy.ATTRIBUTION:
					sortLabel.text = "属性";
					break;
			}
			
		}
		ProjectCUtil.ForceUIScrollviewResetPositionForZeroCenter(inventoryGrid.transform.parent.GetComponent<UIScrollView>(), true);
		
		for (int i = 0; i < inventoryGrid.transform.childCount; ++i)
		{
			// Destroy takes effect at the end of the frame, so childCount stays fixed while this
			// loop walks the children.
			Destroy(inventoryGrid.transform.GetChild(i).gameObject);
		}
		cacheInventoryItems.Clear();

		int count = 0;
		int index = 0;

		List<ZZDP_UserDeck> tempDeckList = new List<ZZDP_UserDeck>();

		foreach (var deck in ZZDefinition.ZZGlobalSingletonData<ZZDP_Game>.Instance.CdManager.GetUserCardList((int)sort))
		{
			tempDeckList.Add(deck);
			++count;

			// Each full page of ten is flushed here. The package prefab needs at least ten cells,
			// or InitInventoryPackageItem rejects the list and that page stays blank.
			if (count >= 10)
			{
				count = 0;
				AddInventoryPackageItem(index, tempDeckList);
				tempDeckList.Clear();
				inventoryGrid.repositionNow = true;
				index += 10;
				yield return null;
			}
		}

		// Flushes the remainder. With 23 cards, the loop adds pages at 0 and 10 and this call adds
		// a three-card page at 20. With exactly 20 cards the list here is empty, and
		// AddInventoryPackageItem ignores it.
		AddInventoryPackageItem(index, tempDeckList);
		inventoryGrid.repositionNow = true;
		yield return null;
		
		if (currentPageLabel != null)
		{
			// After the yield the destroyed old pages are gone, so childCount gives the new page
			// count.
			currentPageLabel.text = string.Format("{0}/{1}", 1, inventoryGrid.transform.childCount);
		}

	}

	void Update()
	{
		if (currentPageLabel == null)
		{
			return;
		}

		if (center.centeredObject != centerOb)
		{
			centerOb = center.centeredObject;

			for (int i = 0; i < inventoryGrid.transform.childCount; ++i)
			{
				if (centerOb == inventoryGrid.transform.GetChild(i).gameObject)
				{
					currentPageLabel.text = string.Format("{0}/{1}", i + 1, inventoryGrid.transform.childCount);
				}
			}
		}
	}
	
	private void AddInventoryPackageItem(int startIndex, List<ZZDP_UserDeck> datalist)
	{
		if (datalist.Count == 0)
		{
			return;
		}

		GameObject itempackage = NGUITools.AddChild(inventoryGrid.gameObject, inventoryPackagePrefab);
		CardInventoryScrollPackageItem package = itempackage.GetComponent<CardInventoryScrollPackageItem>();
		cacheInventoryItems.Add(package);
		package.InitInventoryPackageItem(startIndex, parentPanel, datalist);
	}

	public void UpdateInventoryCard(long targetIndex = 0)
	{
		foreach (var package in cacheInventoryItems)
		{
			package.UpdateItem(targetIndex);
		}
	}

	public void SortInventory(ZZGameDefine.ViewOrderBy sort)
	{
		StartCoroutine(LoadInventoryScrollView(sort));
	}
	
}
