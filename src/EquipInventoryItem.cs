/*
 * Shows one owned equipment item as a cell in an item selection panel. It draws the level, icon,
 * frame and rarity, and mirrors the panel's lists with three marks: a check mark for selected
 * items, an equipped mark, and a numbered sell mark. InitEquipInventoryItem must run first,
 * because it stores the panel and the item that the click, sell-mode and numbering code read;
 * SellMode and OnClick return early while no item is set. A click asks the panel to select or
 * unselect the item, and a mark is only lit when the panel accepts. A long touch opens an info
 * dialog whose callback, UpdateBuildUp, writes a changed item back into the cell.
 */
using UnityEngine;

public class EquipInventoryItem : MonoBehaviour 
{
    public UILabel levelLabel;
    public UISprite itemIcon;
    public UISprite itemFrame;

    /// <summary>
    /// Item shown by this cell. It is null until InitEquipInventoryItem runs, and UpdateBuildUp
    /// replaces it.
    /// </summary>
    ZZDP_UserEquip equipItem;
    EquipItemSelectPanel parentPanel;

    public UIToggle checkMark;      //베이스 상품.
    public GameObject equipMark;     //장착 중 표시.
    public GameObject forSellMark;   //판매용 표시.

    public RareGradeObject rareOb;

    public void InitEquipInventoryItem(int index, EquipItemSelectPanel panel, ZZDP_UserEquip item)
    {
        parentPanel = panel;
        equipItem = item;

        gameObject.name = "EquipInventoryItem" + index;
        
        // Level 0 shows no label; for example, level 3 shows +3.
        if (equipItem.Equip.DpEquipLevel != 0)
        {
            levelLabel.text = "+" + equipItem.Equip.DpEquipLevel.ToString();
        }else
        {
            levelLabel.text = string.Empty;
        }

        //폴되는 모양을 만들기 위해서 active 시킨다.
        itemFrame.gameObject.SetActive(true);

        // The atlas and the sprite are both chosen by the equipment index as a string, so an index
        // selects an atlas and the sprite of the same name inside it.
        itemIcon.atlas = Singleton<AtlasManagerForNGUI>.Instance.GetEquipItemIcon(equipItem.Equip.DpEquipIndex.ToString());
        itemIcon.spriteName = equipItem.Equip.DpEquipIndex.ToString();

        itemFrame.spriteName = ProjectCUtil.GetEquipItemFrameNameByRareGrade(equipItem.Equip.DpEquipGrade);

        // MakePixelPerfect sets the native size first, and the aspect ratio is then locked to the
        // width. Forcing the width to 70 therefore scales the height to match, so icons of any
        // native size end up 70 wide. The frame below is sized the same way at 100 wide.
        itemIcon.MakePixelPerfect();
        itemIcon.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
        itemIcon.width = 70;

        itemFrame.MakePixelPerfect();
        itemFrame.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
        itemFrame.width = 100;
        
        rareOb.InitGrade(item.Equip.DpEquipGrade);

        //장착중이라면 불이 켜진다.
        if(item.IsEquiped)
        {
            equipMark.SetActive(true);
        }else
        {
            equipMark.SetActive(false);
        }

        //현재 선택되어 있는 아이템이라면..
        if (panel.GetCurrentSelectItemList().Contains(equipItem))
        {
            checkMark.value = true;
            //장비 강화를 위해서 딱 1개만 선택되어 있을 때에는 강화 창 오픈
            if (panel.GetCurrentSelectItemList().Count == 1)
            {
                panel.ShowItemInfo(equipItem);
            }
        }
		else
        {
            checkMark.value = false;
        }

        //판매 모드라면
        if (panel.IsSellMode())
        {
            //판매용일 경우..
            if (panel.GetSellItemList().Contains(equipItem))
            {
                forSellMark.SetActive(true);

                // The number comes from this item's position in the panel's sell list. The mark
                // must already be active, or UpdateSellItemNumber returns without writing.
                UpdateSellItemNumber();
            }else
            {
                forSellMark.SetActive(false);
            }
        }else
        {
            // Outside sell mode the sell mark may be absent, so it is only hidden when it exists.
            if(forSellMark != null )
            {
                forSellMark.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Hides the frame and the sell mark for a cell with no item. It does not clear equipItem, the
    /// labels or the check mark, so GetData still returns the item set before.
    /// </summary>
    public void SetEmptyItem()
    {
        if (forSellMark != null)
        {
            forSellMark.SetActive(false);
        }

        itemFrame.gameObject.SetActive(false);
    }

    public ZZDP_UserEquip GetData()
    {
        return equipItem;
    }

    public void ClearCheckMark()
    {
        checkMark.value = false;

        if (forSellMark != null)
        {
            forSellMark.SetActive(false);
        }
    }

    /// <summary>
    /// Only equipped items change: their icon turns gray while sell mode is on and back to white
    /// when it is off. Unequipped icons keep their colour.
    /// </summary>
    public void SellMode(bool bEnable)
    {
        if (equipItem == null)
            return;

        if (bEnable)
        {
            if (equipItem.IsEquiped)
            {
                itemIcon.color = Color.gray;
            }
        }else
        {
            if (equipItem.IsEquiped)
            {
                itemIcon.color = Color.white;
            }
        }
    }

    void OnClick()
    {
        //오디오 처리 
        Singleton<SoundManager>.Instance.PlayEffect("UI/btn_click", false);

        if (parentPanel == null || equipItem == null)
            return;
        
        //출격 시에 맨 위에 나타나지만 이미 착용중인 아이템은 변경이 필요 없으므로 
        if (parentPanel.checkableItemIndex != equipItem.UserEquipIndex && parentPanel.bAttachItemCheckIgnore && equipMark.activeSelf && !checkMark.value)
        {
            // This is reached when the panel ignores equipped items, the cell is equipped and
            // unchecked, and its index is not the one the panel allows. The click is refused, but
            // the item's info is still shown.
            Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "使用中の装備アイテムは選択できません");
            parentPanel.ShowItemInfo(equipItem);
            return;
        }

        // In sell mode only the sell mark toggles, and the check mark is left as it is. Outside
        // sell mode only the check mark toggles.
        if (parentPanel.IsSellMode())
        {
            // 판매모드일 경우 활성화 중이라면 일단 끈다.
            if (forSellMark.activeSelf)
            {
                parentPanel.OnUnSelectItem(equipItem);
                forSellMark.SetActive(false);
            }
            // 현재 판매모드지만 아무것도 선택하지 않았을 경우
            else
            {
                // The mark is set only if the panel accepts the selection, so a refused pick
                // leaves the cell unchanged.
                bool bResult = parentPanel.OnSelectItem(equipItem);

                if (bResult)
                {
                    forSellMark.SetActive(true);
                    UpdateSellItemNumber();
                }
            }
        }
		else
        {
            // 하이라이트가 활성화 중이라면..
            if (checkMark.value)
            {
                parentPanel.OnUnSelectItem(equipItem);
                checkMark.value = false;
            }else
            {
                bool bResult = parentPanel.OnSelectItem(equipItem);
                
                if (bResult)
                {
                    checkMark.value = true;
                }
            }
        }
    }   

    // 판매 마크 숫자 갱신
    public void UpdateSellItemNumber()
    {
        if (forSellMark == null || forSellMark.activeSelf == false )
            return;

        // FindIndex is zero-based, so the first item in the sell list shows 1. An item missing
        // from the list gives -1 + 1 = 0.
        int index = parentPanel.GetSellItemList().FindIndex(x => x == equipItem) + 1;

        // The number label is found as the child named Label under the mark. If there is no such
        // child, nothing is written.
        Transform labelTr = forSellMark.transform.FindChild("Label");

        if (labelTr != null)
        {
            labelTr.GetComponent<UILabel>().text = index.ToString();
        }
    }

    // ボタン長押し武器パラメータを表示させます
    void OnLongTouch()
    {
        // 装備アイテムがない場合は何もしません
        if (equipItem == null)
            return;
        string equipDlgName = "EquipItemInfoDlg";

        // Material items open the shorter dialog variant.
        if (equipItem.Equip.DpIsMaterial)
            equipDlgName = "EquipItemInfoDlgShort";
        
        GameObject obj = Singleton<DialogManager>.Instance.AddDialog(equipDlgName, string.Empty, null, Dialog.Option.BLACK_MASK);

        // UpdateBuildUp is passed as the callback so the dialog can hand back a changed item and
        // refresh this cell.
        obj.GetComponent<EquipItemInfoDlg>().InitEquipItemInfoDlg(equipItem , UpdateBuildUp);
    }

    /// <summary>
    /// Replaces the stored item and redraws only the level label, using the same rule as
    /// InitEquipInventoryItem: level 0 shows nothing.
    /// </summary>
    public void UpdateBuildUp(ZZDP_UserEquip data)
    {
        equipItem = data;

        if ( equipItem.Equip.DpEquipLevel != 0)
        {
            levelLabel.text = "+" + equipItem.Equip.DpEquipLevel;
        }else
        {
            levelLabel.text = string.Empty;
        }
    }
}
