/*
 * Drives one equipment slot: InitCardEquipPartItem binds it to the panel and a category and shows
 * either the item or the empty-slot icon for that category. A click asks the panel to open the
 * selection list for this slot. A long touch opens an info dialog whose build-up result is written
 * back into the slot and pushed to the panel.
 */
using UnityEngine;
using ZZDefinition;
using static ZZGameDefine;

public class CardEquipPartItem : MonoBehaviour
{
	public UISprite iconSprite;
	public UISprite frameSprite;
	public UILabel levelLabel;
	public GameObject emptyTipObject;
	ZZDP_UserEquip equipItem;
	EquipCategory category;
	CardEquipMainPanel parentPanel;
	public RareGradeObject rareOb;

	public void InitCardEquipPartItem(CardEquipMainPanel parent, EquipCategory type, ZZDP_UserEquip item)
	{
		parentPanel = parent;
		category = type;
		// The object name carries the category number; for example, category 2 gives
		// CardEquipPartItem2.
		gameObject.name = "CardEquipPartItem" + (int)type;

		equipItem = item;

		// category is assigned before SetEmpty because the empty icon depends on it.
		if (equipItem == null) {
			SetEmpty();
			return;
		}
		
		iconSprite.atlas = Singleton<AtlasManagerForNGUI>.Instance.GetEquipItemIcon(item.Equip.DpEquipIndex.ToString());
		iconSprite.spriteName = item.Equip.DpEquipIndex.ToString();
		iconSprite.MakePixelPerfect();
		iconSprite.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
		iconSprite.width = 70;
		frameSprite.spriteName = ProjectCUtil.GetEquipItemFrameNameByRareGrade(item.Equip.DpEquipGrade);
		frameSprite.MakePixelPerfect();
		frameSprite.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
		frameSprite.width = 100;
		rareOb.InitGrade(equipItem.Equip.DpEquipGrade, false, 1.0f);

		emptyTipObject.SetActive(false);
		
		// The level is shown as "+n", and left blank at level 0.
		if (item.Equip.DpEquipLevel != 0) {
			levelLabel.text = "+" + item.Equip.DpEquipLevel;
		} else {
			levelLabel.text = string.Empty;
		}
	}

	public EquipCategory GetCategory()
	{
		return category;
	}

	/// <summary>
	/// Also drops the held item, so GetData returns null afterwards.
	/// </summary>
	public void SetEmpty()
	{
		iconSprite.atlas = Singleton<AtlasManagerForNGUI>.Instance.GetDefaultUIAtlas();
		iconSprite.spriteName = ProjectCUtil.GetEquipItemEmptySlotName(category);
		iconSprite.MakePixelPerfect();
		frameSprite.spriteName = string.Empty;
		
		levelLabel.text = string.Empty;
		
		rareOb.ClearChildItem();

		emptyTipObject.SetActive(true);
		
		equipItem = null;
	}

	public void ShowTip(bool bShow)
	{
		emptyTipObject.SetActive(bShow);
	}

	/// <summary>
	/// Called by NGUI on click; the slot hands itself and its current item to the panel.
	/// </summary>
	void OnClick()
	{
		Singleton<SoundManager>.Instance.PlayEffect("UI/btn_click", false, 1.0f);
		parentPanel.OnShowEquipItemSelectPanel(this, this.equipItem);
	}

	public ZZDP_UserEquip GetData()
	{
		return equipItem;
	}

	void OnLongTouch()
	{
		if (equipItem == null) return;
		
		string dlgName = "EquipItemInfoDlg";
		// Material items use the shorter dialog layout; both layouts are driven through
		// EquipItemInfoDlg.
		if (equipItem.Equip.DpIsMaterial == true) {
			dlgName = "EquipItemInfoDlgShort";
		}
		
		GameObject newDialog = Singleton<DialogManager>.Instance.AddDialog(dlgName, string.Empty, null, Dialog.Option.BLACK_MASK);
		
		newDialog.GetComponent<EquipItemInfoDlg>().InitEquipItemInfoDlg(equipItem, UpdateBuildUp);
	}
	
	/// <summary>
	/// Replaces the held item with the built-up one, then refreshes the panel's stats and the card
	/// icon, in that order.
	/// </summary>
	void UpdateBuildUp(ZZDP_UserEquip data)
	{
		equipItem = data;
		
		if (equipItem.Equip.DpEquipLevel != 0) {
			levelLabel.text = "+" + equipItem.Equip.DpEquipLevel;
		} else {
			levelLabel.text = string.Empty;
		}
		
		parentPanel.UpdateEquipInfo();
		parentPanel.UpdateCharacterCard();
	}
}
