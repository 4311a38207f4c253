/*
 * Shows one material slot: an equipment item's frame, icon, enhancement level and grade, or an
 * empty tip when no item is set. Clicking a slot opens the material selection through the main
 * panel.
 */
using UnityEngine;

using ZZDefinition;

public class CardBuildUpMaterialItem : MonoBehaviour
{
	public UISprite frameSprite;
	public UISprite itemIcon;
	public UILabel combineCountLabel;
	public GameObject emptyTip;

	private ZZDP_UserEquip materialItem;

	public RareGradeObject rareOb;

	/// <summary>
	/// Null clears the slot; otherwise frame and icon are made pixel-perfect and then scaled to
	/// widths 100 and 70 keeping aspect ratio.
	/// </summary>
	public void SetMaterialItem(ZZDP_UserEquip data)
	{
		materialItem = data;
		
		if(materialItem == null)
		{
			Clear();
			return;
		}
		
		frameSprite.gameObject.SetActive(true);
		
		frameSprite.spriteName = ProjectCUtil.GetEquipItemFrameNameByRareGrade(materialItem.Equip.DpEquipGrade);
		
		itemIcon.atlas = Singleton<AtlasManagerForNGUI>.Instance.GetEquipItemIcon(materialItem.Equip.DpEquipIndex.ToString());
		itemIcon.spriteName = materialItem.Equip.DpEquipIndex.ToString();
		
		// The "+level" text is only written for a non-zero level; Clear is what empties it, and
		// SetMaterialList always clears first.
		if(materialItem.Equip.DpEquipLevel != 0)
		{
			combineCountLabel.text = "+" + materialItem.Equip.DpEquipLevel;
		}
		
		frameSprite.MakePixelPerfect();
		frameSprite.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
        frameSprite.width = 100;	
		
		itemIcon.MakePixelPerfect();
        itemIcon.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
        itemIcon.width = 70;

		rareOb.InitGrade(data.Equip.DpEquipGrade, false, 1.0f);
		
		GetComponent<UIButton>().normalSprite = ProjectCUtil.GetEquipItemFrameNameByRareGrade(materialItem.Equip.DpEquipGrade);
		
		emptyTip.SetActive(false);
	}
	
	public void Clear()
	{
		frameSprite.gameObject.SetActive(false);
		
		frameSprite.spriteName = string.Empty;
		itemIcon.spriteName = string.Empty;
		combineCountLabel.text = string.Empty;
		
		materialItem = null;
		
		rareOb.ClearChildItem();
		emptyTip.SetActive(true);
		// Restarts the tip's alpha tween each time the slot is emptied.
		emptyTip.GetComponent<TweenAlpha>().ResetToBeginning();
	}
	
	public void ShowTip(bool bShow)
	{
		emptyTip.SetActive(bShow);
	}

	public ZZDP_UserEquip GetData()
	{
		return materialItem;
	}

	void OnClick()
	{
		Singleton<SoundManager>.Instance.PlayEffect("UI/btn_click", false, 1f);
		Singleton<CardBuildUpSceneManager>.Instance.mainPanel.OnShowEquipItemSelectPanel();
	}
}
