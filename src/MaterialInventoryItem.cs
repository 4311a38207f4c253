/*
 * Shows one material item's icon, rarity frame and count. A click is reported to its
 * MaterialItemListSelectPanel, which clears earlier selections before this item is selected and
 * its check mark set.
 */
using UnityEngine;

public class MaterialInventoryItem : MonoBehaviour {

    public UILabel countLabel;
    public UISprite itemIcon;
    public UISprite itemFrame;
    public RareGradeObject rareOb;

    private ZZDP_UserItem materialItem;
    private MaterialItemListSelectPanel parentPanel;
    public UIToggle checkMark;

    public void InitMaterialInventoryItem(MaterialItemListSelectPanel panel, ZZDP_UserItem item)
    {
        parentPanel = panel;
        materialItem = item;

        // Both the icon atlas and the sprite name come from the item id string.
        itemIcon.atlas = Singleton<AtlasManagerForNGUI>.Instance.GetItemIcon(item.ItemId.ToString());
        itemIcon.spriteName = materialItem.ItemId.ToString();                


        itemFrame.depth = (int)ProjectDefine.ProjectGlobalDefine.WINDOW_LOCAL_DEPTH.ICON_FRAME;
        itemFrame.spriteName = ProjectCUtil.GetMaterialItemFrameNameByRareGrade(item.Grade);        
        // The icon is sized to 60, and the frame is set to width 100, with its height following
        // its aspect ratio after MakePixelPerfect.
        ProjectCUtil.SetSpriteSizeByMakePixelPerfact(itemIcon, 60);

        itemFrame.MakePixelPerfect();
        itemFrame.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
        itemFrame.width = 100;

        countLabel.text = materialItem.ItemCnt.ToString();
    }

    public ZZDP_UserItem GetData()
    {
        return materialItem;
    }

    public void ClearCheckMark()
    {
        checkMark.value = false;
    }

    void OnClick()
    {
        Singleton<SoundManager>.Instance.PlayEffect("UI/btn_click", false);

        // An item that was never initialised has no panel, so a click only plays the sound.
        if (parentPanel == null)
            return;

        // Clearing first keeps at most one item checked across the panel.
        parentPanel.ClearSelectItem();
        parentPanel.OnSelectItem(materialItem);
        checkMark.value = true;
    }

}
