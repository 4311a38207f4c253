/*
 * Shows one reward entry on a battle result screen. InitItem stores the RewardItem, then branches
 * on its category to set the icon atlas and sprite, the frame sprite, sizes, draw depths and the
 * count text, and finally restarts the icon's scale tween. OnClick forwards to OnLongTouch, which
 * uses the stored reward to open an equip, material or character detail dialog. Until InitItem has
 * run, data is null and touches do nothing.
 */
using UnityEngine;

public class BattleResultDropItem : MonoBehaviour
{
    public UISprite frameSprite;
    public UISprite iconSprite;
    public UILabel countLabel;

    public RareGradeObject rareOb;
    public RareGradeObject itemRareOb;

    /// <summary>
    /// Set only by InitItem; OnLongTouch reads its category, item id and inventory id to pick and
    /// fill a dialog.
    /// </summary>
    RewardItem data;

    /// <summary>
    /// Only some branches write countLabel. Equip never does, and Item writes it only for counts
    /// above one, so otherwise the label keeps whatever text it already had.
    /// </summary>
    public void InitItem(RewardItem itemData)
    {
        data = itemData;

        iconSprite.gameObject.SetActive(true);
        Debug.Log("reward category " + itemData.rewardItemCategory);
        Debug.Log("reward itemid " + itemData.rewardItemId);
        // The raw category number is cast to the enum; a value with no matching case skips all
        // sprite setup, but the tween below still plays.
        switch ((ZZGameDefine.ItemCategory)itemData.rewardItemCategory)
        {
            case ZZGameDefine.ItemCategory.Equip:
                iconSprite.atlas = AtlasManagerForNGUI.Instance.GetEquipItemIcon(itemData.rewardItemId.ToString());
                iconSprite.spriteName = itemData.rewardItemId.ToString();
                iconSprite.MakePixelPerfect();
                // MakePixelPerfect first sets native size, then BasedOnWidth lets the height
                // follow the aspect ratio once the width is forced to 56.
                iconSprite.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
                iconSprite.width = 56;

                frameSprite.gameObject.SetActive(true);
                // The frame's rarity is not read from master data here; it comes from the grade
                // that ZZDP_Equip derives from the reward's base and full stats.
                ZZDP_Equip equipData = new ZZDP_Equip(itemData.rewardItemId, itemData.equipAttackBase, itemData.equipHpBase, itemData.equipCrtBase,
                    itemData.equipAttackFull, itemData.equipHpFull, itemData.equipCrtFull, 0);
                frameSprite.spriteName = ProjectCUtil.GetEquipItemFrameNameByRareGrade(equipData.DpEquipGrade);
                frameSprite.MakePixelPerfect();
                frameSprite.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
                frameSprite.width = 90;

                // rareOb is initialised only in this branch.
                rareOb.InitGrade(equipData.DpEquipGrade, false, 1f);

                // The higher depth draws on top, so the icon sits over its frame here, while the
                // Character branch swaps the two.
                iconSprite.depth = 5;
                frameSprite.depth = 4;
                break;
            case ZZGameDefine.ItemCategory.Item:
                iconSprite.atlas = AtlasManagerForNGUI.Instance.GetItemIcon(itemData.rewardItemId.ToString());
                iconSprite.spriteName = itemData.rewardItemId.ToString();
                // For example, a count of 3 gives "x3", and a count of 1 leaves the label
                // unchanged.
                if(itemData.rewardItemNum > 1)
                {
                    countLabel.text = "x" + itemData.rewardItemNum.ToString();
                }
                ProjectCUtil.SetSpriteSizeByMakePixelPerfact(iconSprite, 60);

                frameSprite.gameObject.SetActive(true);
                // The frame colour follows the material's grade from master data; an id with no
                // entry falls back to the grade-1 frame.
                ZZData_Item materialItemData = ZZDataContainer.Instance.itemList.Find(
                    x => x.ItemId == itemData.rewardItemId);
                if (materialItemData != null)
                {
                    frameSprite.spriteName = ProjectCUtil.GetMaterialItemFrameNameByRareGrade(materialItemData.Grade);
                }
                else
                {
                    frameSprite.spriteName = ProjectCUtil.GetMaterialItemFrameNameByRareGrade(1);
                }
                frameSprite.MakePixelPerfect();
                frameSprite.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
                frameSprite.width = 90;

                iconSprite.depth = 5;
                frameSprite.depth = 4;
                break;
            case ZZGameDefine.ItemCategory.Character:
                iconSprite.atlas = AtlasManagerForNGUI.Instance.GetCharacterIcon(itemData.rewardItemId.ToString());
                iconSprite.spriteName = itemData.rewardItemId.ToString();
                frameSprite.gameObject.SetActive(true);
                ZZData_Character cardData = ZZDataContainer.Instance.characterList.Find(
                    x => x.CharacterId == itemData.rewardItemId);
                // The frame comes from the character's element rather than from a rarity grade.
                frameSprite.spriteName = ProjectCUtil.GetCharacterFrameNameByElement(cardData.ElementType);
                frameSprite.MakePixelPerfect();

                // The frame is drawn over the icon for characters.
                iconSprite.depth = 4;
                frameSprite.depth = 5;

                countLabel.text = string.Empty;
                break;
            // Gold and the stone and ticket categories never activate or change frameSprite, and
            // they use fixed sprites from the default atlas.
            case ZZGameDefine.ItemCategory.Gold:
                iconSprite.atlas = AtlasManagerForNGUI.Instance.GetDefaultUIAtlas();
                iconSprite.spriteName = "item_icon_gold";
                ProjectCUtil.SetSpriteSizeByMakePixelPerfact(iconSprite, 56);
                // N0 inserts group separators using the current culture with no decimals, so 12500
                // becomes "12,500" under an English culture.
                countLabel.text = string.Format("{0:N0}", itemData.rewardItemNum);
                break;
            case ZZGameDefine.ItemCategory.SunStone:
                iconSprite.atlas = AtlasManagerForNGUI.Instance.GetDefaultUIAtlas();
                iconSprite.spriteName = "icon_sun";
                ProjectCUtil.SetSpriteSizeByMakePixelPerfact(iconSprite, 56);
                countLabel.text = "x" + itemData.rewardItemNum;
                break;
            case ZZGameDefine.ItemCategory.MoonStone:
                iconSprite.atlas = AtlasManagerForNGUI.Instance.GetDefaultUIAtlas();
                iconSprite.spriteName = "item_icon_moonstone";
                ProjectCUtil.SetSpriteSizeByMakePixelPerfact(iconSprite, 56);
                countLabel.text = "x" + itemData.rewardItemNum;
                break;
            case ZZGameDefine.ItemCategory.GachaTicket:
                iconSprite.atlas = AtlasManagerForNGUI.Instance.GetDefaultUIAtlas();
                iconSprite.spriteName = "item_icon_gacha_ticket";
                ProjectCUtil.SetSpriteSizeByMakePixelPerfact(iconSprite, 56);
                countLabel.text = "x" + itemData.rewardItemNum;
                break;
        }

        // Resetting before Play makes the scale animation start from its first frame each time
        // InitItem runs on this object.
        this.iconSprite.GetComponent<TweenScale>().ResetToBeginning();
        this.iconSprite.GetComponent<TweenScale>().Play();
    }

