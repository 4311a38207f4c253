/*
 * Shows one build-up material slot. InitItem shows the material's icon, an owned/required count,
 * and a red mark when the player is short; IsHasMaterialItem reports that mark to the dialog. A
 * tap shows the item's name in the parent dialog, and a long touch opens a material detail dialog.
 */
using UnityEngine;

public class EquipItemInfoMaterialItem : MonoBehaviour
{
	public UISprite iconSprite;
	public UISprite frameSprite;
	public UILabel requireCountLabel;

	public GameObject redMark;

	EquipBuildupConditionItem itemData;
	EquipItemInfoDlg parentPanel;


	/// <summary>
	/// Also hides the red mark, so an empty slot reads as satisfied.
	/// </summary>
	void SetEmpty()
	{
		requireCountLabel.text = string.Empty;
		frameSprite.gameObject.SetActive(false);
		iconSprite.gameObject.SetActive(false);
        redMark.SetActive(false);
    }

	public void InitItem(EquipItemInfoDlg parent , EquipBuildupConditionItem item )
	{
		parentPanel = parent;
		itemData = item;

		// item must be non-null here; an id of 0 means this slot has no material.
		if( itemData.ItemId == 0 )
		{
			SetEmpty();
			return;
		}

        var baseItem = new ZZDP_Item(item.ItemId);

		iconSprite.gameObject.SetActive(true);
		frameSprite.gameObject.SetActive(true);

		// 素材アイテムには武器、防具、アクセサリじゃないので、素材を入れ直す時にはそっちの画像参照をしないとだめ
        iconSprite.atlas = Singleton<AtlasManagerForNGUI>.Instance.GetItemIcon(baseItem.DpItemId.ToString());
        iconSprite.spriteName = baseItem.DpItemId.ToString();
        ProjectCUtil.SetSpriteSizeByMakePixelPerfact(iconSprite, 50);
		iconSprite.depth = 5;
		frameSprite.depth = 4;

		var hasItem = Singleton<UserinfoManager>.Instance.HasItems.Find(x => x.ItemId == item.ItemId);

		if (hasItem != null)
		{
			// For example, owning 3 of 5 required shows "3/5" in red with the red mark on.
			requireCountLabel.text = string.Format("{0}/{1}", hasItem.ItemCnt, item.ItemCnt);
            frameSprite.spriteName = ProjectCUtil.GetEquipItemFrameNameByRareGrade(hasItem.Grade);
		}
		else
		{
			requireCountLabel.text = string.Format("{0}/{1}", 0 , item.ItemCnt);
            // Without the item, the frame falls back to grade 1.
            frameSprite.spriteName = ProjectCUtil.GetEquipItemFrameNameByRareGrade(1);
		}

		if (hasItem != null && hasItem.ItemCnt >= item.ItemCnt)
		{
			requireCountLabel.color = Color.white;
			redMark.SetActive(false);
		}
		else
		{
			requireCountLabel.color = Color.red;
			redMark.SetActive(true);
		}
    }

	public void IconHide()
	{
		SetEmpty();
	}	

	public bool IsHasMaterialItem()
	{
		return redMark.activeSelf == false;
	}

	void OnClick()
	{
        Singleton<SoundManager>.Instance.PlayEffect("UI/btn_click", false, 1.0f);

        if (this.itemData == null || itemData.ItemId == 0)
        {
            return;
        }

		parentPanel.OnSelectBuildUpMaterial(itemData.ItemId);
	}

	void OnLongTouch()
	{
		if (this.itemData == null)
		{
			return;
		}
		
		// Opens MaterialItemInfoDlg over a black mask for this slot's item id.
		var detailDialog = Singleton<DialogManager>.Instance.AddDialog("MaterialItemInfoDlg", "", null, Dialog.Option.BLACK_MASK);
		detailDialog.GetComponent<MaterialItemInfoDlg>().InitMaterialItemInfoDlg(itemData.ItemId);
    }

}
