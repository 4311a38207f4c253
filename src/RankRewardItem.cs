/*
 * Fills one reward slot's icon and count text according to the reward category, then sizes the
 * sprite to a width of 50.
 */
using UnityEngine;

public class RankRewardItem : MonoBehaviour
{
	public UISprite itemicon;
	public UILabel countLabel;
	public RareGradeObject rareOb;
	public CardIcon cardIcon;
	
	public void InitItem(ZZGameDefine.ItemCategory category, int itemid, int count)
	{
		switch(category) {
		case ZZGameDefine.ItemCategory.Item:
			itemicon.atlas = Singleton<AtlasManagerForNGUI>.Instance.GetItemIcon(itemid.ToString());
			itemicon.spriteName = itemid.ToString();
			countLabel.text = "x" + count;
			break;
			
		case ZZGameDefine.ItemCategory.Character:
			// Characters use the card icon instead of the sprite, shown at 0.625 scale with its
			// level hidden and no count.
			itemicon.gameObject.SetActive(false);
			cardIcon.gameObject.SetActive(true);
			cardIcon.SetCardIcon(new ZZDP_Character(new System.Collections.Generic.List<ZZDP_Equip>(), itemid, 1, 0));
			cardIcon.cardLevel.gameObject.SetActive(false);
			cardIcon.transform.localScale = Vector3.one * 0.625f;
			countLabel.text = string.Empty;
			break;
		case ZZGameDefine.ItemCategory.Equip:
			itemicon.atlas = Singleton<AtlasManagerForNGUI>.Instance.GetEquipItemIcon(itemid.ToString());
			itemicon.spriteName = itemid.ToString();
			ZZData_Equip equipInfo = ZZDataContainer.Instance.equipList.Find(x => x.EquipmentId == itemid);
			// Only materials show a count; other equipment shows its grade instead, and an id
			// missing from equipList shows just the icon.
			if (equipInfo != null) {
				if(equipInfo.IsMaterial) {
					countLabel.text = "x" + count;
				} else {
					rareOb.InitGrade(equipInfo.Grade, true, 2f);
				}
			}			
			break;
			
		case ZZGameDefine.ItemCategory.Gold:
			itemicon.atlas = Singleton<AtlasManagerForNGUI>.Instance.GetDefaultUIAtlas();
			itemicon.spriteName = "item_icon_gold";
			// Formats with grouped thousands and no decimals, e.g. 12345 becomes "12,345" under an
			// English culture.
			countLabel.text = string.Format("{0:N0}", count);
			break;
		case ZZGameDefine.ItemCategory.SunStone:
			itemicon.atlas = Singleton<AtlasManagerForNGUI>.Instance.GetDefaultUIAtlas();
			itemicon.spriteName = "icon_sun";
			countLabel.text = "x" + count;
			break;
		case ZZGameDefine.ItemCategory.MoonStone:
			itemicon.atlas = Singleton<AtlasManagerForNGUI>.Instance.GetDefaultUIAtlas();
			itemicon.spriteName = "item_icon_moonstone";
			countLabel.text = "x" + count;
			break;
		case ZZGameDefine.ItemCategory.GachaTicket:
			itemicon.atlas = Singleton<AtlasManagerForNGUI>.Instance.GetDefaultUIAtlas();
			itemicon.spriteName = "item_icon_gacha_ticket";
			countLabel.text = "x" + count;
			break;
		}
		
		// This runs for every category, including Character, where the sprite is hidden, and
		// categories with no case. The height then follows the width through the sprite's aspect
		// ratio.
		itemicon.MakePixelPerfect();
		itemicon.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
		itemicon.width = 50;
	}
}
