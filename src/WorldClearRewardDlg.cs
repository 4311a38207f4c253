/*
 * Shows the reward for clearing a world, using the same category rules as the level-up reward
 * dialog. Character, equip, item and gacha ticket rewards take their atlas and sprite from the
 * reward id and their name from the master data. Moon stone, sun stone and gold use fixed names
 * and default UI atlas sprites. The message written to the inherited commentLabel_ names both the
 * cleared map and the reward, on separate lines.
 */
using UnityEngine;

public class WorldClearRewardDlg : DialogBase
{
    public UISprite iconSprite;
    public UILabel countLabel;

    public override void Start()
    {
        base.Start();
    }

    public void InitWorldClearRewardDlg(ZZData_QuestMap map, RewardItem rewarditem)
    {
        // Stays empty for unlisted categories or when no master-data entry matches, leaving an
        // empty slot in the message.
        string name = string.Empty;

        //C, E, I, M, S, T, MT, SN, GT, GD 
        switch ((ZZGameDefine.ItemCategory)rewarditem.rewardItemCategory)
        {
            // The character icon atlas and the sprite name are both chosen by the reward id as a
            // string.
            case ZZGameDefine.ItemCategory.Character:
                iconSprite.atlas = Singleton<AtlasManagerForNGUI>.Instance.GetCharacterIcon(rewarditem.rewardItemId.ToString());
                iconSprite.spriteName = rewarditem.rewardItemId.ToString();

                ZZData_Character characterData =
                ZZDataContainer.Instance.characterList.Find(x => x.CharacterId == rewarditem.rewardItemId);
                if (characterData != null)
                {
                    name = characterData.Name;
                }
                break;
            case ZZGameDefine.ItemCategory.Equip:
                iconSprite.atlas = Singleton<AtlasManagerForNGUI>.Instance.GetEquipItemIcon(rewarditem.rewardItemId.ToString());
                iconSprite.spriteName = rewarditem.rewardItemId.ToString();

                ZZData_Equip equipData =
                ZZDataContainer.Instance.equipList.Find(x => x.EquipmentId == rewarditem.rewardItemId);
                if (equipData != null)
                {
                    name = equipData.Name;
                }
                break;

            case ZZGameDefine.ItemCategory.Item:
                iconSprite.atlas = Singleton<AtlasManagerForNGUI>.Instance.GetItemIcon(rewarditem.rewardItemId.ToString());
                iconSprite.spriteName = rewarditem.rewardItemId.ToString();

                ZZData_Item itemData =
                ZZDataContainer.Instance.itemList.Find(x => x.ItemId == rewarditem.rewardItemId);
                if (itemData != null)
                {
                    name = itemData.Name;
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
            // Gacha tickets are looked up in the item table; if no entry matches, a fixed ticket
            // name is used, while the icon is still chosen by the id.
            case ZZGameDefine.ItemCategory.GachaTicket:

                ZZData_Item itemData2 =
                 ZZDataContainer.Instance.itemList.Find(x => x.ItemId == rewarditem.rewardItemId);
                if (itemData2 != null)
                {
                    name = itemData2.Name;
                }
                else
                {
                    name = "ガチャチケット";
                }

                iconSprite.atlas = Singleton<AtlasManagerForNGUI>.Instance.GetItemIcon(rewarditem.rewardItemId.ToString());
                iconSprite.spriteName = rewarditem.rewardItemId.ToString();
                break;
            case ZZGameDefine.ItemCategory.Gold:
                name = "ゴールド";

                iconSprite.atlas = Singleton<AtlasManagerForNGUI>.Instance.GetDefaultUIAtlas();
                iconSprite.spriteName = "item_icon_gold";
                break;
        }

        // A count of 1 or less shows no label; for example, 3 shows x3.
        if (rewarditem.rewardItemNum > 1)
        {
            countLabel.text = "x" + rewarditem.rewardItemNum;
        }
        else
        {
            countLabel.text = string.Empty;
        }

        // Native size is applied with the ratio free, then the ratio is locked to the height
        // before the height is set to 177, so a 50x100 sprite ends up about 88x177.
        iconSprite.keepAspectRatio = UIWidget.AspectRatioSource.Free;
        iconSprite.MakePixelPerfect();
        iconSprite.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
        iconSprite.height          = 177;


        // map.Name fills the first slot and the reward name the second; line breaks inside the
        // string split the message across lines.
        commentLabel_.text = string.Format("{0}のクリアで\n{1}を手に入れました。\n（ギフトボックスで確認できます）", map.Name, name);

    }

    public override void OnMaskClicked()
    {
    }

    public override void OnBackButtonClickForAndroid()
    {
    }
}
