/*
 * Fills one character card's widgets from game data: illustration, icon, frame, element, rarity,
 * stats, equipment slots and skills. Every widget reference is optional and skipped when
 * unassigned, so the same component serves layouts that show only some of these parts. The
 * ZZDP_Character overload does the full fill, and InitSuppoterInfo reuses it for a supporter's
 * card and can recolour the stats. SettingEquipItem draws one equipment slot, either from an
 * equipped item or as an empty placeholder. The index-based overload sets only the icon and frame
 * from the data tables.
 */
using UnityEngine;
using System.Collections.Generic;

public class SimpleCharacterInfoItem : MonoBehaviour
{
    
    public UITexture characterIllustTexture;
    public UITexture characterIllustFrameTexture;
    
    public UISprite characterIcon;
    public UISprite characterFrame;
    public UISprite elementIcon;
    public UISprite normalSkillIcon;
    public UISprite activeSkillIcon;

    public UILabel hpLabel;
    public UILabel attackLabel;
    public UILabel criticalLabel;
    public UILabel characterName;
    public UILabel characterNickName;
    public UILabel characterBalanceTypeLabel;
    public UILabel lvLabel;

    public RareGradeObject rareObject;
    

    public UISprite equipItemHelmetFrame;
    public UISprite equipItemHelmetIcon;
    public UILabel equipItemHelmetLevelLabel;
    public RareGradeObject equipItemHelmetRare;
    

    public UISprite equipItemWeaponFrame;
    public UISprite equipItemWeapontIcon;
    public UILabel equipItemWeaponLevelLabel;
    public RareGradeObject equipItemWeaponRare;


    public UISprite equipItemArmorFrame;
    public UISprite equipItemArmorIcon;
    public UILabel equipItemHArmorLevelLabel;
    public RareGradeObject equipItemArmorRare;

    public UISprite equipItemAccFrame;
    public UISprite equipItemAccIcon;
    public UILabel equipItemAccLevelLabel;
    public RareGradeObject equipItemAccRare;

    
    public UILabel normalSkillNameLabel;
    public UILabel normalSkillDescLabel;

    
    public UILabel activeSkillNameLabel;
    public UILabel activeSkillDescLabel;
    public UILabel activeSkillCooltimeLabel;

    
    /// <summary>
    /// 캐릭터 인덱스를 받아서 해당 캐릭터의 아이콘과 프레임을 설정한다.
    /// </summary>
    public void InitCharacterInfo(int chaIndex, int evoCount, bool bElementIconSmall = true)
    {
        if (characterIcon != null)
        {
            // Skill rows are keyed by character and evolution count together, and the icon name
            // comes from that row's CharacterImg.
            ZZData_CharacterSkill data = ZZDataContainer.Instance.CharacterSkillList.Find(x => x.CharacterId == chaIndex && x.EvolutionCount == evoCount);
            // Returning here also skips the frame below, so a missing skill row leaves both icon
            // and frame unchanged.
            if (data == null)
                return;

            characterIcon.atlas = Singleton<AtlasManagerForNGUI>.Instance.GetCharacterIcon(data.CharacterImg.ToString());
            characterIcon.spriteName = data.CharacterImg.ToString();
            characterIcon.MakePixelPerfect();
        }
        
        if (characterFrame != null)
        {
            // The frame depends only on the character's element, looked up by id without the
            // evolution count.
            ZZData_Character data = ZZDataContainer.Instance.characterList.Find(x => x.CharacterId == chaIndex);
            if (data == null)
                return;

            characterFrame.spriteName = ProjectCUtil.GetCharacterFrameNameByElement(data.ElementType);
            characterFrame.MakePixelPerfect();
        }
    }

