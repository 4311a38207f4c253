/*
 * Fills a one-item reward dialog. The reward's category picks the icon atlas, the sprite and the
 * display name. Data tables supply names and rarity grades where a row exists. The description is
 * used as a format string with the name as {0}. Currency-like categories use fixed names and
 * sprites from the default atlas.
 */
using UnityEngine;

public class CommonRewardDlg : DialogBase
{
	public UISprite iconSprite;
	public UILabel countLabel;
	public UILabel titleLabel;

	public RareGradeObject rareObject;

	public override void Start()
	{
		base.Start();
	}

	public void InitCommonRewardDlg(RewardItem item, string title, string desc)
	{
		string name = string.Empty;

		switch ((ZZGameDefine.ItemCategory)item.rewardItemCategory)
		{
			case ZZGameDefine.ItemCategory.Character:
				iconSprite.atlas = Singleton<AtlasManagerForNGUI>.Instance.GetCharacterIcon(item.rewardItemId.ToString());
				iconSprite.spriteName = item.rewardItemId.ToString();
				ZZData_Character character = ZZDataContainer.Instance.characterList.Find(x => x.CharacterId == item.rewardItemId);

				// With no matching character row, the name stays empty and the grade object is
				// left untouched.
				if (character != null)
				{
					name = character.Name;
					// The shown grade adds the character's BaseEvolutionCount when an event row
					// exists. Grade 3 with a count of 1 shows 4; with no row it stays 3.
					int basegrade = 0;
					ZZData_CharacterEvent evoData = ZZDataContainer.Instance.characterEventList.Find(x => x.CharacterId == item.rewardItemId);

					if (evoData != null)
					{
						basegrade = evoData.BaseEvolutionCount;
					}

					rareObject.InitGrade(character.Grade + basegrade, true, 1f);
				}

				break;
			case ZZGameDefine.ItemCategory.Equip:
				iconSprite.atlas = Singleton<AtlasManagerForNGUI>.Instance.GetEquipItemIcon(item.rewardItemId.ToString());
				iconSprite.spriteName = item.rewardItemId.ToString();
				ZZData_Equip equip = ZZDataContainer.Instance.equipList.Find(x => x.EquipmentId == item.rewardItemId);
				if (equip != null)
				{
					name = equip.Name;
					rareObject.InitGrade(equip.Grade, true, 1f);
				}
				break;

			case ZZGameDefine.ItemCategory.Item:
				iconSprite.atlas = Singleton<AtlasManagerForNGUI>.Instance.GetItemIcon(item.rewardItemId.ToString());
				iconSprite.spriteName = item.rewardItemId.ToString();

				ZZData_Item dataItem = ZZDataContainer.Instance.itemList.Find(x => x.ItemId == item.rewardItemId);
				if (dataItem != null)
				{
					name = dataItem.Name;
					rareObject.InitGrade(dataItem.Grade, true, 1f);
				}
				break;

			case ZZGameDefine.ItemCategory.MoonStone:
				name = "ムーンストーン";
				iconSprite.atlas = Singleton<AtlasManagerForNGUI>.Instance.GetDefaultUIAtlas();
				iconSprite.spriteName = "item_icon_moonstone";
				break;

			case ZZGameDefine.ItemCategory.SunStone:
				name = "サンストーン";
				iconSprite.atlas = Singleton<AtlasManagerForNGUI>.Instance.GetDefaultUIAtlas();
				iconSprite.spriteName = "icon_sun";
				break;

			case ZZGameDefine.ItemCategory.GachaTicket:
				ZZData_Item gachaTicker = ZZDataContainer.Instance.itemList.Find(x => x.ItemId == item.rewardItemId);
				if (gachaTicker != null)
				{
					name = gachaTicker.Name;
				}
				else
				{
					// When the ticket has no item row a fixed fallback name is used, but the icon
					// still comes from the item atlas by id.
					name = "ガチャチケット";
				}
				iconSprite.atlas = Singleton<AtlasManagerForNGUI>.Instance.GetItemIcon(item.rewardItemId.ToString());
				iconSprite.spriteName = item.rewardItemId.ToString();
				break;

			case ZZGameDefine.ItemCategory.Gold:
				name = "ゴールド";
				iconSprite.atlas = Singleton<AtlasManagerForNGUI>.Instance.GetDefaultUIAtlas();
				iconSprite.spriteName = "item_icon_gold";
				break;
		}

		// A count of 1 or less shows no multiplier, while a count of 5 shows x5.
		if (item.rewardItemNum > 1)
		{
			countLabel.text = "x" + item.rewardItemNum;
		}
		else
		{
			countLabel.text = string.Empty;
		}
		
		ProjectCUtil.SetSpriteSizeByMakePixelPerfact(iconSprite, 140);

		// desc is a format string. With desc "Got {0}", the label reads "Got " followed by the
		// resolved name. A category not handled above leaves the name empty.
		commentLabel_.text = string.Format(desc, name);

		titleLabel.text = title;
	}

	public override void OnMaskClicked()
	{
	}
}
