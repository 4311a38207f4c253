/*
 * Lists the user's owned material items in a scrollable grid, filtered by category, and shows the
 * name and description of the item a child package reports as selected. PanelInvoke shows the
 * panel after a 0.1 s Invoke delay, and OnShowPanel then starts a coroutine. That coroutine
 * destroys the old grid children, filters and sorts the items, and builds package prefabs of up to
 * 25 items each, yielding one frame per full package. The category stored by
 * InitEquipItemSelectPanel drives that load, while the sort buttons reload with their own category
 * without storing it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class MaterialItemListSelectPanel : TweenAnimatorBasePanel {

	public UIGrid grid;
	public GameObject itemPrefab;
	private ZZDP_UserItem currentSelectItem;
    public UILabel nameLabel;
    public UILabel descLabel;
    public RareGradeObject rareOb;
    /// <summary>
    /// Category used by OnShowPanel; it holds the enum's default value until
    /// InitEquipItemSelectPanel runs.
    /// </summary>
    ZZGameDefine.ItemType curretCategory;
    private static Dictionary<string, int> ary;

	void Start() {
	}

	public void PanelInvoke() {
		Invoke("InvokeStart", 0.1f);
	}

	void InvokeStart() {
		ShowPanel(null);
	}

	public void InitEquipItemSelectPanel(ZZGameDefine.ItemType category = ZZGameDefine.ItemType.All) {
        curretCategory = category;
      
		grid.repositionNow = true;
	}

	/// <summary>
	/// Called with an item from a package; the info labels are updated before the selection is
	/// stored, and a null item is still stored after ShowItemInfo logs an error.
	/// </summary>
	public void OnSelectItem(ZZDP_UserItem item) {
        ShowItemInfo(item);
      
        currentSelectItem = item;
	}

    private void ShowItemInfo(ZZDP_UserItem item)
    {
        if (item == null)
        {
            Debug.LogError("equipitem data is null");
            return;
        }

        this.nameLabel.text = item.Name;
        this.descLabel.text = item.Desc;
    }


    private void ClearItemInfo()
    {
        this.nameLabel.text = string.Empty;
        this.descLabel.text = string.Empty;
    }

	protected override void OnShowPanel() {
		StartCoroutine(LoadMaterialItemInventory(curretCategory));
	}

	IEnumerator LoadMaterialItemInventory(ZZGameDefine.ItemType category = ZZGameDefine.ItemType.All) {
		ProjectCUtil.ForceUIScrollviewResetPositionForZeroCenter(grid.transform.parent.GetComponent<UIScrollView>(), true);

        // Cache and grid children are emptied first so a reload, such as one from a sort button,
        // does not stack packages on the old ones; Unity defers Destroy to the end of the frame.
        cacheInventoryPackageItemList.Clear();
        for(var i = 0; i < grid.transform.childCount; i++) {
			GameObject.Destroy(grid.transform.GetChild(i).gameObject);
		}

		List<ZZDP_UserItem> itemList = Singleton<UserinfoManager>.Instance.HasItems;

        if (category != ZZGameDefine.ItemType.All)
        {
            // Evolution and build-up filters also include items of the Others category; every
            // other category matches only itself.
            if (category == ZZGameDefine.ItemType.ChaEvolution || category == ZZGameDefine.ItemType.EquipBuildUp)
            {
                itemList = Singleton<UserinfoManager>.Instance.HasItems.Where(x => x.ItemCategory == (int)category || x.ItemCategory == (int)ZZGameDefine.ItemType.Others).ToList();
            }
            else
            {
                itemList = Singleton<UserinfoManager>.Instance.HasItems.Where(x => x.ItemCategory == (int)category).ToList();
            }
        }


		// Ascending by Grade, so an item of grade 1 comes before one of grade 3.
		itemList.Sort((x, y) => {
			return x.Grade - y.Grade;
		});



		List<ZZDP_UserItem> tempEquipItemList = new List<ZZDP_UserItem>();
        foreach(var item in itemList) {
            // Items with a count of zero are not shown.
            if (item.ItemCnt == 0)
                continue;

			tempEquipItemList.Add(item);

			// Every 25 items become one package; for example, 60 shown items give packages of 25
			// and 25 inside the loop, then 10 after it.
			if (tempEquipItemList.Count >= 25) {
				AddMaterialItemInventoryPackage(tempEquipItemList);
				tempEquipItemList.Clear();
				grid.repositionNow = true;
				yield return null;
			}
		}

		// With no packages yet, one is added even if the list is empty, so the grid gets at least
		// one package; otherwise a leftover batch is added only if non-empty, so exactly 25 items
		// give a single package.
		if (cacheInventoryPackageItemList.Count == 0) {
			AddMaterialItemInventoryPackage(tempEquipItemList);
		}
		else {
			if (tempEquipItemList.Count > 0) {
				AddMaterialItemInventoryPackage(tempEquipItemList);
			}
		}

		yield return new WaitForSeconds(0.1f);
		grid.repositionNow = true;
	}

    /// <summary>
    /// Packages built by the current load, kept so ClearSelectItem can reach every one of them.
    /// </summary>
    List<MaterialInventoryPackageItem> cacheInventoryPackageItemList = new List<MaterialInventoryPackageItem>();

	void AddMaterialItemInventoryPackage(List<ZZDP_UserItem> list) {
		GameObject ob = NGUITools.AddChild(grid.gameObject, itemPrefab);
		MaterialInventoryPackageItem k = ob.GetComponent<MaterialInventoryPackageItem>();
		k.InitInventoryPackageItem(this, list);

        cacheInventoryPackageItemList.Add(k);
	}


    /// <summary>
    /// Asks each package of the current load to clear its checked state.
    /// </summary>
    public void ClearSelectItem()
    {
        foreach (var item in cacheInventoryPackageItemList)
        {
            item.ClearCheckItem();
        }
    }

    public void OnSortButtonClick(GameObject ob)
    {
        ClearItemInfo();


        Singleton<SoundManager>.Instance.PlayEffect("UI/btn_click");

        ZZGameDefine.ItemType idx = ZZGameDefine.ItemType.All;

        // Maps the clicked button's GameObject name to a category; an unmatched name keeps All.
        switch (ob.name)
        {
            case "all":
                idx = ZZGameDefine.ItemType.All;
                break;
            case "equip_buildup":
                idx = ZZGameDefine.ItemType.EquipBuildUp;
                break;
            case "cha_evolution":
                idx = ZZGameDefine.ItemType.ChaEvolution;
                break;
            case "others":
                idx = ZZGameDefine.ItemType.Others;
                break;

        }

        // The chosen category is not stored in curretCategory, so the next OnShowPanel reloads
        // with the category from InitEquipItemSelectPanel.
        StartCoroutine(LoadMaterialItemInventory(idx));
    }
}
