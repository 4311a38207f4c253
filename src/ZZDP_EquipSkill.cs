/*
 * Builds one equipment skill at a level: it reads the skill row, turns its type name into the enum
 * and scales its value linearly between the row's minimum and maximum.
 */
using UnityEngine;

public class ZZDP_EquipSkill
{
    private ZZData_EquipSkill data;

    public int SkillIndex { get; private set; }
    public ZZGameDefine.EquipSkillType skillType { get; private set; }
    public float SkillValue { get; private set; }  // 수치가 대부분 int형이긴한데 float으로 처리한 이유 : 확률 수치가 0.4와 같은 경우가 있기때문

    public ZZDP_EquipSkill(int index, int level)
    {
        data = ZZDataContainer.Instance.equipSkillList.Find(x => x.SkillId == index);

        if (data != null)
        {
            SkillIndex = data.SkillId;
            // Enum.Parse throws if the text names no EquipSkillType member.
            skillType = (ZZGameDefine.EquipSkillType)System.Enum.Parse(typeof(ZZGameDefine.EquipSkillType), data.SkillType);

            float growValue = 1f;

            // Linear over levels 0 to 10: min 10, max 30 at level 5 gives 10 + 0.5 * 20 = 20.
            // Levels above 10 go past the maximum.
            SkillValue = data.SkillValueMin + (Mathf.Pow(level / 10f, growValue) * (data.SkillValueMax - data.SkillValueMin));
        }
        else
        {
            // On a miss SkillIndex stays 0 and the getters below fall back to the placeholder
            // text.
            Debug.LogError("equip skill master is null");
        }
    }

    public string GetSkillName()
    {
        var skillData = ZZDataContainer.Instance.equipSkillList.Find(x => x.SkillId == SkillIndex);

        if (skillData != null)
        {
            return string.Format("{0}", skillData.SkillName);
        }
        else
        {
            return "無し";
        }
    }

    public string GetSkillDesc()
    {
        var skillData = ZZDataContainer.Instance.equipSkillList.Find(x => x.SkillId == SkillIndex);

        if (skillData != null)
        {
            // Literal backslash-n pairs in the stored text become real line breaks before
            // SkillValue fills the {0} slot.
            return string.Format(skillData.Description.Replace("\\n", "\n"), SkillValue);
        }
        else
        {
            return "無し";
        }
    }
}
