/*
 * Lists the owned equipment in a grid so the player can pick up to a set number of pieces for a
 * caller, or switch to a sell mode that collects up to ten pieces and sells them through the
 * server. InitEquipItemSelectPanel stores the callback, limits, category and reference item, and
 * must run before the panel is shown, because OnShowComplete starts the LoadEquipItemInventory
 * coroutine with those values. That coroutine filters and sorts UserinfoManager.HasEquips, builds
 * one prefab row per item one frame at a time, and caches the rows. Picks go into
 * currentSelectList or sellItemList depending on bSellMode, and OnConfirm hands currentSelectList
 * to the callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

// 착용 장비가 가능한 인벤토리 룩업하여

public class EquipItemSelectPanel : TweenAnimatorBasePanel
{

	#region Public Variable

	/// <summary>
	/// Parent of the row objects; rows are added with NGUITools.AddChild, and repositionNow is set
	/// after each change so the grid lays them out again.
	/// </summary>
	public UIGrid grid;
	/// <summary>
	/// Instantiated once per listed item; it must carry an EquipInventoryPackageItem component,
	/// which AddEquipItemInventoryPackage fetches and initializes.
	/// </summary>
	public GameObject itemPrefab;

	// 선택 가능한 구성요소
	#region showItemInfo
	ZZDP_UserEquip currentSelectItem;
	/// <summary>
	/// Item last touched by select, unselect or ShowItemInfo; the detail button opens it, and it is
	/// set to null when the shown item is unselected or the list comes up empty.
	/// </summary>
	ZZDP_UserEquip lastSelectItem;
	public UILabel hpLabel;
	public UILabel atkLabel;
    public UILabel criticalLabel;
	public UILabel nameLabel;
	public UILabel descLabel;
    /// <summary>
    /// SetEmptyItemInfo passes grade 0 here for the empty state; ShowItemInfo passes the item's
    /// DpEquipGrade.
    /// </summary>
    public RareGradeObject rareOb;
    /// <summary>
    /// Optional; UpdateInventoryCount does nothing when it is not assigned.
    /// </summary>
    public UILabel invenCountLabel;
	#endregion

    #region Sell Mode
    /// <summary>
    /// Chooses where picks go: false routes them into currentSelectList, true into sellItemList.
    /// </summary>
    private bool bSellMode = false;
    /// <summary>
    /// Tinted gray while sell mode is on and back to white when it ends.
    /// </summary>
    public UIWidget[] colorChangeObjectListForSellMode;
    public GameObject sellModeButtonSet;
    public GameObject defaultModeButtonSet;
    /// <summary>
    /// This tween and defaultModeObjectSet both play forward on entering sell mode and in reverse
    /// on leaving.
    /// </summary>
    public TweenScale sellModeObjectSet;
    public TweenScale defaultModeObjectSet;
    /// <summary>
    /// Shows the summed DpPrice of sellItemList; reset to 0 on entering sell mode and after a sale.
    /// </summary>
    public UILabel sellGoldLabel;
    public UIButton sellConfirmButton;
    #endregion

    /// <summary>
    /// Category the next load filters by; changed by the category buttons and reused when the list
    /// reloads after a sale or a sort change.
    /// </summary>
    private ZZGameDefine.EquipCategory curretCategory;

    /// <summary>
    /// UserEquipIndex of the reference item that limits which items may be picked; 0 means no
    /// reference, so no item is hidden by grade or plus value.
    /// </summary>
    public long checkableItemIndex = 0;
    /// <summary>
    /// Item whose stats the labels show, or null after SetEmptyItemInfo; OnUnSelectItem compares
    /// against it to decide whether to clear the labels.
    /// </summary>
    ZZDP_UserEquip currentShowInfoItem;
    public UIButton detailButton;
    public UILabel sortLabel;
    #endregion

    #region Private Member

    // 선택 완료시 콜백함수
    System.Action<List<ZZDP_UserEquip>> callbackFunc;

    // 최대선택 수
    int maxSelectCount = 1;

    // 보유중인 인벤토리 중 장착가능한 아이템 목록
    List<ZZDP_UserEquip> currentSelectList;
	/// <summary>
	/// Rows built by the current load; emptied together with the grid children, and iterated to
	/// clear checks, refresh sell marks, switch sell mode and pass on build-up changes.
	/// </summary>
	List<EquipInventoryPackageItem> cacheInventoryPackageItemList = new List<EquipInventoryPackageItem>();
	/// <summary>
	/// Counts the loads started; a load stops adding rows once a newer one has cleared the grid.
	/// </summary>
	int loadCount = 0;

    #endregion

    #region Public Method
    /// <summary>
    /// When false, material items are hidden, but only in a load that has a reference item.
    /// </summary>
    private bool bShowEquipMaterialItem = true;
    /// <summary>
    /// Forced to true while in sell mode; bOldAttachItemCheckIgnore keeps the value given to
    /// InitEquipItemSelectPanel so it can be put back.
    /// </summary>
    public bool bAttachItemCheckIgnore = true;
    private bool bOldAttachItemCheckIgnore = true;

    /// <summary>
    /// Items marked for sale, in the order picked, capped at ten by SelectItemForSell.
    /// </summary>
    List<ZZDP_UserEquip> sellItemList = new List<ZZDP_UserEquip>();

	void Start()
	{
		// Nothing is shown yet, so the detail button stays disabled until an item is picked or the
		// first row is shown.
		detailButton.isEnabled = false;
	}

    public void PanelInvoke()
    {
        // Invoke calls InvokeStart by name after 0.1 seconds, so the method name must stay as
        // written for this call to find it.
        Invoke("InvokeStart", 0.1f);
    }

    private void InvokeStart()
    {
        ShowPanel(null);
    }

	/// <summary>
	/// Must be called before the panel is shown. A given selectList is copied, so later picks never
	/// change the caller's list; with the default of one selection each pick replaces the previous
	/// one.
	/// </summary>
	public void InitEquipItemSelectPanel(int selectCount, System.Action<List<ZZDP_UserEquip>> callback, List<ZZDP_UserEquip> selectList = null, bool _bAttachItemCheckIgnore = true, ZZGameDefine.EquipCategory category = ZZGameDefine.EquipCategory.All, long _checkAbleItemIndex = 0, bool _bShowEquipMaterialItem = true) // 기본 1개 착용
    {
        callbackFunc = callback;
		maxSelectCount = selectCount;
        curretCategory = category;
        bAttachItemCheckIgnore = _bAttachItemCheckIgnore;
        // Kept separately because SellModeSetting overwrites bAttachItemCheckIgnore and restores
        // it from this copy.
        bOldAttachItemCheckIgnore = _bAttachItemCheckIgnore;
        checkableItemIndex = _checkAbleItemIndex;
        bShowEquipMaterialItem = _bShowEquipMaterialItem;
		if(selectList == null)
		{
			currentSelectList = new List<ZZDP_UserEquip>();
		}
		else
		{
			currentSelectList = new List<ZZDP_UserEquip>(selectList);
		}

        // The info labels are cleared here; the first visible row fills them once the load runs.
        UpdateInventoryCount();
        SetEmptyItemInfo();
        grid.repositionNow = true;
	}
    private void UpdateInventoryCount()
    {
        if (invenCountLabel != null)
        {
            // Turns the owned count red with NGUI color tags when it exceeds capacity; for example
            // 52 owned with room for 50 gives "[ff2600]52[ffffff]/50".
            if (Singleton<UserinfoManager>.Instance.Inventory < Singleton<UserinfoManager>.Instance.HasEquips.Count)
            {
                invenCountLabel.text = string.Format("[ff2600]{0}[ffffff]/{1}", Singleton<UserinfoManager>.Instance.HasEquips.Count, Singleton<UserinfoManager>.Instance.Inventory);
            }
            else
            {
                invenCountLabel.text = string.Format("{0}/{1}", Singleton<UserinfoManager>.Instance.HasEquips.Count, Singleton<UserinfoManager>.Instance.Inventory);
            }
        }
    }

    public void SetEmptyItemInfo()
    {
        // Clearing currentShowInfoItem means the next unselect shows that item rather than
        // clearing the labels.
        currentShowInfoItem = null;
        hpLabel.text = string.Empty;
        atkLabel.text = string.Empty;
        criticalLabel.text = string.Empty;
        nameLabel.text = string.Empty;
        descLabel.text = string.Empty;
        rareOb.InitGrade(0, true, 1.0f);
    }

	/// <summary>
    /// 아이템 선택시 호출됨.
    /// </summary>
    /// <param name="item"></param>
    /// <returns></returns>
    public bool OnSelectItem(ZZDP_UserEquip item)
    {
        //로우정보보기
        ShowItemInfo(item);
			
        // The labels and detail button are updated even when the pick is then refused; the
        // returned bool reports whether the item was accepted into the active list.
        currentSelectItem = item;
        lastSelectItem = item;
        detailButton.isEnabled = true;

        if (!bSellMode)
        {
            return SelectItemDefault(item);
        }
        else
        {
            return SelectItemForSell(item);
        }
    }

    public void OnUnSelectItem(ZZDP_UserEquip item)
    {
        lastSelectItem = item;
        // The labels are cleared and the detail button disabled only when the unselected item is
        // the one on display; if nothing is displayed the item is shown instead, and otherwise the
        // display stays on the other item.
        if (currentShowInfoItem != null)
        {
            if (currentShowInfoItem.UserEquipIndex == item.UserEquipIndex)
            {
                detailButton.isEnabled = false;
                lastSelectItem = null;
                SetEmptyItemInfo();
            }
        }
        else
        {
            ShowItemInfo(item);
        }
        if (!bSellMode)
        {
            UnSelectItemDefault(item);
        }
        else
        {
            UnSelectItemForSell(item);
        }
    }

    private bool SelectItemDefault(ZZDP_UserEquip item)
    {
        // With a single slot every pick replaces the previous one: the list and all row checks are
        // cleared first, so the count check below always passes.
        if (maxSelectCount == 1)
        {
            currentSelectList.Clear();
            ClearSelectItem();
        }
        // With more slots a full list refuses the item, e.g. maxSelectCount 3 with three chosen
        // returns false; picking an item already in the list returns true without adding it twice.
        if (currentSelectList.Count < maxSelectCount)
        {
            if (!currentSelectList.Contains(item))
            {
                currentSelectList.Add(item);
            }
            return true;
        }
        else
        {
            Debug.Log("select item count : " + currentSelectList.Count);
            return false;
        }
    }

    private void UnSelectItemDefault(ZZDP_UserEquip item)
    {
        // Remove does nothing when the item was not in the list.
        currentSelectList.Remove(item);
    }

    private bool SelectItemForSell(ZZDP_UserEquip item)
    {
        // Enabled before the cap check; a pick is only refused when ten items are already listed,
        // so the list is never empty at that point.
        sellConfirmButton.isEnabled = true;
        // At most ten items can be marked for one sale; the eleventh pick returns false.
        if (sellItemList.Count < 10)
        {
            if (!sellItemList.Contains(item))
            {
                sellItemList.Add(item);
            }
            UpdateSellItemGold();
            return true;
        }
        else
        {
            Debug.Log("sell item Count : " + sellItemList.Count);
            return false;
        }
    }

    private void UnSelectItemForSell(ZZDP_UserEquip item)
    {
        sellItemList.Remove(item);
        
        // Every row refreshes its sale mark after the removal, not only the row of the removed
        // item.
        foreach (EquipInventoryPackageItem invenItem in cacheInventoryPackageItemList)
        {
            invenItem.UpdateSellMarkNumber();
        }

        // With nothing left to sell the confirm button is disabled again.
        if (sellItemList.Count == 0)
        {
            sellConfirmButton.isEnabled = false;
        }

        UpdateSellItemGold();
    }

    private void UpdateSellItemGold()
    {
        // Totals DpPrice over the marked items and prints it with group separators, e.g. prices
        // 1200 and 800 show 2,000 under a culture that groups with commas.
        int totalGold = 0;
        foreach (ZZDP_UserEquip sellItem in sellItemList)
        {
            totalGold += sellItem.Equip.DpPrice;
        }
        sellGoldLabel.text = string.Format("{0:N0}", totalGold);
    }

	// 선택된 장비 목록 반환
	public List<ZZDP_UserEquip> GetCurrentSelectItemList()
    {
		// Returns the live list, not a copy, so a later ClearSelectItem also empties what the
		// caller holds.
		return currentSelectList;
    }

    public List<ZZDP_UserEquip> GetSellItemList()
    {
        return sellItemList;
    }

    /// <summary>
    /// 해당 아이템 정보 출력
    /// </summary>
    /// <param name="item"></param>
    public void ShowItemInfo(ZZDP_UserEquip item)
	{
		// Logs and returns with a null item, leaving the labels and tracking fields as they were.
		if(item == null)
		{
			Debug.LogError("equipitem data is null");
			return;
		}

        // Both tracking fields follow the shown item, so the detail button and OnUnSelectItem act
        // on it even when it was only displayed, not selected.
        lastSelectItem = item;
        currentShowInfoItem = item;

		atkLabel.text = string.Format("{0}", item.Equip.Ap);
		hpLabel.text = string.Format("{0}", item.Equip.Hp);
        // Critical rate uses group separators, while attack and HP are printed as they are.
        criticalLabel.text = string.Format("{0:N0}", item.Equip.Crt);
		nameLabel.text = item.Equip.DpEquipName;
		descLabel.text = item.Equip.GetSkillName();
        rareOb.InitGrade(item.Equip.DpEquipGrade, false, 1.0f);
	}

	protected override void OnShowComplete()
	{
		// During a tutorial the over-capacity warning is skipped; the inventory is loaded either
		// way.
		if(Singleton<TutorialManager>.IsExist() && Singleton<TutorialManager>.Instance.IsTutorialMode())
		{
		}
		else if(Singleton<UserinfoManager>.Instance.Inventory < Singleton<UserinfoManager>.Instance.HasEquips.Count)
		{		
			Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "装備の最大所持数を超えました。", null, Dialog.Option.NONE);
		}

        // The category comes from InitEquipItemSelectPanel, but currentSort is not reset there, so
        // a reopened panel keeps the last sort order.
        StartCoroutine(LoadEquipItemInventory (curretCategory, currentSort));
    }	
	

	protected override void OnHideComplete()
	{
		ClearChildItem();
		
		// After clearing, one prefab instance is added without being initialized or cached, so the
		// grid is not empty; the next load sees childCount above zero and clears it.
		GameObject go = NGUITools.AddChild(grid.gameObject, itemPrefab);		
        grid.repositionNow = true;
    }

    #endregion

    #region Private Method

    public bool IsSellMode()
    {
        return bSellMode;
    }

    private void ClearChildItem()
    {
        cacheInventoryPackageItemList.Clear();
        // Unity's Destroy takes effect at the end of the frame, so childCount stays the same
        // during the loop and indexing by loop reaches every child.
        for (int loop = 0; loop < grid.transform.childCount; loop++)
        {
            Destroy(grid.transform.GetChild(loop).gameObject);
        }
    }

    // 선택된 아이템 타입에 따른 아이템리스트 출력
    IEnumerator LoadEquipItemInventory(ZZGameDefine.EquipCategory category = ZZGameDefine.EquipCategory.All, ZZGameDefine.ViewOrderBy statusSort = ZZGameDefine.ViewOrderBy.GRADE_UP)
    {
        // Numbers this load; if the grid is rebuilt again, e.g. by a second sort click before this
        // load finishes, loadCount moves on and the check after each yield makes the older
        // coroutine stop adding rows.
        int load = ++loadCount;
        if (grid.transform.childCount > 0)
        {
            // Rows and cache are cleared before new rows are added, so
            // cacheInventoryPackageItemList holds only this load's rows.
            ClearChildItem();
        }
        // 자신이 가지고 있는 장비만 출력.
        List<ZZDP_UserEquip> loadOrderByList = new List<ZZDP_UserEquip>();
        // The list is a copy, but the items are the same objects as in HasEquips, so the flags set
        // below are seen everywhere those items are used.
        loadOrderByList.AddRange(Singleton<UserinfoManager>.Instance.HasEquips);
		Debug.LogWarning(checkableItemIndex);
		// 특정 id 인벤토리는 체크 하지 못하도록 처리.
        if (checkableItemIndex != 0)
        {
			loadOrderByList.Find(x => x.UserEquipIndex == checkableItemIndex).HaveSkill = false;
        }
		
        // Each load starts with every item visible and checkable, whatever an earlier session's
        // reference item left on the shared items.
        foreach (ZZDP_UserEquip invenItem in loadOrderByList)
        {
            invenItem.IgnoreView = invenItem.IgnoreCheck = false;
        }

		// 장비마다 체크 처리함.
        if (checkableItemIndex != 0)
        {
            // When checkableItemIndex is 0 this block is skipped and every item stays visible and
            // checkable.
            ZZDP_UserEquip equip = loadOrderByList.Find(x => x.UserEquipIndex == checkableItemIndex);
            // With a reference item that IsAttachFunctionItem, items of higher grade are hidden
            // and unchecked, and items of equal grade are hidden unless their plus value is lower.
            // For a reference of grade 4 at +2, a grade 5 item is hidden, a grade 4 +2 item (the
            // reference itself included) is hidden, a grade 4 +1 item stays visible, and a grade 3
            // item falls through to the material rule below.
            foreach (ZZDP_UserEquip invenItem in loadOrderByList)
            {
                if (equip.IsAttachFunctionItem())
                {
                    if (equip.Equip.DpEquipGrade < invenItem.Equip.DpEquipGrade)
                    {
                        invenItem.IgnoreView = invenItem.IgnoreCheck = true;
                        continue;
                    }
                    if (equip.Equip.DpEquipGrade == invenItem.Equip.DpEquipGrade)
                    {
                        if (equip.DpPlusValue <= invenItem.DpPlusValue)
                        {
                            invenItem.IgnoreView = invenItem.IgnoreCheck = true;
                            continue;
                        }
                        else
                        {
                            invenItem.IgnoreView = false;
                            if (invenItem.Equip.DpType != ZZGameDefine.EquipItemType.Material)
                            {
                                invenItem.IgnoreCheck = false;
                            }
                            continue;
                        }
                    }
                }
                // Materials stay visible and checkable, unless bShowEquipMaterialItem is false, in
                // which case they are hidden.
                if (invenItem.Equip.DpType == ZZGameDefine.EquipItemType.Material)
                {
                    if(!bShowEquipMaterialItem)
                    {
                        invenItem.IgnoreView = invenItem.IgnoreCheck = true;
                    }
                    continue;
                }
                invenItem.IgnoreView = invenItem.IgnoreCheck = false;
            }
        }

		// 카테고리 정렬
        if (category != ZZGameDefine.EquipCategory.All)
        {
            // A category without a matching item type leaves type at none, which keeps only items
            // whose DpType is none.
            ZZGameDefine.EquipItemType type = ZZGameDefine.EquipItemType.none;
            if (category == ZZGameDefine.EquipCategory.Hat)
            {
                type = ZZGameDefine.EquipItemType.Hat;
            }
            else if (category == ZZGameDefine.EquipCategory.Shield)
            {
                type = ZZGameDefine.EquipItemType.Shield;
            }
            else if (category == ZZGameDefine.EquipCategory.Weapon)
            {
                type = ZZGameDefine.EquipItemType.Weapon;
            }
            else if (category == ZZGameDefine.EquipCategory.Accessory)
            {
                type = ZZGameDefine.EquipItemType.Accessory;
            }
            loadOrderByList = loadOrderByList.FindAll(x => x.Equip.DpType == type);
        }
		
		// 능력치 별 정렬
		int startIndex = 0;		// 생성되는 오브젝트 시작 인덱스 조정.
        // Each order breaks ties by DpPlusValue, highest first; a sort value not handled below
        // leaves orderByList empty, so no rows are built.
        List<ZZDP_UserEquip> orderByList = new List<ZZDP_UserEquip>();

        if (statusSort == ZZGameDefine.ViewOrderBy.GRADE_UP)
        {
            orderByList = loadOrderByList.OrderByDescending(x => x.Equip.DpEquipGrade).ThenByDescending(x => x.DpPlusValue).ToList();
        }
        else 
        {
            if (statusSort == ZZGameDefine.ViewOrderBy.HP_UP)
            {
                orderByList = loadOrderByList.OrderByDescending(x => x.Hp).ThenByDescending(x => x.DpPlusValue).ToList();
            }
            else if (statusSort == ZZGameDefine.ViewOrderBy.AP_UP)
            {
                orderByList = loadOrderByList.OrderByDescending(x => x.Ap).ThenByDescending(x => x.DpPlusValue).ToList();
            }
            else if (statusSort == ZZGameDefine.ViewOrderBy.CRT_UP)
            {
                orderByList = loadOrderByList.OrderByDescending(x => x.Crt).ThenByDescending(x => x.DpPlusValue).ToList();
            }
            else if (statusSort == ZZGameDefine.ViewOrderBy.GRADE_UP)
            {
                orderByList = loadOrderByList.OrderByDescending(x => x.Equip.DpEquipGrade).ThenByDescending(x => x.DpPlusValue).ToList();
            }
        }

		int curIndex = 0;
        foreach (ZZDP_UserEquip cloops in orderByList)
        {
			// One row per item: each row gets its index in the sorted list and the whole list.
			AddEquipItemInventoryPackage(startIndex + curIndex, orderByList);
			curIndex++;
			
			// The first row's item is shown in the info labels if it is visible, but not selected:
			// its cell is already drawn without a mark.
			if(curIndex == 1)
			{
                if(cloops.IgnoreView == false)
                {
                    ShowItemInfo(cloops);
                    detailButton.isEnabled = true;
                }
			}
            // The index is rounded down to the first of its group of three before comparing: a
            // UserEquipIndex of 5 gives (4 / 3) * 3 + 1 = 4, so it matches a checkableItemIndex of
            // 4, and that item is shown and becomes currentSelectItem.
            if (Mathf.Floor((cloops.UserEquipIndex - 1) / 3) * 3 +1 == checkableItemIndex)
			{
				ShowItemInfo(cloops);
				currentSelectItem = cloops;
			}

            grid.repositionNow = true;
            // Adding one row per frame keeps each frame's work small; the loadCount check must
            // follow the yield, since another load may have started during it.
            yield return new WaitForEndOfFrame();
            if (load != loadCount)
            {
                yield break;
            }
        }

        // An empty result leaves nothing to pick, so all selection state and the info labels are
        // reset.
        if(cacheInventoryPackageItemList.Count == 0)
        {
            ClearSelectItem();
            currentSelectList.Clear();
            currentSelectItem = null;
            lastSelectItem = null;
            detailButton.isEnabled = false;
            SetEmptyItemInfo();
        }

	}
	
	// 4칸 정렬씩 처리되므로 버튼 처리에도 주의
	void AddEquipItemInventoryPackage(int startIndex, List<ZZDP_UserEquip> list)
	{
		// The row is given this panel, its index and the sorted list, and is cached for the later
		// bulk updates.
		GameObject go = NGUITools.AddChild(grid.gameObject, itemPrefab);
		EquipInventoryPackageItem ob = go.GetComponent<EquipInventoryPackageItem>();
		ob.InitInventoryPackageItem(startIndex, this, list);
		cacheInventoryPackageItemList.Add(ob);
    }
    #endregion

    #region Event
    /// <summary>
    /// Clears the check on every cached row, then the default-mode list; sellItemList is left
    /// alone.
    /// </summary>
    public void ClearSelectItem()
    {
        foreach (EquipInventoryPackageItem item in cacheInventoryPackageItemList)
        {
            item.ClearCheckItem();
        }

        currentSelectList.Clear();
    }

    


    public void OnConfirm()
    {
		Singleton<SoundManager>.Instance.PlayEffect("UI/btn_click", false, 1.0f);
		// The panel is closed before the callback runs, and the callback receives
		// currentSelectList itself.
		BackButtonClick();
        if(callbackFunc != null)
        {
            callbackFunc((List<ZZDP_UserEquip>)currentSelectList);
        }
    }

    public void OnCancel()
    {
        BackButtonClick();
    }

    public void OnSellModeButtonClick()
    {
        Singleton<SoundManager>.Instance.PlayEffect("UI/btn_click", false, 1.0f);
        SellMode();
    }

    /// <summary>
    /// 판매모드 On
    /// </summary>
    public void SellMode()
    {
        // Entering sell mode does not reload the list; SellModeSetting switches the existing rows.
        bSellMode = true;
        SellModeSetting(true);
    }

    public void OnSellModeCancelButtonClick()
    {
        Singleton<SoundManager>.Instance.PlayEffect("UI/btn_click", false, 1.0f);
        // Leaving with items marked asks for confirmation through OnSellCancel; with none marked
        // it leaves at once.
        if (sellItemList.Count > 0)
        {
            Singleton<DialogManager>.Instance.AddDialog("DefaultYesNo", "装備の売却をキャンセルしますか？", OnSellCancel, Dialog.Option.BLACK_MASK);
        }
        else
        {
            bSellMode = false;
            sellItemList.Clear();
            sellConfirmButton.isEnabled = false;
            SellModeSetting(false);
        }
    }

    void OnSellCancel(string buttonName)
    {
        // The dialog's button name is compared with "yes" regardless of case; any other answer
        // keeps sell mode on.
        if (buttonName.ToLower() == "yes")
        {
            bSellMode = false;
            sellItemList.Clear();
            sellConfirmButton.isEnabled = false;
            SellModeSetting(false);
        }
    }

    public void OnClickSellButton()
    {
        Singleton<SoundManager>.Instance.PlayEffect("UI/btn_click", false, 1.0f);
        // 아이템이 있는지 체크.
        if (sellItemList.Count > 0)        // 3성 이상이 포함되는지 확인
        {
            // A sale with any item of three stars or more gets a stronger warning; both dialogs
            // call OnSellItem, and nothing happens with an empty list.
            bool bFindGradeLargerThanThree = false;
            foreach (ZZDP_UserEquip item in sellItemList)
            {
                if (item.Equip.DpEquipGrade >= 3)
                {
                    bFindGradeLargerThanThree = true;
                    break;
                }
            }

            if (bFindGradeLargerThanThree)
            {
                Singleton<DialogManager>.Instance.AddDialog("DefaultYesNo", "選択した装備の中に★３以上の装備があります\n\n本当に売却しますか？", OnSellItem, Dialog.Option.BLACK_MASK);
            }
            else
            {
                Singleton<DialogManager>.Instance.AddDialog("DefaultYesNo", "本当に売却しますか？", OnSellItem, Dialog.Option.BLACK_MASK);
            }
        }
    }

    public void OnClickInventoryUpgrade()
    {
        Singleton<SoundManager>.Instance.PlayEffect("UI/btn_click", false, 1.0f);
        // The dialog's close callback refreshes the count label, whatever the result.
        Singleton<DialogManager>.Instance.AddDialog("InventoryUpgradeDlg", string.Empty, OnUpdateInventoryCount, Dialog.Option.BLACK_MASK);
    }

    void OnUpdateInventoryCount(string name)
    {
        UpdateInventoryCount();
    }

    void OnSellItem(string buttonName)
    {
        if (buttonName.ToLower() == "yes")
        {
            // 여기서 판매요청
            APIEquipmentSellReq req = new APIEquipmentSellReq();
            // The request lists the UserEquipIndex of each marked item; nothing changes locally
            // until the response arrives.
            req.UniqueId = new List<long>();
            foreach (ZZDP_UserEquip sellItem in sellItemList)
            {
                req.UniqueId.Add(sellItem.UserEquipIndex);
            }

            NetworkProcesser.SendProcess("/api/equipment/Sell", req, OnResponsEquipSell, true);
        }
    }

    void OnResponsEquipSell(WWW respons)
    {
        // 판매성공
        APIEquipmentSellRes res = NetworkProcesser.RecvProcess<APIEquipmentSellRes>(respons, null, true, true);
        // Only result 0 changes local state; on any other result the marked items and labels stay
        // as they were.
        if (res.result == 0)
        {
            // 인벤토리 갱신
            foreach (ZZDP_UserEquip sellItem in sellItemList)
            {
                // Each sold item is found in HasEquips by UserEquipIndex, and the object found
                // there is removed.
                ZZDP_UserEquip InvenItem = sellItem;
                ZZDP_UserEquip equip = Singleton<UserinfoManager>.Instance.HasEquips.Find(x => x.UserEquipIndex == InvenItem.UserEquipIndex);
                Singleton<UserinfoManager>.Instance.HasEquips.Remove(equip);
            }
            
            // 판매할 목록 처리
            sellItemList.Clear();

            // 골드 갱신
            TapjoyUnity.Tapjoy.TrackEvent("Economy", "EarnGold", "SellEquipItem", null, "getGold", (long)(res.remainGold - Singleton<UserinfoManager>.Instance.Gold), null, 0, null, 0);
            // UpdateGold must come after the tracking call, which reads the old Gold: with 1000
            // held and remainGold 1500 it reports 500 earned.
            Singleton<UserinfoManager>.Instance.UpdateGold(res.remainGold);

            sellGoldLabel.text = "0";
            // The list is rebuilt from the reduced HasEquips while the sell mode flag stays on.
            StartCoroutine(LoadEquipItemInventory(curretCategory, currentSort));

            UpdateInventoryCount();
        }
    }

    private void SellModeSetting(bool bMode)
    {
        // Picks from the mode being left are cleared first, on the rows and in currentSelectList.
        ClearSelectItem();
        if (bMode)
        {
            defaultModeButtonSet.SetActive(false);
            sellModeButtonSet.SetActive(true);
            sellModeObjectSet.PlayForward();
            defaultModeObjectSet.PlayForward();

            bAttachItemCheckIgnore = true;
            sellItemList.Clear();
            sellGoldLabel.text = "0";
            sellConfirmButton.isEnabled = false;

            foreach (UIWidget wts in colorChangeObjectListForSellMode)
            {
                wts.color = Color.gray;
            }
        }
        else
        {
            defaultModeButtonSet.SetActive(true);
            sellModeButtonSet.SetActive(false);
            sellModeObjectSet.PlayReverse();
            defaultModeObjectSet.PlayReverse();

            bAttachItemCheckIgnore = bOldAttachItemCheckIgnore;

            foreach (UIWidget wts in colorChangeObjectListForSellMode)
            {
                wts.color = Color.white;
            }
        }

        // Existing rows are switched as well, since entering or leaving the mode does not rebuild
        // the grid.
        foreach (EquipInventoryPackageItem invenItem in cacheInventoryPackageItemList)
        {
            invenItem.SellModeSetting(bMode);
        }
    }

    public void OnEquipItemDetailInfoButtonClick()
    {
        Singleton<SoundManager>.Instance.PlayEffect("UI/btn_click", false, 1.0f);
        // Nothing can be shown before any item was touched; materials open the short form of the
        // dialog.
        if (lastSelectItem == null)
        {
            return;
        }
        string dialogName = "EquipItemInfoDlg";
        if(lastSelectItem.Equip.DpIsMaterial)
        {
            dialogName = "EquipItemInfoDlgShort";
        }
        GameObject go = Singleton<DialogManager>.Instance.AddDialog(dialogName, string.Empty, null, Dialog.Option.BLACK_MASK);
        // Both dialog prefabs must carry EquipItemInfoDlg; it reports build-up changes through
        // UpdateBuildUp, which passes them to every cached row.
        go.GetComponent<EquipItemInfoDlg>().InitEquipItemInfoDlg(lastSelectItem, UpdateBuildUp);
    }

    void UpdateBuildUp(ZZDP_UserEquip data)
    {
        foreach(EquipInventoryPackageItem item in cacheInventoryPackageItemList)
        {
            item.UpdateBuildUp(data);
        }
    }

    ZZGameDefine.ViewOrderBy currentSort = ZZGameDefine.ViewOrderBy.GRADE_UP;
    public void OnSortButtonClick(GameObject ob)
    {
        Singleton<SoundManager>.Instance.PlayEffect("UI/btn_click", false, 1.0f);
        // Object names map to categories, and any other name falls back to All. The current sort
        // is kept, and unlike OnCallbackSort the info labels are not cleared here.
        ZZGameDefine.EquipCategory category = ZZGameDefine.EquipCategory.All;
        switch (ob.name)
        {
            case "all":
                category = ZZGameDefine.EquipCategory.All;
                break;

            case "helmet":
                category = ZZGameDefine.EquipCategory.Hat;
                break;

            case "armor":
                category = ZZGameDefine.EquipCategory.Shield;
                break;

            case "weapon":
                category = ZZGameDefine.EquipCategory.Weapon;
                break;

            case "acc":
                category = ZZGameDefine.EquipCategory.Accessory;
                break;
        }

        curretCategory = category;

        StartCoroutine(LoadEquipItemInventory(curretCategory, currentSort));
    }

    void OnCallbackSort(ZZGameDefine.ViewOrderBy sort)
    {
        // Labels are cleared, and the new order is kept for later reloads.
        SetEmptyItemInfo();
        currentSort = sort;
        StartCoroutine(LoadEquipItemInventory(curretCategory, currentSort));
    }

    public void OnClickSortItem()
    {
        Singleton<SoundManager>.Instance.PlayEffect("UI/btn_click", false, 1.0f);
        GameObject go = Singleton<DialogManager>.Instance.AddDialog("StatusSortDlg", string.Empty, null, Dialog.Option.BLACK_MASK);
        // StatusSortDlg returns the chosen order through OnCallbackSort.
        go.GetComponent<StatusSortDlg>().SetCallbackFunc(OnCallbackSort);
    }

    void SortEquipItemScollViewList()
    {
        
    }
        
    #endregion
}
