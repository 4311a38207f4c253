/*
 * Shows an item icon, an owned count and a description; mask taps and the back key are ignored, so
 * only the dialog's own buttons can close it.
 */
using UnityEngine;

public class CommonUseItemDlg : DialogBase {
    public UISprite useItemIcon;
    public UILabel countLabel;



    public void InitCommonUseItemDlg( int itemid , int myCount , string desc )
    {
        ZZData_Item itemData = ZZDataContainer.Instance.itemList.Find(x => x.ItemId == itemid);

        if (itemData != null)
        {
            // The icon changes only when the id is found in the item master list; the count and
            // description are written either way.
            useItemIcon.atlas = Singleton<AtlasManagerForNGUI>.Instance.GetItemIcon(itemid.ToString());
            useItemIcon.spriteName = itemid.ToString();
            ProjectCUtil.SetSpriteSizeByMakePixelPerfact(useItemIcon, 38);
        }

        countLabel.text = myCount.ToString();
        commentLabel_.text = "[431b00]" + desc;

    }

    public override void OnMaskClicked()
    {
        
    }

    public override void OnBackButtonClickForAndroid()
    {
        
    }
}