    public void InitCharacterInfo(ZZDP_Character character, bool bElementIconSmall = true)
    {
        if (characterIllustTexture != null)
        {
            // The illustration is loaded from an asset bundle whose path is built from Cha_Img,
            // e.g. Cha_Img "abc" loads ".../CharacterImage/abc.png".
            string illustPath = "Assets/ABResource/_Resources/AB/Texture/CharacterImage/" + character.Cha_Img + ".png";
            AssetBundleManager.LoadSingleAssetbundle(illustPath, delegate(Dictionary<string, UnityEngine.Object> dicObj, string error)
            {
                // The result is read under the key Cha_Img; an empty result leaves the texture as
                // it was.
                if (dicObj.Count > 0)
                {
                    characterIllustTexture.mainTexture = dicObj[character.Cha_Img] as Texture;
                }
            });
        }

        if (characterIllustFrameTexture != null)
        {
            // The frame texture name ends in the grade number, e.g. grade 3 loads
            // "character_info_frame3" from Resources.
            Texture illustFrame = Resources.Load("Texture/CharacterInfoFrame/character_info_frame" + character.Cha_Grade) as Texture;
            characterIllustFrameTexture.mainTexture = illustFrame;
            characterIllustFrameTexture.MakePixelPerfect();
        }

        if (characterIcon != null)
        {
            // Unlike the index-based overload, the sprite name here is Cha_Img itself.
            characterIcon.atlas = Singleton<AtlasManagerForNGUI>.Instance.GetCharacterIcon(character.Cha_Img);
            characterIcon.spriteName = character.Cha_Img;
            characterIcon.MakePixelPerfect();
        }
        
        if (characterFrame != null)
        {
            characterFrame.spriteName = ProjectCUtil.GetCharacterFrameNameByElement(character.Cha_ElementType);
            characterFrame.MakePixelPerfect();
        }

        if (elementIcon != null)
        {
            // The small icon uses the character's own type sprite at its current size. The big one
            // takes a name per element and is resized to native pixels.
            if (bElementIconSmall == true)
            {
                elementIcon.spriteName = character.Cha_Type_Img;
            }
            else
            {
                elementIcon.spriteName = ProjectCUtil.GetElementBigSpriteName(character.Cha_ElementType);
                elementIcon.MakePixelPerfect();
            }
        }

        if (rareObject != null)
        {
            rareObject.InitGrade(character.Cha_Grade, true, 1.0f);
        }

        if (characterName != null)
        {
            characterName.text = character.Cha_Name;
        }

        if (characterNickName != null)
        {
            characterNickName.text = character.Cha_NickName;
        }

        if (characterBalanceTypeLabel != null)
        {
            characterBalanceTypeLabel.text = ProjectCUtil.ConvertBalanceTypeToString(character.Cha_BalanceType);
        }

        if (hpLabel != null)
        {
            hpLabel.text = string.Format("{0}", character.Cha_Hp);
        }

        if (attackLabel != null)
        {
            attackLabel.text = string.Format("{0}", character.Cha_Attack);
        }

        if (criticalLabel != null)
        {
            // Shown with one decimal place, e.g. 12.34 becomes "12.3".
            criticalLabel.text = string.Format("{0:N1}", character.Cha_Critical);
        }

        if (lvLabel != null)
        {
            // Shows the current level over MaxLevel, e.g. "15/40".
            lvLabel.text = string.Format("{0}/{1}", character.Cha_Level, character.MaxLevel);
        }

        // Each slot takes the first attached equip of its category code: 1 weapon, 2 hat, 3
        // shield, 4 accessory, matching the enum passed to SettingEquipItem. No match gives null
        // and an empty slot.
        if (equipItemHelmetIcon != null)
        {
            // 장비가 장착되어있는지 확인한다.
            ZZDP_Equip equip = character.AttachedEquip.Find(x => x.DpEquipCategory == 2);
            SettingEquipItem(ZZGameDefine.EquipCategory.Hat, equip, equipItemHelmetIcon, equipItemHelmetFrame, equipItemHelmetLevelLabel, equipItemHelmetRare);
        }

        if (equipItemArmorIcon != null)
        {
            ZZDP_Equip equip = character.AttachedEquip.Find(x => x.DpEquipCategory == 3);
            SettingEquipItem(ZZGameDefine.EquipCategory.Shield, equip, equipItemArmorIcon, equipItemArmorFrame, equipItemHArmorLevelLabel, equipItemArmorRare);
        }

        if (equipItemWeapontIcon != null)
        {
            ZZDP_Equip equip = character.AttachedEquip.Find(x => x.DpEquipCategory == 1);
            SettingEquipItem(ZZGameDefine.EquipCategory.Weapon, equip, equipItemWeapontIcon, equipItemWeaponFrame, equipItemWeaponLevelLabel, equipItemWeaponRare);
        }

        if (equipItemAccIcon != null)
        {
            ZZDP_Equip equip = character.AttachedEquip.Find(x => x.DpEquipCategory == 4);
            SettingEquipItem(ZZGameDefine.EquipCategory.Accessory, equip, equipItemAccIcon, equipItemAccFrame, equipItemAccLevelLabel, equipItemAccRare);
        }

        if (normalSkillNameLabel != null)
        {
            // NormalSkill and ActiveSkill are dereferenced whenever their widgets exist, so they
            // must be set on the character.
            normalSkillNameLabel.text = character.NormalSkill.SkillName;
        }

        if (normalSkillDescLabel != null)
        {
            normalSkillDescLabel.text = character.NormalSkill.SkillDesc;
        }

        if (activeSkillNameLabel != null)
        {
            activeSkillNameLabel.text = character.ActiveSkill.SkillName;
        }

        if (activeSkillDescLabel != null)
        {
            activeSkillDescLabel.text = character.ActiveSkill.SkillDesc;
        }

        if (normalSkillIcon != null)
        {
            normalSkillIcon.spriteName = ProjectCUtil.GetSkillTypeIconName(character.NormalSkill.SkillType);
        }

        if (activeSkillIcon != null)
        {
            activeSkillIcon.spriteName = ProjectCUtil.GetSkillTypeIconName(character.ActiveSkill.SkillType);
        }

        if (activeSkillCooltimeLabel != null)
        {
            // The cooldown label shows the active skill's Condition value as text.
            activeSkillCooltimeLabel.text = character.ActiveSkill.Condition.ToString();
        }
    }

