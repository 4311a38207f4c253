/*
 * Describes one equipment item: master data looked up by id, plus attack, HP and critical values
 * blended from a base to a full value by level. The constructor and ChangeLevel share one curve,
 * (level / 10) raised to the row's GrowValue, applied to each full-minus-base gap. The item also
 * maps its grade to a frame image name and reads its skill's name and description from the
 * equipment skill table.
 */
using UnityEngine;

[System.Serializable]
public class ZZDP_Equip
{
    public int baseAp { get; private set; }
    public int baseHp { get; private set; }
    public float baseCrt { get; private set; }
    public int fullAp { get; private set; }
    public int fullHp { get; private set; }
    public float fullCrt { get; private set; }
	/// <summary>
	/// Enhance values hold only the level bonus, which is the part Ap, Hp and Crt add onto the
	/// base.
	/// </summary>
	public int EnhanceAp { get; private set; }
	public int EnhanceHp { get; private set; }
	public float EnhanceCrt { get; private set; }


    ZZData_Equip dataEquip;

    public int DpEquipIndex { get { return dataEquip.EquipmentId; } }
    public int DpEquipCategory { get { return dataEquip.EquipmentType; } }
    public int DpEquipGrade { get { return dataEquip.Grade; } }
    public string DpEquipName { get { return dataEquip.Name; } }
    public bool DpIsMaterial { get { return dataEquip.IsMaterial; } }
    public string DpDesc1 { get { return dataEquip.Description; } }
    public int DpSkillIndex {get { return dataEquip.SkillId; } }
    public int DpBaseExp { get { return dataEquip.BaseExp; } }
    public int DpPrice { get { return dataEquip.Price; } }
    public int DpEquipLevel { get; set; }
    public ZZGameDefine.EquipItemType DpType
    {
        // Materials report Material whatever their category; other items cast the category
        // straight to the item type.
        get { return DpIsMaterial ? ZZGameDefine.EquipItemType.Material : (ZZGameDefine.EquipItemType)DpEquipCategory; }
    }
    public int Ap { get; private set; }
    public int Hp { get; private set; }
    public float Crt { get; private set; }

    public string ImgFrame
    {
        get
        {
            // Grades not listed below fall back to the first bronze frame.
            string ret = "frame_bronze1";
            switch ((ZZGameDefine.EquipGrade)DpEquipGrade)
            {
                case ZZGameDefine.EquipGrade.SS:
                    ret = "frame_gold1";
                    break;
                case ZZGameDefine.EquipGrade.S:
                    ret = "frame_silver2";
                    break;
                case ZZGameDefine.EquipGrade.A:
                    ret = "frame_silver1";
                    break;
                case ZZGameDefine.EquipGrade.B:
                    ret = "frame_bronze2";
                    break;
            }
            return ret;
        }
    }

    /// <summary>
    /// With GrowValue 1, base 100 and full 200, level 5 gives a factor of 0.5, so EnhanceAp is 50
    /// and Ap is 150; level 10 reaches the full value. Integer stats are truncated after scaling.
    /// </summary>
    public ZZDP_Equip(int equipIndex, int _baseAttack, int _baseHp, float _baseCrt, int _fullAttack, int _fullHp, float _fullCrt, int lv = 0)
    {
        baseAp = _baseAttack;
        baseHp = _baseHp;
        baseCrt = _baseCrt;

        fullAp = _fullAttack;
        fullHp = _fullHp;
        fullCrt = _fullCrt;

        dataEquip = ZZDataContainer.Instance.equipList.Find(x => x.EquipmentId == equipIndex);

        // When no row matches, the stats stay at 0 and DpEquipLevel stays at its default of 0.
        if (dataEquip == null)
        {
            Debug.LogError("could not find equip data || index :" + equipIndex);
            return;
        }

        EnhanceAp = (int)(Mathf.Pow(lv / 10f, dataEquip.GrowValue) * (fullAp - baseAp));
        EnhanceHp = (int)(Mathf.Pow(lv / 10f, dataEquip.GrowValue) * (fullHp - baseHp));
        EnhanceCrt = Mathf.Pow(lv / 10f, dataEquip.GrowValue) * (fullCrt - baseCrt);

        Ap = baseAp + (int)(Mathf.Pow(lv / 10f, dataEquip.GrowValue) * (fullAp - baseAp));
        Hp = baseHp + (int)(Mathf.Pow(lv / 10f, dataEquip.GrowValue) * (fullHp - baseHp));
        Crt = baseCrt + (Mathf.Pow(lv / 10f, dataEquip.GrowValue) * (fullCrt - baseCrt));

        DpEquipLevel = lv;
    }

    /// <summary>
    /// Recomputes every level-dependent value with the same formula as the constructor, using the
    /// dataEquip found there.
    /// </summary>
    public void ChangeLevel(int lv)
    {
        EnhanceAp = (int)(Mathf.Pow(lv / 10f, dataEquip.GrowValue) * (fullAp - baseAp));
        EnhanceHp = (int)(Mathf.Pow(lv / 10f, dataEquip.GrowValue) * (fullHp - baseHp));
        EnhanceCrt = Mathf.Pow(lv / 10f, dataEquip.GrowValue) * (fullCrt - baseCrt);

        Ap = baseAp +(int)(Mathf.Pow(lv / 10f, dataEquip.GrowValue) * (fullAp - baseAp));
        Hp = baseHp + (int)(Mathf.Pow(lv / 10f, dataEquip.GrowValue) * (fullHp - baseHp));
        Crt = baseCrt + (Mathf.Pow(lv / 10f, dataEquip.GrowValue) * (fullCrt - baseCrt));

        DpEquipLevel = lv;
    }

    public ZZData_Equip GetData()
    {
        return dataEquip;
    }

    public string GetSkillInfo()
    {
        var skillData = ZZDataContainer.Instance.equipSkillList.Find(x => x.SkillId == DpSkillIndex);

        if (skillData != null)
        {
            // Gives the skill name and description on two lines, or an empty string when no skill
            // row matches.
            return string.Format("{0}", skillData.SkillName) + "\n" + skillData.Description;
        }
        else
        {
            return string.Empty;
        }
    }

    public string GetSkillName()
    {
        var skillData = ZZDataContainer.Instance.equipSkillList.Find(x => x.SkillId == DpSkillIndex);

        if (skillData != null)
        {
            return string.Format("{0}", skillData.SkillName);
        }
        else
        {
            // Fixed placeholder text returned when no skill row matches.
            return "無し";
        }
    }

    public string GetSkillDesc()
    {
        // Skill id 0 is treated as no skill.
        if (DpSkillIndex == 0)
        {
            return string.Empty;
        }

        var skillData = ZZDataContainer.Instance.equipSkillList.Find(x => x.SkillId == DpSkillIndex);

        if (skillData != null)
        {
            // Builds a skill at this item's level so its scaled value can fill the {0} slot in the
            // description.
            ZZDP_EquipSkill resEquipSkill = new ZZDP_EquipSkill(DpSkillIndex, DpEquipLevel);
            return string.Format(skillData.Description, resEquipSkill.SkillValue);
        }
        else
        {
            return string.Empty;
        }
    }
}
