/*
 * Shows one equipment result on the gacha result screen. InitGachaResultEquipItem sets the icon
 * atlas and sprite from the equip index, the frame and grade display from the grade, and a level
 * suffix. A click opens an equipment info dialog for the stored item.
 */
using UnityEngine;
using ZZDefinition;

public class GachaResultEquipItem : MonoBehaviour 
{
    public UISprite itemIcon;
    public UISprite itemFrame;
    public UILabel itemLevel;

    private ZZDP_UserEquip equipItem;

    public RareGradeObject rareOb;

    public void InitGachaResultEquipItem(int index, ZZDP_UserEquip item)
    {
        this.equipItem = item;

        itemFrame.gameObject.SetActive(true);

        this.itemIcon.atlas = Singleton<AtlasManagerForNGUI>.Instance.GetEquipItemIcon(this.equipItem.Equip.DpEquipIndex.ToString());

        this.itemIcon.spriteName = this.equipItem.Equip.DpEquipIndex.ToString();

        itemFrame.spriteName = ProjectCUtil.GetEquipItemFrameNameByRareGrade(equipItem.Equip.DpEquipGrade);

        // 장비 아이콘 width 70, 프레임 100으로 설정함.
        itemIcon.MakePixelPerfect();
        itemIcon.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
        itemIcon.width = 70;

        itemFrame.MakePixelPerfect();
        itemFrame.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
        itemFrame.width = 100;
        
        // Shows the level as "+3" only when it is above 0; otherwise the label is empty.
        if (item.Equip.DpEquipLevel > 0)
            itemLevel.text = "+" + item.Equip.DpEquipLevel;
        else
            itemLevel.text = string.Empty;

        rareOb.InitGrade(item.Equip.DpEquipGrade,false);  
    }

    void OnClick()
    {
        Singleton<SoundManager>.Instance.PlayEffect("UI/btn_click", false, 1f);

        // A click before initialisation only plays the sound.
        if (this.equipItem == null)
            return;

        string strDlgPrefabName = "EquipItemInfoDlgShort";
        if (equipItem.Equip.DpIsMaterial == true)
        {
            strDlgPrefabName = "EquipItemInfoDlgShort";
        }

        GameObject go = Singleton<DialogManager>.Instance.AddDialog(strDlgPrefabName, string.Empty, null, Dialog.Option.BLACK_MASK);
        go.GetComponent<EquipItemInfoDlg>().InitEquipItemInfoDlg(this.equipItem);
    }
}
