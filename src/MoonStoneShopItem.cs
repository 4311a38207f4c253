/*
 * Shows one moon stone pack in the shop: the parent panel calls InitMoonStoneItem to fill the icon
 * and labels. The buy button asks for confirmation, and a yes answer passes the stored data back
 * to the parent panel.
 */
using UnityEngine;

public class MoonStoneShopItem : MonoBehaviour
{
	
	ZZData_ShopMoonStone			data;
	
	public UISprite		moonstoneIcon;
	public UILabel		nameLabel;
	public UILabel		priceLabel;
	
	MoonStoneShopPanel	parentPanel;
	
	public void InitMoonStoneItem(MoonStoneShopPanel parent, ZZData_ShopMoonStone _data)
	{
		parentPanel = parent;
		data = _data;
		
		// Icon tier is chosen by itemCount, checked from the largest threshold down; e.g. 60 fails
		// 100 but meets 50, giving the third icon, and anything under 10 gets the first.
		if(data.itemCount >= 100)
		{
			moonstoneIcon.spriteName = "ui_moonstone_item_4";
		}
        else if (data.itemCount >= 50)
        {
            moonstoneIcon.spriteName = "ui_moonstone_item_3";
        }
		else if(data.itemCount >= 10)
		{
			moonstoneIcon.spriteName = "ui_moonstone_item_2";
		}
		else
		{
			moonstoneIcon.spriteName = "ui_moonstone_item_1";
		}
		
		nameLabel.text = data.name;
		priceLabel.text = string.Format("{0:N0}円", data.itemPrice);
	}
	
	public void OnClickBuy()
	{
        Singleton<SoundManager>.Instance.PlayEffect("UI/btn_click", false, 1.0f);
        Singleton<DialogManager>.Instance.AddDialog("DefaultYesNo", string.Format("{0}を購入しましか？", data.name), OnConfirm, Dialog.Option.BLACK_MASK);
	}

	void OnConfirm(string name)
	{
		if(name == "yes")
		{
			parentPanel.OnBuyItem(data);
		}
	}
}
