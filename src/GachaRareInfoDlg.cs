/*
 * Previews a gacha prize: a character built at its maximum level and evolution count, plus one
 * equipment item shown at its full stats. The character comes from a synthetic deck record passed
 * through ZZDP_UserDeck and is kept in the character field. DetailEquiInfo reads that field to
 * open an equipment-detail dialog for one category. Equipment data is looked up by id in the
 * shared equipment list, and an unknown id ends setup early.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GachaRareInfoDlg : DialogBase {
    public SimpleCharacterInfoItem infoItem;
    /// <summary>
    /// Set by InitGachaRareInfoDlg; DetailEquiInfo does nothing while it is null.
    /// </summary>
    ZZDP_Character character;

    public UITweener[] detailTweenSet;

    public UISprite elementSprite;
    public UISprite equipIcon;
    public UISprite equipFrame;
    public RareGradeObject equipGrade;
    public UILabel equipAtkLabel;
    public UILabel equipHpLabel;
    public UILabel equipCrtLabel;
    public UILabel equipNameLabel;
    public UILabel equipLevelLabel;
    public UILabel equipSkillDescLabel;
    public UISprite skillIconNormal;
    public UISprite skillIconActive;
    
    // 初期化
    public void InitGachaRareInfoDlg(int characterid, int equipitemId){
        
        //キャラクター情報
        ZZDP_Character ch = new ZZDP_Character(new List<ZZDP_Equip>(), characterid, 1, 0);
        ZZData_UserDeck ud = new ZZData_UserDeck();
        // Level is the max level plus ten for each max evolution; for MaxLevel 50 and
        // MaxEvolutionCnt 2 this gives 70.
        ud.chaLevel = ch.MaxLevel + ch.MaxEvolutionCnt * 10;
        ud.characterId = characterid;
        ud.evolutionCnt = ch.MaxEvolutionCnt;

        character = new ZZDP_UserDeck(ud).Card;

        infoItem.InitCharacterInfo(character, true);
        
        elementSprite.spriteName = ProjectCUtil.GetElementBigSpriteName(character.Cha_ElementType);
        
        //装備品情報
        ZZData_Equip equip = ZZDataContainer.Instance.equipList.Find(
            delegate(ZZData_Equip x) {
                return x.EquipmentId == equipitemId;
            }
        );

        // An unknown equipment id stops setup here, so the equipment labels, the icon, its frame
        // and grade and both skill icons are left as they are in the prefab.
        if(equip == null){
            Debug.LogError("equip item id is invaid");
            return;
        }
        
        equipAtkLabel.text = String.Format("{0}", equip.FullAttackMax);
        equipHpLabel.text = String.Format("{0}", equip.FullHpMax);
        // N1 gives one decimal place with group separators, so 12.34 shows as "12.3".
        equipCrtLabel.text = String.Format("{0:N1}", equip.FullCriticalMax);
        
        equipNameLabel.text = equip.Name;
        // The level label is always "+10", whatever the equipment record holds.
        equipLevelLabel.text = "+" + 10;

       
        // A SkillId of 0 shows "無し" (none). A nonzero id with no matching skill record leaves the
        // description label unchanged.
        if(equip.SkillId == 0) {
            equipSkillDescLabel.text = "無し";
        } else {
            ZZData_EquipSkill skill = ZZDataContainer.Instance.equipSkillList.Find(
                delegate(ZZData_EquipSkill x) {
                    return x.SkillId == equip.SkillId;
                }
            );
            
            if( skill != null ) {
                ZZDP_EquipSkill skillDp = new ZZDP_EquipSkill(equip.SkillId, 0);
                equipSkillDescLabel.text = skillDp.GetSkillDesc();
            }
        }
        
        equipIcon.atlas = Singleton<AtlasManagerForNGUI>.Instance.GetEquipItemIcon(equipitemId.ToString());
        equipIcon.spriteName = equipitemId.ToString();
        // MakePixelPerfect first sets the sprite's native size; the width-based aspect lock and a
        // width of 128 then rescale it while keeping that ratio.
        equipIcon.MakePixelPerfect();
        equipIcon.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
        equipIcon.width = 128;
        equipFrame.spriteName = ProjectCUtil.GetEquipItemFrameNameByRareGrade(equip.Grade);
        equipGrade.InitGrade(equip.Grade, true, 1f);

        // Both skill icons come from the character built above, not from the equipment.
        skillIconNormal.spriteName = ProjectCUtil.GetSkillTypeIconName(character.NormalSkill.SkillType);
        skillIconActive.spriteName = ProjectCUtil.GetSkillTypeIconName(character.ActiveSkill.SkillType);
    }

    public void OnClickDetailButton() {
        Close(true);
    }
    
    public override void OnMaskClicked() {
    }
    
    /// <summary>
    /// Finds the equipment attached to the preview character whose category matches the argument.
    /// If there is no character or no match, it opens nothing; otherwise it opens the short
    /// equipment-info dialog over a black mask.
    /// </summary>
    void DetailEquiInfo(ZZGameDefine.EquipCategory category) {
        if( character != null ) {
            ZZDP_Equip equip = character.AttachedEquip.Find(
                delegate(ZZDP_Equip x) {
                    return x.DpEquipCategory == (int)category;
                }
            );
            
            if( equip == null ) {
                return;
            }

            
            GameObject dlg = Singleton<DialogManager>.Instance.AddDialog("EquipItemInfoDlgShort", string.Empty, null, Dialog.Option.BLACK_MASK);
            dlg.GetComponent<EquipItemInfoDlg>().InitEquipItemInfoDlg(equip);
        }
    }
}
