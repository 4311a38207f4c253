/*
 * Models one character's combat stats and skill state from the static game tables. RefreshData
 * looks up the character row and its skill row for an evolution count, then computes level-scaled
 * base stats, evolution bonuses and equipment totals. The stat properties combine these with a
 * status penalty, buff rates and equipment-skill values. EquipSkillApply must run after equipment
 * is set for those effects to show, and callers change the buff, penalty and skill-charge counters
 * during play. The experience helpers walk the build-up table to turn gained exp into levels, and
 * the after-evolution helpers preview the next evolution's level cap, skills and image.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

[Serializable]
public class ZZDP_Character
{
    /// <summary>
    /// Stats are held in the anti-cheat library's obscured types, which keep values encoded in
    /// memory and convert implicitly for the arithmetic below; RefreshData fills these three base
    /// stats from the level.
    /// </summary>
    private ObscuredInt currentLvAttack = 0;
    private ObscuredInt currentLvHp = 0;
    private ObscuredFloat currentLvCritical = 0;

    private ObscuredInt equipAtk = 0;
    private ObscuredInt equipHp = 0;
    private ObscuredFloat equipCritical = 0;

    /// <summary>
    /// This is a fraction, not a percent: 0.2 cuts base hp, attack and critical by 20% in the stat
    /// getters.
    /// </summary>
    private ObscuredFloat penaltyStatusRate = 0;
    /// <summary>
    /// Buff rates are running sums of AddBuff amounts; the attack buff is used as a percent, while
    /// the critical buff is added flat to the final critical value.
    /// </summary>
    private ObscuredFloat buffAttackRate = 0;
    private ObscuredFloat buffCriticalRate = 0;

    private ObscuredInt evolutionBonusAtk = 0;
    private ObscuredInt evolutionBonusHp = 0;
    private ObscuredFloat evolutionBonusCritical = 0;
    /// <summary>
    /// A plain int, unlike the stats; it drives Cha_Grade, MaxLevel and the image lookup.
    /// </summary>
    private int currentEvolutionCnt = 0;

    /// <summary>
    /// GetChaImg fills this cache lazily; null means it has not been looked up yet.
    /// </summary>
    private string _cha_img;
    private ObscuredInt cha_CurrentNorSkillReq = 0;
    private ObscuredInt cha_CurrentActSkillReq = 0;

    private int cha_CurrentComboForComboCoolReduceSkill;

    /// <summary>
    /// RefreshData finds this row in characterList; most getters read it directly, so they rely on
    /// that lookup having succeeded.
    /// </summary>
    private ZZData_Character dataCharacter;

    private ObscuredInt cha_Level = 1;

    private ZZDP_Skill normalSkill;
    private ZZDP_Skill activeSkill;
    private ZZDP_Skill secondSkill;

    private List<ZZDP_Equip> attachedEquip = new List<ZZDP_Equip>();

    /// <summary>
    /// These equipment-skill effects stay zero until EquipSkillApply computes them from the
    /// attached equipment.
    /// </summary>
    private int activeSkillCoolReduceByEquipSkill;
    private float bossMonsterDamageUpRateByEquipSkill;
    private float normalMonsterDamageUpRateByEquipSkill;
    private float normalSkillAttackPowerUpRateByEquipSkill;
    private float activeSkillAttackPowerUpRateByEquipSkill;
    private float elementAttackPowerUpRateByEquipSkill;
    private float criticalRateUpByEquipSkill;
    private float criticalDamageUpByEquipSkill;

    private int? chaAp;
    private int? chaHp;
    private float? chaCrt;

    public ZZDP_Character(List<ZZDP_Equip> equipitem, int chrIndex, int chaLv = 1, int evlCnt = 0)
    {
        // Level and evolution count are stored here because RefreshData only uses its arguments
        // and never sets these properties.
        Cha_Level = chaLv;
        CurrentEvolutionCnt = evlCnt;
        RefreshData(equipitem, chrIndex, chaLv, evlCnt);
    }

    public int Cha_Index
    {
        get { return dataCharacter.CharacterId; }
    }

    public string Cha_Name
    {
        get { return dataCharacter.Name; }
    }

    public string Cha_NickName
    {
        get { return dataCharacter.Description2; }
    }

    public int Cha_Grade
    {
        get { return dataCharacter.Grade + CurrentEvolutionCnt; }
    }

    public ZZGameDefine.CharacterBalanceType Cha_BalanceType
    {
        get { return (ZZGameDefine.CharacterBalanceType) dataCharacter.BalanceType; }
    }

    public int Cha_Base_Grade
    {
        get { return dataCharacter.Grade; }
    }

    public int Cha_Hp
    {
        // Example: equipment 300, level 500 and evolution 200 with penalty 0.1 give 1000 * 0.9 =
        // 900; the cast truncates toward zero.
        get { return (int) ((equipHp + currentLvHp + evolutionBonusHp) * (1 - penaltyStatusRate)); }
    }

    public int Cha_Attack
    {
        get
        {
            // Penalty and buff multiply: base 200 with penalty 0.1 and buff 20 gives 200 * 0.9 *
            // 1.2 = 216.
            return (int) ((currentLvAttack + equipAtk + evolutionBonusAtk) * (1 - penaltyStatusRate) *
                (1 + buffAttackRate * 0.01f));
        }
    }

    public float Cha_Critical
    {
        // The equipment-skill critical bonus is scaled by the penalty, while the critical buff is
        // added afterwards without scaling.
        get { return ((currentLvCritical + equipCritical + evolutionBonusCritical + criticalRateUpByEquipSkill) * (1 - penaltyStatusRate) + buffCriticalRate); }
    }

    public int Cha_EquipHp
    {
        get { return (int) equipHp; }
    }

    public int Cha_EquipAttack
    {
        get { return (int) equipAtk; }
    }

    public float Cha_EquipCritical
    {
        get { return (float) equipCritical; }
    }

    public int Cha_EvolutionBonusHp
    {
        get { return (int) evolutionBonusHp; }
    }

    public int Cha_EvolutionBonusAttack
    {
        get { return (int) evolutionBonusAtk; }
    }

    public float Cha_EvolutionBonusCritical
    {
        get { return (float) evolutionBonusCritical; }
    }

    public int CurrentEvolutionCnt
    {
        get { return currentEvolutionCnt; }
        set { currentEvolutionCnt = value; }
    }

    public int MaxEvolutionCnt
    {
        get { return dataCharacter.MaxEvolutionCount; }
    }

    public int MaxLevel
    {
        // Each evolution raises the cap by 10: a table max level of 50 with two evolutions gives
        // 70.
        get { return dataCharacter.MaxLevel + (currentEvolutionCnt*10); }
    }


    public string Cha_Img
    {
        // Once cached, the value stays tied to the evolution count at the first read;
        // ClearChaImgCache forces a fresh lookup after that count changes.
        get { return _cha_img ?? GetChaImg(); }
    }

    private string GetChaImg()
    {
        var chaSkill =
            ZZDataContainer.Instance.CharacterSkillList.Find(
                x => x.CharacterId == Cha_Index && x.EvolutionCount == CurrentEvolutionCnt);
        // A missing row returns empty without caching, so the lookup runs again on every read.
        if (chaSkill == null)
        {
            return string.Empty;
        }
        _cha_img = chaSkill.CharacterImg.ToString();
        return _cha_img;
    }

    public void ClearChaImgCache()
    {
        _cha_img = null;
    }

    public int Cha_ElementType
    {
        get { return dataCharacter.ElementType; }
    }

    public void SetStatusPenalty(float penaltyRate)
    {
        penaltyStatusRate = penaltyRate;
    }

    public void AddBuff(ZZGameDefine.ActiveBuffSkillType type, float buffRate)
    {
        // Buffs stack additively and types other than these two are ignored; RestoreBuff must be
        // passed the same rate to undo one.
        switch (type)
        {
            case ZZGameDefine.ActiveBuffSkillType.ATTACK_UP:
                buffAttackRate += buffRate;
                break;
            case ZZGameDefine.ActiveBuffSkillType.CRITICAL_UP:
                buffCriticalRate += buffRate;
                break;
        }
    }

    public void RestoreBuff(ZZGameDefine.ActiveBuffSkillType type, float buffRate)
    {
        switch (type)
        {
            case ZZGameDefine.ActiveBuffSkillType.ATTACK_UP:
                buffAttackRate -= buffRate;
                break;
            case ZZGameDefine.ActiveBuffSkillType.CRITICAL_UP:
                buffCriticalRate -= buffRate;
                break;
        }
    }

    public float GetBuffAttackRate()
    {
        return buffAttackRate;
    }

    public float GetBuffCriticalRate()
    {
        return buffCriticalRate;
    }

    public string Cha_Type_Img
    {
        get
        {
            var typeImgStr = ProjectCUtil.GetElementSpriteName(this.Cha_ElementType);
            return typeImgStr;
        }
    }

    public int Cha_NorSkillReq
    {
        // -1 means the character has no normal skill.
        get { return normalSkill == null ? -1 : normalSkill.Condition; }
    }

    public int Cha_ActSkillReq
    {
        // Equipment-skill cooldown reduction cannot push the requirement below 2: condition 5 with
        // reduction 4 gives 2, not 1. -1 means there is no active skill.
        get { return activeSkill == null ? -1 : Mathf.Max(2 , activeSkill.Condition - activeSkillCoolReduceByEquipSkill); }
    }

    public int Cha_CurrentNorSkillReq
    {
        get { return cha_CurrentNorSkillReq; }
        set { cha_CurrentNorSkillReq = value; }
    }

    public int Cha_CurrentActSkillReq
    {
        get { return cha_CurrentActSkillReq; }
        set
        {
            cha_CurrentActSkillReq = value;
            // The clamp overwrites the line above and keeps the counter between 0 and the current
            // requirement, so any charge beyond the requirement is dropped.
            cha_CurrentActSkillReq = Mathf.Clamp(value, 0, Cha_ActSkillReq);
        }
    }

    public int Cha_CurrentComboForEquipSkill
    {
        get { return cha_CurrentComboForComboCoolReduceSkill; }
        set { cha_CurrentComboForComboCoolReduceSkill = value; }
    }

    public int Cha_Level
    {
        get { return cha_Level; }
        set { cha_Level = value; }
    }

    public string Cha_LevelView
    {
        get { return string.Format("Lv.{0}", Cha_Level); }
    }

    public ZZDP_Skill NormalSkill
    {
        get { return normalSkill; }
    }

    public ZZDP_Skill ActiveSkill
    {
        get { return activeSkill; }
    }

    public List<ZZDP_Equip> AttachedEquip
    {
        get { return attachedEquip; }
    }

    /// <summary>
    /// Recomputes only the equipment totals, using the same sums as the end of RefreshData. The
    /// list is kept by reference, so later edits to it need another call, and equipment-skill
    /// values need EquipSkillApply again.
    /// </summary>
    public void UpdateEquipItem(List<ZZDP_Equip> items)
    {
        attachedEquip = items;
        equipAtk = 0;
        equipHp = 0;
        equipCritical = 0;

        foreach (var item in attachedEquip)
        {
            equipAtk += item.Ap;
            equipHp += item.Hp;
            equipCritical += item.Crt;
        }
    }

    /// <summary>
    /// Rebuilds the skills and every stat part from the tables for the given level and evolution
    /// count. It does not update Cha_Level or CurrentEvolutionCnt, so callers changing either must
    /// also set the property.
    /// </summary>
    public void RefreshData(List<ZZDP_Equip> equipItems, int _chrIndex, int lv, int evlCnt)
    {
        attachedEquip = equipItems;

        dataCharacter =
            ZZDataContainer.Instance.characterList.Find(
                item => item.CharacterId == _chrIndex);

        // When the character row is missing, the method stops after storing the list and leaves
        // stats and skills as they were.
        if (dataCharacter == null)
        {
            Debug.LogError("check character index : "+_chrIndex);
            return;
        }

		var chaSkill =
            ZZDataContainer.Instance.CharacterSkillList.Find(
                item => item.CharacterId == Cha_Index && item.EvolutionCount == evlCnt);

		// Without a skill row for this evolution count, the method returns here, before the level,
		// evolution and equipment stats are computed.
		if(chaSkill == null)
		{
			return;
		}

        if(chaSkill.SkillTypeActiveId != -1)
        {
            activeSkill = new ZZDP_Skill(Cha_Index,chaSkill.SkillTypeActiveId);

            // Active buff skills are constructed, but CreateSkill is not called for them.
            if(activeSkill.Category != ZZGameDefine.SkillCategory.Active_Buff)
            {
                activeSkill.CreateSkill(Cha_ElementType,ProjectCUtil.GetSkillDataList(ZZGameDefine.SkillOwner.CHARACTER_ACTIVE , activeSkill.SkillIndex) );
            }
        }

		if( chaSkill.SkillTypeNormalId != -1 )
		{
			normalSkill = new ZZDP_Skill(Cha_Index,chaSkill.SkillTypeNormalId);
			normalSkill.CreateSkill(Cha_ElementType, ProjectCUtil.GetSkillDataList(ZZGameDefine.SkillOwner.CHARACTER_NORMAL, normalSkill.SkillIndex) );
		}

        // The level curve is min + (lv/100)^GrowValue * (max - min). With min 100, max 500,
        // GrowValue 2 and level 50: 0.25 * 400 = 100, so attack is 200; level 100 reaches the max.
        currentLvAttack =
            dataCharacter.AttackMin +
                   (int) (Mathf.Pow(lv / 100f, dataCharacter.GrowValue) * (dataCharacter.AttackMax - dataCharacter.AttackMin));

        currentLvHp = dataCharacter.HpMin +
               (int) (Mathf.Pow(lv / 100f, dataCharacter.GrowValue) * (dataCharacter.HpMax - dataCharacter.HpMin));

        currentLvCritical = dataCharacter.CriticalMin +
                            (Mathf.Pow(lv / 100f, dataCharacter.GrowValue) *
                             (dataCharacter.CriticalMax - dataCharacter.CriticalMin));

        //여기는 진화했을때 기본 공격력에서 % 추가되는 부분
        
        evolutionBonusAtk = 0;
        evolutionBonusHp = 0;
        evolutionBonusCritical = 0;

        // The common value holds per-evolution percentages separated by '/'; each completed
        // evolution adds that percent of the stat maxima.
        if (evlCnt > 0 && !string.IsNullOrEmpty(ZZDataContainer.Instance.GetCommonValueString(ZZGameDefine.ZZDATA_COMMON_VALUE_KEY.CARD_EVOLUTION_BONUS)))
        {
			var evolutionBonus = ZZDataContainer.Instance.GetCommonValueString(ZZGameDefine.ZZDATA_COMMON_VALUE_KEY.CARD_EVOLUTION_BONUS).Split('/');

            for (int i = 0; i < evlCnt; i++)
            {
                // Bonuses apply only when the list has at least evlCnt entries, and unparsable
                // entries add nothing. Example: "10/20" with evlCnt 2 and AttackMax 500 gives 50 +
                // 100 = 150 attack.
                if (evolutionBonus != null && evolutionBonus.Length >= evlCnt)
                {
                    float value = 0f;
                    if (float.TryParse(evolutionBonus[i], out value))
                    {
                        evolutionBonusHp += Mathf.RoundToInt((dataCharacter.HpMax * value * 0.01f));
                        evolutionBonusAtk += Mathf.RoundToInt((dataCharacter.AttackMax * value * 0.01f));
                        evolutionBonusCritical += (dataCharacter.CriticalMax * value * 0.01f);
                    }
                }
            }
        }
        

        // The totals restart from zero so that repeated refreshes do not double-count equipment.
        equipAtk = 0;
        equipHp = 0;
        equipCritical = 0;

        foreach (var item in attachedEquip)
        {
            equipAtk += item.Ap;
            equipHp += item.Hp;
            equipCritical += item.Crt;
        }
    }

    public void EquipSkillApply()
    {
        // The cooldown reduction is stored before the game-start reduction is added, so the clamp
        // in Cha_CurrentActSkillReq uses the reduced requirement. Each call adds the game-start
        // reduction to the counter again.
        activeSkillCoolReduceByEquipSkill = EquipSkillHelper.GetReduceActiveSkillCooltime(this);
        bossMonsterDamageUpRateByEquipSkill = EquipSkillHelper.GetBossEnemyDamageUpRate(this);
        normalMonsterDamageUpRateByEquipSkill = EquipSkillHelper.GetNormalEnemyDamageUpRate(this);
        normalSkillAttackPowerUpRateByEquipSkill = EquipSkillHelper.GetNormalSkillAttackPowerUpRate(this);
        activeSkillAttackPowerUpRateByEquipSkill = EquipSkillHelper.GetActiveSkillPowerUpRate(this);
        elementAttackPowerUpRateByEquipSkill = EquipSkillHelper.GetMatchElementAttackPowerUp(this);
		Cha_CurrentActSkillReq += EquipSkillHelper.GetGameStartCoolTimeReduce(this);
        criticalRateUpByEquipSkill = EquipSkillHelper.GetCriticalRateUp(this);
        criticalDamageUpByEquipSkill = EquipSkillHelper.GetCriticalDamageUp(this);
    }

    public float GetNormalSkillAttackPowerUpByEquipSkill()
    {
        return normalSkillAttackPowerUpRateByEquipSkill;
    }

    public float GetActiveSkillPowerUpByEquipSkill()
    {
        return activeSkillAttackPowerUpRateByEquipSkill;
    }

    public float GetElementAttackDamageUpByEquipSkill()
    {
        return elementAttackPowerUpRateByEquipSkill;
    }

    public float GetBossDamageUpByEquipSkill()
    {
        return bossMonsterDamageUpRateByEquipSkill;
    }

    public float GetNormalMonsterDamageUpByEquipSkill()
    {
        return normalMonsterDamageUpRateByEquipSkill;
    }

    public float GetCriticalDamageUp()
    {
        return criticalDamageUpByEquipSkill;
    }

    public void ClearBuff()
    {
        buffAttackRate = 0;
        buffCriticalRate = 0;
    }

    public bool IsUseActiveSkill()
    {
        if (activeSkill == null)
        {
            return false;
        }
        // The setter caps the counter at the requirement, so this becomes true exactly when the
        // counter reaches it.
        return Cha_CurrentActSkillReq >= Cha_ActSkillReq;
    }

    public List<Hashtable> GetNormalSkillHashTable()
    {
		// Fetching the normal skill resets its charge counter to zero.
		this.Cha_CurrentNorSkillReq = 0;

        var skillPara = normalSkill.GetSkillViewParameter();
		skillPara.ForEach( (item) =>
			{
			// Entries keep any existing isPlayerBullet value, while skillType is always
			// overwritten with this skill's type.
			if( item.ContainsKey("isPlayerBullet") == false )
				item.Add("isPlayerBullet" , true);
			item["skillType"] = (int)normalSkill.SkillType;
			});
        return skillPara;
    }

    public List<Hashtable> GetActiveSkillHashTable()
    {
        // Returns null when there is no active skill. Unlike the normal version, this method
        // leaves the charge counter alone; ResetActiveSkillCoolTime clears it.
        if (activeSkill == null)
        {
            return null;
        }
        var skillPara = activeSkill.GetSkillViewParameter();
		skillPara.ForEach( (item) =>
			{
				if( item.ContainsKey("isPlayerBullet") == false )
					item.Add("isPlayerBullet" , true);
				item["skillType"] = (int)activeSkill.SkillType;
			});
        return skillPara;
    }

    public void ResetActiveSkillCoolTime()
    {
        Cha_CurrentActSkillReq = 0;
    }

    /// <summary>
    /// Sums the NeedExp of every build-up row at or below the level, or returns 0 when there are
    /// none: rows Lv2 100 and Lv3 150 give 250 at level 3.
    /// </summary>
    public int GetTotalExpByLv(int currentLevel)
    {
        var totalExp = 0;

        var dataList =
            ZZDataContainer.Instance.CharacterBuildUpList.Where(x => x.Level <= currentLevel).ToList();

        if (dataList.Any())
        {
            dataList.ForEach(x => { totalExp += x.NeedExp; });
        }
        return totalExp;
    }

    /// <summary>
    /// Adds getExp to the total exp for the current level and steps up while the next level's total
    /// is reached; currentExp is the leftover above the reached level. Example: totals 100 at Lv2,
    /// 250 at Lv3, at Lv2 gaining 200 gives 300, so Lv3 with 50 left. The loop stops at the last
    /// level in the build-up table.
    /// </summary>
    public int GetNextLvByBuildup(int getExp, out int currentExp)
    {
        var needTotalExp = GetTotalExpByLv(Cha_Level) + getExp;
        var tempLv = (int) Cha_Level;
        var tempTotalExp = 0;

        while (true)
        {
            // At the table's top level the loop stops, and all exp beyond that level's total stays
            // in currentExp.
            if (!ZZDataContainer.Instance.CharacterBuildUpList.Any(x => x.Level > tempLv))
            {
                break;
            }
            tempTotalExp = GetTotalExpByLv(tempLv + 1);

            if (needTotalExp < tempTotalExp)
            {
                break;
            }
            tempLv += 1;
        }
        currentExp = needTotalExp - GetTotalExpByLv(tempLv);
        return tempLv;
    }

    /// <summary>
    /// Returns the NeedExp of the row for the next level, or -1 when no such row exists.
    /// </summary>
    public int GetNeedExpToNextLv()
    {
        var needExp = -1;

        var dataBuildupLv =
            ZZDataContainer.Instance.CharacterBuildUpList.FirstOrDefault(x => x.Level == (int) Cha_Level + 1);

        if (dataBuildupLv != null)
        {
            needExp = dataBuildupLv.NeedExp;
        }

        return needExp;
    }

    /// <summary>
    /// Sets the three nullable stat fields back to null; the stat properties compute their values
    /// directly from the component fields.
    /// </summary>
    public void RefreshCharacterStats()
    {
        chaAp = null;
        chaHp = null;
        chaCrt = null;
    }

    /// <summary>
    /// Previews the cap after one more evolution, matching the 10 per evolution used in MaxLevel.
    /// </summary>
    public int GetMaxLevelAfterEvolution()
    {
        // 한번당 10씩 올라가게
        return MaxLevel + 10;
    }

    public void GetChaSkillAfterEvolution(out ZZDP_Skill normal, out ZZDP_Skill active)
    {
        // Looks up the next evolution's skill row; the indices resolve to skill ids, or stay 0 if
        // the row or skill type is missing.
        var chaSkillAfterEvolution = new ZZDP_CharacterSkill(Cha_Index, (CurrentEvolutionCnt+1));

        normal = new ZZDP_Skill(Cha_Index, chaSkillAfterEvolution.NormalSkillIndex);
        active = new ZZDP_Skill(Cha_Index, chaSkillAfterEvolution.ActiveSkillIndex);
    }

    public string GetChaImgAfterEvolution()
    {
        // Joins the index and the next evolution count as text: index 1001 at evolution 0 gives
        // "10011".
        return string.Format("{0}{1}", Cha_Index, ((CurrentEvolutionCnt+1)));
    }
}