    /// <summary>
    /// Uses the small element icon. When the supporter is not a friend and bColorApply is true, the
    /// HP, attack and critical labels turn red. Colors are only ever set to red here; nothing here
    /// restores another color.
    /// </summary>
    public void InitSuppoterInfo(ZZDP_Supporter supporter, bool bColorApply = true)
    {
        InitCharacterInfo(supporter.Card, true);

        if (supporter.IsFriend == false && bColorApply == true)
        {
            if (hpLabel != null)
            {
                hpLabel.color = Color.red;
            }

            if (attackLabel != null)
            {
                attackLabel.color = Color.red;
            }

            if (criticalLabel != null)
            {
                criticalLabel.color = Color.red;
            }
        }
    }

    /// <summary>
    /// icon and frame must be non-null, while levelLabel and rare are optional.
    /// </summary>
    void SettingEquipItem(ZZGameDefine.EquipCategory category, ZZDP_Equip item, UISprite icon, UISprite frame, UILabel levelLabel, RareGradeObject rare)
    {
        if (item != null)
        {
            // The equip index serves as both the atlas lookup key and the sprite name.
            icon.atlas = Singleton<AtlasManagerForNGUI>.Instance.GetEquipItemIcon(item.DpEquipIndex.ToString());
            icon.spriteName = item.DpEquipIndex.ToString();
            frame.spriteName = ProjectCUtil.GetEquipItemFrameNameByRareGrade(item.DpEquipGrade);

            if (levelLabel != null)
            {
                levelLabel.text = "+" + item.DpEquipLevel;
            }

            // MakePixelPerfect sizes each sprite to its native size, then width-based aspect
            // locking scales the height with the new width. The frame goes to 100 and the icon to
            // 70, e.g. a 120x150 frame becomes 100x125.
            frame.MakePixelPerfect();
            frame.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
            frame.width = 100;

            icon.MakePixelPerfect();
            icon.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
            icon.width = 70;

            if (rare != null)
            {
                rare.InitGrade(item.DpEquipGrade, true, 1.0f);
            }
        }
        else
        {
            // Empty slots use the default UI atlas and a placeholder sprite per category. The
            // rarity object is left untouched, so it keeps whatever grade it showed before.
            icon.atlas = Singleton<AtlasManagerForNGUI>.Instance.GetDefaultUIAtlas();
            icon.spriteName = ProjectCUtil.GetEquipItemEmptySlotName(category);
            icon.MakePixelPerfect();

            frame.spriteName = "ui_item_slot";
            if (levelLabel != null)
            {
                levelLabel.text = string.Empty;
            }
        }
        
    }
}
