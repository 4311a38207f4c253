/// <summary>
/// Resolves a character's skill row for an evolution count into normal and active skill ids by
/// mapping each skill type id through the skill type master table. The ids stay 0 when the row or a
/// type is missing.
/// </summary>
public class ZZDP_CharacterSkill
{
    private ZZData_CharacterSkill dataChaSkill;

    private int normalSkillId;
    private int activeSkillId;

    public ZZDP_CharacterSkill(int characterIndex, int evolutionLv)
    {
        dataChaSkill =
            ZZDataContainer.Instance.CharacterSkillList.Find(
                x => x.CharacterId == characterIndex && x.EvolutionCount == evolutionLv);

        // A missing row logs an error and leaves both ids at 0.
        if (dataChaSkill == null)
        {
            UnityEngine.Debug.LogError("could not find character skill data" +
                                       string.Format("//chaindex :{0} || evolutionLv :{1}", characterIndex,
                                                     evolutionLv));
            return;
        }

        var normalSkillType =
            ZZDataContainer.Instance.characterSkillTypeMaster.Find(x => x.SkillTypeId == dataChaSkill.SkillTypeNormalId);

        if (normalSkillType != null)
        {
            normalSkillId = normalSkillType.SkillId;
        }

        var activeSkillType =
            ZZDataContainer.Instance.characterSkillTypeMaster.Find(x => x.SkillTypeId == dataChaSkill.SkillTypeActiveId);

        if (activeSkillType != null)
        {
            activeSkillId = activeSkillType.SkillId;
        }
    }

    /// <summary>
    /// Wraps an existing row without resolving skill types, so both skill indices read 0 here.
    /// </summary>
    public ZZDP_CharacterSkill(ZZData_CharacterSkill chaSkill)
    {
        dataChaSkill = chaSkill;
    }

    public int ChaIndex
    {
        get { return dataChaSkill.CharacterId; }
    }

    public int EvolutionLevel
    {
        get { return dataChaSkill.EvolutionCount; }
    }

    public int NormalSkillIndex
    {
        get { return normalSkillId;}
    }

    public int ActiveSkillIndex
    {
        get { return activeSkillId;}
    }
}
