/*
 * Builds a character skill from its skill-type master row: name, description, category, type and
 * damage rate come from that row, and the category decides what else is loaded. Normal skills get
 * their description filled with a bullet count, and Active_Buff skills get a table of buff
 * parameters from the buff skill list. Bullet parameters are built later: CreateSkill turns bullet
 * rows into one Hashtable each at play time. The two Get methods hand out either the buff table or
 * the bullet list, depending on the category. Condition stays -1 until a buff row or bullet rows
 * supply it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

[Serializable]
public class ZZDP_Skill
{
    private int condition = -1;
    private Hashtable skillParamForBuff = new Hashtable(); //버프스킬용        
    private List<Hashtable> skillsParam = new List<Hashtable>(); //불릿스킬용

    public ZZDP_Skill()
    {

    }

    public ZZDP_Skill(int characterId, int skillTypeId)
    {
        // Set before the lookup, so a skill whose type is not found still has a rate of 1 while
        // every other property keeps its default.
        this.DamageRate = 1.0f;

        ZZData_CharacterSkillType dataSkillType = null;
        dataSkillType = ZZDataContainer.Instance.characterSkillTypeMaster.Find(x => x.SkillTypeId == skillTypeId);
        if (dataSkillType == null)
        {
            Debug.LogError("not found skill display index : " + skillTypeId);
            return;
        }

        if (dataSkillType != null)
        {
            this.SkillIndex = dataSkillType.SkillId;

            this.Category = (ZZGameDefine.SkillCategory)dataSkillType.SkillCategory;
            this.SkillType = (ZZGameDefine.SkillType)dataSkillType.SkillType;
            this.SkillName = dataSkillType.SkillName;
            this.SkillDesc = dataSkillType.Description;
            this.DamageRate = dataSkillType.DamageRate;

            List<ZZData_BulletSkill> dataSkills = null;
            switch (this.Category)
            {
                case ZZGameDefine.SkillCategory.Active:
                case ZZGameDefine.SkillCategory.Active_Buff:
                   
                    break;             

                case ZZGameDefine.SkillCategory.Normal:
                    // Only Normal skills load bullet rows here; the Active categories leave
                    // dataSkills null and keep the description as written.
                    dataSkills = ProjectCUtil.GetSkillDataList(ZZGameDefine.SkillOwner.CHARACTER_NORMAL, this.SkillIndex);
                    break;

            }

            if (dataSkills != null)
            {
                // The count is the sum of BulletPerShot times ShotPerAttack over all rows and is
                // put into the description's {0}: rows of 3×2 and 1×4 give 10.
                int multiple = 0;
                foreach (ZZData_BulletSkill item in dataSkills)
                {
                    multiple += item.BulletPerShot * item.ShotPerAttack;
                }
                this.SkillDesc = string.Format(dataSkillType.Description, multiple);
            }


            if (this.Category == ZZGameDefine.SkillCategory.Active_Buff)
                CreateBuffSkill();
        }
    }

    public int SkillIndex { get; private set; }

    public ZZGameDefine.SkillType SkillType { get; private set; }

    public ZZGameDefine.SkillCategory Category { get; private set; }

    public string SkillName { get; private set; }

    public string SkillDesc { get; private set; }

    public float DamageRate { get; private set; }

    public int Condition
    {
        get { return condition; }
    }

    /// <summary>
    /// Replaces any earlier buff parameters; if no buff row has this skill id, the table stays
    /// empty and Condition keeps its value.
    /// </summary>
    private void CreateBuffSkill()
    {
        this.skillParamForBuff.Clear();

        ZZData_BuffSkill dataSkill = ZZDataContainer.Instance.buffSkillList.Find(x => x.SkillId == this.SkillIndex);
        if (dataSkill != null)
        {
            this.skillParamForBuff.Add("buffType", (ZZGameDefine.ActiveBuffSkillType)dataSkill.BuffType);
            this.skillParamForBuff.Add("rate", dataSkill.SkillRate);
            this.skillParamForBuff.Add("activeTime", dataSkill.ActiveTime);
            this.skillParamForBuff.Add("applyType", dataSkill.ApplyType);
            this.skillParamForBuff.Add("prefab", dataSkill.Prefab);
            this.condition = dataSkill.Condition;
        }
        else
        {
            Debug.LogError("buff skill index is invalid");
        }
    }

    /// <summary>
    /// Returns the internal table itself, or null with an error log for any category other than
    /// Active_Buff.
    /// </summary>
    public Hashtable GetBuffSkillViewParameter()
    {
        if (this.Category != ZZGameDefine.SkillCategory.Active_Buff)
        {
            Debug.LogError("not buffskill");
            return null;
        }

        return skillParamForBuff;
    }

    #region 스킬 플레이시 처리

    /// <summary>
    /// Each call discards the previous bullet parameters and copies elementType into every row's
    /// table; Condition comes from the first row only, and an empty list leaves it unchanged.
    /// </summary>
    public void CreateSkill(int elementType, List<ZZData_BulletSkill> dataSkills)
    {
        this.skillsParam.Clear();

        for (int i = 0; i < dataSkills.Count; i++)
        {
            Hashtable skillParamForBullet = new Hashtable(){
                    {"elementType", elementType},
                    {"bulletType", dataSkills[i].BulletType},
                    {"rate", dataSkills[i].SkillRate},
                    {"velocity", dataSkills[i].Velocity},
                    {"accel", dataSkills[i].Accel},
                    {"limitVel", dataSkills[i].LimitVelocity},
                    {"life", dataSkills[i].Life},
                    {"penetration", dataSkills[i].Penetration},
                    {"penetrationTime", dataSkills[i].PenetrationTime},
                    {"angle", dataSkills[i].Angle},
                    {"perShot", dataSkills[i].BulletPerShot},
                    {"rotationAngle", dataSkills[i].RotationAngle},
                    {"rotationSpeed", dataSkills[i].RotationSpeed},
                    {"perAttack", dataSkills[i].ShotPerAttack},
                    {"delay", dataSkills[i].ShotDelay},
                    {"startDelay", dataSkills[i].StartDelay},
                    {"targetMode", dataSkills[i].TargetMode},
                    {"prefab", dataSkills[i].Prefab},
                    {"prefabScale", dataSkills[i].PrefabScale},
                    {"destroyEffect", dataSkills[i].DestroyEffect},
                    {"createEffect", dataSkills[i].CreateEffect},
                    {"moveSkillIndex", dataSkills[i].MoveSkillId},
                    {"moveSkillRepeatTime", dataSkills[i].MoveSkillRepeatTime},
                    {"destroySkillIndex", dataSkills[i].DestroySkillId},
                    {"posBeginX", dataSkills[i].PosBeginX},
                    {"posBeginY", dataSkills[i].PosBeginY},
                    {"posEndX", dataSkills[i].PosEndX},
                    {"posEndY", dataSkills[i].PosEndY},
                    {"destroyByBullet", dataSkills[i].DestroyByBullet},
                    {"collisionDelay", dataSkills[i].CollisionDelay}
                };

            this.skillsParam.Add(skillParamForBullet);
        }

        if (dataSkills.Count > 0)
        {
            this.condition = dataSkills[0].Condition;
        }
    }

    /// <summary>
    /// Returns null for buff skills; otherwise returns the same list object that CreateSkill fills,
    /// which is empty until that has run.
    /// </summary>
    public List<Hashtable> GetSkillViewParameter()
    {
        if (this.Category == ZZGameDefine.SkillCategory.Active_Buff)
        {
            Debug.LogError("not bullet skill");
            return null;
        }

        return this.skillsParam;
    }

    #endregion
}