    void OnClick()
    {
        OnLongTouch();
    }

    void OnLongTouch()
    {
        // Guards against touches that arrive before InitItem has stored a reward.
        if (data == null)
        {
            return;
        }

        switch ((ZZGameDefine.ItemCategory)data.rewardItemCategory)
        {
            case ZZGameDefine.ItemCategory.Equip:
                // The reward is matched against the user's owned equips by its inventory id; when
                // there is no match, no dialog opens.
                ZZDP_UserEquip equipItemData = UserinfoManager.Instance.HasEquips.Find(x => x.UserEquipIndex == data.userInvenUniqueId);
                if (equipItemData == null)
                {
                    return;
                }
                GameObject EquipItemInfoDialogObject = DialogManager.Instance.AddDialog("EquipItemInfoDlgShort", string.Empty, null, Dialog.Option.BLACK_MASK);
                EquipItemInfoDlg EquipItemInfoDialog = EquipItemInfoDialogObject.GetComponent<EquipItemInfoDlg>();
                EquipItemInfoDialog.InitEquipItemInfoDlg(equipItemData, null);
                break;
            case ZZGameDefine.ItemCategory.Item:
                // Materials need only the item id, so no owned-item lookup is done.
                GameObject MaterialItemInfoDialogObject = DialogManager.Instance.AddDialog("MaterialItemInfoDlg", string.Empty, null, Dialog.Option.BLACK_MASK);
                MaterialItemInfoDlg MaterialItemInfoDialog = MaterialItemInfoDialogObject.GetComponent<MaterialItemInfoDlg>();
                MaterialItemInfoDialog.InitMaterialItemInfoDlg(data.rewardItemId);
                break;
            case ZZGameDefine.ItemCategory.Character:
                // The character dialog opens only when an owned card has the same inventory id as
                // the reward.
                ZZDP_UserDeck cardItemData = UserinfoManager.Instance.HasCards.Find(x => x.UserDeckIndex == data.userInvenUniqueId);
                if (cardItemData != null)
                {
                    GameObject cardInfoDialogObject = DialogManager.Instance.AddDialog("CharacterInfoDlg", string.Empty, null, Dialog.Option.BLACK_MASK);
                    CharacterInfoDlg cardInfoDialog = cardInfoDialogObject.GetComponent<CharacterInfoDlg>();
                    cardInfoDialog.InitCharacterInfoDlg(cardItemData, null);
                }
                break;
        }
    }
}
