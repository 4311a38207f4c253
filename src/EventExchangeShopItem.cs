/*
 * Shows one row of the event exchange shop. Init stores the parent dialog and the shop entry,
 * fills in price, stock and pay icon, and shows either a character card or a generic item icon.
 * The row keeps its own stock count, which DecreaseRemainStok lowers after each successful
 * exchange. The balance is always read from the parent, and Init and UpdateItem set the exchange
 * button from both values. Tapping exchange builds a confirmation text for the item's category,
 * and a "yes" hands the row back to the parent, which sends the request. A long touch opens a
 * detail dialog for characters, equipment or items.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;

public class EventExchangeShopItem : MonoBehaviour
{
    public UILabel itemNameLabel;
    public UILabel itemCountLabel;
    public UILabel needCountLabel;
    public UILabel salesCountLabel;
    public UISprite itemFrame;
    public UISprite itemIcon;
    public UISprite needMoneyIcon;
    public RareGradeObject rareOb;
    public UIButton exchangeButton;
    public UILabel maxEvolutionTip;
    private EventExchangeShop data;
    /// <summary>
    /// Owning dialog; it supplies the balance and sends the exchange request for this row.
    /// </summary>
    private EventExchangeShopDlg parent;
    /// <summary>
    /// Stock count held locally: it starts from the shop entry and afterwards changes only through
    /// DecreaseRemainStok.
    /// </summary>
    private int remainStock;

    public CardIcon cardIcon;

    public void InitEventExchangeShopItem(EventExchangeShopDlg _parent, EventExchangeShop shop)
    {
        parent = _parent;
        data = shop;
        // With null data only the parent is stored, and the labels and button keep their prefab
        // state.
        if (data == null)
        {
            return;
        }
        needCountLabel.text = shop.price + "個";
        salesCountLabel.text = "在庫 : " + shop.remainStock + "個";
        needMoneyIcon.atlas = Singleton<AtlasManagerForNGUI>.Instance.GetItemIcon(shop.payItemId.ToString());
        needMoneyIcon.spriteName = shop.payItemId.ToString();
        ProjectCUtil.SetSpriteSizeByMakePixelPerfact(needMoneyIcon, 35);
        remainStock = shop.remainStock;
        // The button is enabled only when stock remains and the balance covers the price. Example:
        // stock 3, price 10, balance 8 leaves it disabled.
        if (shop.remainStock <= 0 || _parent.GetMyMoneyCount() < shop.price)
        {
            exchangeButton.isEnabled = false;
        }
        else
        {
            exchangeButton.isEnabled = true;
        }
        if (remainStock <= 0)
        {
            salesCountLabel.color = Color.red;
        }
        // For this category a card is built at level 1. Its evolution count is the character's
        // event base count, or 0 when no event entry exists. The card supplies the row's name, its
        // level label is hidden, and the max-evolution tip shows when current evolution equals the
        // max.
        if (shop.itemCategory == 6)
        {
            int baseEvolutionCount = 0;
            ZZData_CharacterEvent characterEvent = ZZDataContainer.Instance.characterEventList.Find((ZZData_CharacterEvent x) => x.CharacterId == shop.itemId);
            if (characterEvent != null)
            {
                baseEvolutionCount = characterEvent.BaseEvolutionCount;
            }
            cardIcon.gameObject.SetActive(true);
            ZZDP_Character card = new ZZDP_Character(new List<ZZDP_Equip>(), shop.itemId, 1, baseEvolutionCount);
            cardIcon.SetCardIcon(card);
            itemNameLabel.text = card.Cha_Name;
            cardIcon.HideLevelLabel();
            if (card.MaxEvolutionCnt == card.CurrentEvolutionCnt)
            {
                maxEvolutionTip.gameObject.SetActive(true);
            }
        }
        else
        {
            cardIcon.gameObject.SetActive(false);
            ProjectCUtil.SetItemCategoryInfo(shop.itemCategory, shop.itemId, shop.saleNum, itemIcon, itemFrame, itemNameLabel, itemCountLabel, rareOb);
            // Scales the icon so its longer side becomes 72 while keeping aspect ratio. Example: a
            // 100x50 icon is sized by width to 72x36.
            if (itemIcon.width > itemIcon.height)
            {
                itemIcon.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
                itemIcon.width = 72;
            }
            else
            {
                itemIcon.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
                itemIcon.height = 72;
            }
        }
    }

    /// <summary>
    /// Stock is checked first, so an empty row stays disabled and red whatever the balance;
    /// otherwise the button follows balance against price.
    /// </summary>
    public void UpdateItem()
    {
        if (remainStock <= 0)
        {
            salesCountLabel.color = Color.red;
            exchangeButton.isEnabled = false;
        }
        else if (parent.GetMyMoneyCount() < data.price)
        {
            exchangeButton.isEnabled = false;
        }
        else
        {
            exchangeButton.isEnabled = true;
        }
    }

    public EventExchangeShop GetData()
    {
        return data;
    }

    /// <summary>
    /// The parent passes the entry's saleNum as count. Example: stock 2 minus 1 shows 1; at zero or
    /// below the label turns red and the button is disabled.
    /// </summary>
    public void DecreaseRemainStok(int count)
    {
        remainStock -= count;
        salesCountLabel.text = "在庫 : " + remainStock + "個";
        if (remainStock <= 0)
        {
            salesCountLabel.color = Color.red;
            exchangeButton.isEnabled = false;
        }
    }

    /// <summary>
    /// Checks the balance before asking for confirmation; if it is too low, a message is shown and
    /// no request is made.
    /// </summary>
    public void OnClickExchange()
    {
        if (parent.GetMyMoneyCount() >= data.price)
        {
            // The text stays empty for categories not listed, and for items or equipment missing
            // from master data, so the prompt then shows only the question.
            string text = string.Empty;
            switch ((ZZGameDefine.ItemCategory)data.itemCategory)
            {
                case ZZGameDefine.ItemCategory.GachaTicket:
                    {
                        ZZData_Item ticketItem = ZZDataContainer.Instance.itemList.Find((ZZData_Item x) => x.ItemId == data.itemId);
                        // A ticket missing from the item list falls back to a generic ticket name
                        // with the sale count.
                        text = ((ticketItem == null) ? ("ガチャチケット" + data.saleNum + "個") : (ticketItem.Name + data.saleNum + "個"));
                        break;
                    }
                case ZZGameDefine.ItemCategory.Item:
                    {
                        ZZData_Item item = ZZDataContainer.Instance.itemList.Find((ZZData_Item x) => x.ItemId == data.itemId);
                        if (item != null)
                        {
                            text = item.Name + data.saleNum + "個";
                        }
                        break;
                    }
                case ZZGameDefine.ItemCategory.Gold:
                    text = "ゴールド" + data.saleNum + "個";
                    break;
                case ZZGameDefine.ItemCategory.Character:
                    {
                        // The character name here comes from a card built with evolution count 0,
                        // not the event base count used for the row icon.
                        ZZDP_Character card = new ZZDP_Character(new List<ZZDP_Equip>(), data.itemId, 1, 0);
                        text = card.Cha_Name;
                        break;
                    }
                case ZZGameDefine.ItemCategory.Equip:
                    {
                        ZZData_Equip equip = ZZDataContainer.Instance.equipList.Find((ZZData_Equip x) => x.EquipmentId == data.itemId);
                        if (equip != null)
                        {
                            text = equip.Name;
                        }
                        break;
                    }
                case ZZGameDefine.ItemCategory.SunStone:
                    text = "サンストーン" + data.saleNum + "個";
                    break;
                case ZZGameDefine.ItemCategory.MoonStone:
                    text = "ムーンストーン" + data.saleNum + "個";
                    break;
            }
            Singleton<DialogManager>.Instance.AddDialog("DefaultYesNo", $"{text}を交換しますか？", OnConfirm);
        }
        else
        {
            Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "必要なアイテム数が足りません", null);
        }
    }

    /// <summary>
    /// Only the "yes" button name sends the request; any other answer drops it.
    /// </summary>
    private void OnConfirm(string name)
    {
        if (name == "yes")
        {
            parent.OnRequestExchangeItem(this);
        }
    }

    /// <summary>
    /// Characters open the info dialog with the event base evolution count, or 0 when no event
    /// entry exists. Equipment is built from the master record's minimum base and full stats with 0
    /// as the last value. Other categories do nothing.
    /// </summary>
    private void OnLongTouch()
    {
        switch ((ZZGameDefine.ItemCategory)data.itemCategory)
        {
            case ZZGameDefine.ItemCategory.Character:
                {
                    ZZDP_Character card = null;
                    ZZData_CharacterEvent characterEvent = ZZDataContainer.Instance.characterEventList.Find((ZZData_CharacterEvent x) => x.CharacterId == data.itemId);
                    if (characterEvent != null)
                    {
                        int baseEvolutionCount = characterEvent.BaseEvolutionCount;
                        card = new ZZDP_Character(new List<ZZDP_Equip>(), data.itemId, 1, baseEvolutionCount);
                    }
                    else
                    {
                        card = new ZZDP_Character(new List<ZZDP_Equip>(), data.itemId, 1, 0);
                    }
                    GameObject dialogObject = Singleton<DialogManager>.Instance.AddDialog("CharacterInfoDlg", string.Empty, null, Dialog.Option.BLACK_MASK);
                    CharacterInfoDlg characterInfoDlg = dialogObject.GetComponent<CharacterInfoDlg>();
                    characterInfoDlg.InitCharacterInfoDlg(card);
                    break;
                }
            case ZZGameDefine.ItemCategory.Equip:
                {
                    ZZData_Equip equipment = ZZDataContainer.Instance.equipList.Find((ZZData_Equip x) => x.EquipmentId == data.itemId);
                    GameObject dialogObject = Singleton<DialogManager>.Instance.AddDialog("EquipItemInfoDlgShort", string.Empty, null, Dialog.Option.BLACK_MASK);
                    EquipItemInfoDlg equipInfoDlg = dialogObject.GetComponent<EquipItemInfoDlg>();
                    equipInfoDlg.InitEquipItemInfoDlg(new ZZDP_Equip(equipment.EquipmentId, equipment.BaseAttackMin, equipment.BaseHpMin, equipment.BaseCriticalMin, equipment.FullAttackMin, equipment.FullHpMin, equipment.FullCriticalMin, 0));
                    break;
                }
            case ZZGameDefine.ItemCategory.Item:
                {
                    GameObject dialogObject = Singleton<DialogManager>.Instance.AddDialog("MaterialItemInfoDlg", string.Empty, null, Dialog.Option.BLACK_MASK);
                    MaterialItemInfoDlg materialInfoDlg = dialogObject.GetComponent<MaterialItemInfoDlg>();
                    materialInfoDlg.InitMaterialItemInfoDlg(data.itemId);
                    break;
                }
        }
    }
}
