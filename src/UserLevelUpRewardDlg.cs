/*
 * Shows one reward for a user level-up. It chooses the icon and a display name by the reward's
 * category, sets the count label, and writes a sentence naming the reward into the inherited
 * commentLabel_. Character, equip and item rewards use the reward id both to pick the atlas and as
 * the sprite name, and take the name from the matching master-data entry. Moon stone, sun stone
 * and gold use fixed names and sprites from the default UI atlas. Categories that are not listed
 * keep an empty name and leave the icon as it was.
 */
using UnityEngine;

public class UserLevelUpRewardDlg : DialogBase
{
    public UISprite iconSprite;
    public UILabel countLabel;

    public override void Start()
    {
        base.Start();
    }
    
    public void InitUserLevelUpRewardDlg(RewardItem item)
    {
        // The name stays empty when a lookup finds no entry, so the sentence then has an empty
        // name slot.
        string name = string.Empty;

        //C, E, I, M, S, T, MT, SN, GT, GD 
        switch ((ZZGameDefine.ItemCategory)item.rewardItemCategory)
        {
            case ZZGameDefine.ItemCategory.Character:
                iconSprite.atlas = Singleton<AtlasManagerForNGUI>.Instance.GetCharacterIcon(item.rewardItemId.ToString());
                iconSprite.spriteName = item.rewardItemId.ToString();
                
                ZZData_Character characterData =
                ZZDataContainer.Instance.characterList.Find(x => x.CharacterId == item.rewardItemId);
                if( characterData != null )
                {
                    name = characterData.Name;
                }
                break;
            case ZZGameDefine.ItemCategory.Equip:
                iconSprite.atlas = Singleton<AtlasManagerForNGUI>.Instance.GetEquipItemIcon(item.rewardItemId.ToString());
                iconSprite.spriteName = item.rewardItemId.ToString();

                ZZData_Equip equipData =
                ZZDataContainer.Instance.equipList.Find(x => x.EquipmentId == item.rewardItemId);
                if (equipData != null)
                {
                    name = equipData.Name;
                }
                break;

            case ZZGameDefine.ItemCategory.Item:
                iconSprite.atlas = Singleton<AtlasManagerForNGUI>.Instance.GetItemIcon(item.rewardItemId.ToString());
                iconSprite.spriteName = item.rewardItemId.ToString();

                ZZData_Item itemData =
                ZZDataContainer.Instance.itemList.Find(x => x.ItemId == item.rewardItemId);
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
            // Ticket names are taken from the item table like ordinary items, with a fixed
            // fallback name when no entry matches.
            case ZZGameDefine.ItemCategory.GachaTicket:

                ZZData_Item itemData2 =
                 ZZDataContainer.Instance.itemList.Find(x => x.ItemId == item.rewardItemId);
                if (itemData2 != null)
                {
                    name = itemData2.Name;
                }else
                {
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

        // A count of 1 or less shows no label; for example, 5 shows x5.
        if (item.rewardItemNum > 1)
        {
            countLabel.text = "x" + item.rewardItemNum;
        }else
        {
            countLabel.text = string.Empty;
        }

        // The ratio is set to Free first so MakePixelPerfect applies the native size unchanged. It
        // is then locked to the height, so setting the height to 177 scales the width to keep the
        // native proportions; for example, a 100x50 sprite becomes 354x177.
        iconSprite.keepAspectRatio = UIWidget.AspectRatioSource.Free;
        iconSprite.MakePixelPerfect();
        iconSprite.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
        iconSprite.height = 177;

        // The name is inserted into a fixed sentence, so an empty name still produces the
        // sentence.
        commentLabel_.text = string.Format("報酬で{0}を手に入れました。", name);

        
    }
    
    public override void OnMaskClicked()
    {
    }

    public override void OnBackButtonClickForAndroid()
    {
    }
}
