/*
 * Wraps one monster's master-data row as a battle enemy whose attack and HP scale linearly with
 * level and whose damage rises with a rage rate. RefreshData loads the row and resets the level
 * stats, current HP, rage and skills, and it parses the summon lists. The two UseActiveSkill
 * methods then return their skill's view parameters, tagged as enemy bullets. Level and stat
 * fields use ObscuredInt and are cast to int for arithmetic.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ZZDP_Enemy
{
    private ZZData_Monster dataMonster;
    /// <summary>
    /// Remaining HP during battle, set to the full level HP by RefreshData.
    /// </summary>
    private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt currentMonHp = 0;
    private int mon_CurrentSummonTurnReq;
    private int mon_CurrentSkillReq;
    private ZZDP_Skill activeSkill;
    private ZZDP_Skill penaltySkill;

    private List<ZZDP_Enemy> summonedEnemies = new List<ZZDP_Enemy>();

    // 레벨 값에 따른 값 리스트
    private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt currentLevel = 0;
    private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt currentLvAtk = 0;
    private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt currentLvHp = 0;
    private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt currentRageRate = 0;



    public ZZDP_Enemy()
    {

    }

    public ZZDP_Enemy(int _monIndex, int _level)
    {
        RefreshData(_monIndex, _level);
    }

    public int Index { get { return dataMonster.MonsterId; } }
    public string Name { get { return dataMonster.Name; } }
    public string Mon_Type { get { return "Crash"; ; } }
    public ZZGameDefine.ElementType ElementType { get { return (ZZGameDefine.ElementType)dataMonster.ElementType; } }
    /// <summary>
    /// Crash damage is four times the level attack plus one extra attack per rage point; with
    /// attack 200 and rage 2 this is 800 + 400 = 1200.
    /// </summary>
    public int Mon_DmgCrash { get { return (int)currentLvAtk * 4 + (int)currentLvAtk * (int)currentRageRate; } }
    /// <summary>
    /// Normal attack gains one level attack per rage point, so attack 200 at rage 2 gives 200 + 400
    /// = 600.
    /// </summary>
    public int Mon_Attack { get { return (int)currentLvAtk + (int)currentLvAtk * (int)currentRageRate; } }
    public int Mon_Hp { get { return (int)currentLvHp; } }
    public string DestroyEffect { get { return dataMonster.DestroyEffect; } }
    public float Mon_AttackDalay { get { return dataMonster.SkillAttackDelay; } }
    public int Mon_CurrentSummonTurnReq { get { return mon_CurrentSummonTurnReq; } set { mon_CurrentSummonTurnReq = value; } }
    public int Mon_CurrentSkillReq { get { return mon_CurrentSkillReq; } set { mon_CurrentSkillReq = value; } }
    public int Barrier { get { return dataMonster.Barrier; } }
    public int Mon_SkillReq { get { return dataMonster.SkillReq1; } }
    public int Mon_SkillReq2 { get { return dataMonster.SkillReq2; } }
    public ZZGameDefine.ENEMY_LEAVE_TYPE LeaveType { get { return (ZZGameDefine.ENEMY_LEAVE_TYPE)dataMonster.LeaveType; } }

    public int CurrentMonHp { get { return currentMonHp; } set { currentMonHp = value; } }

    // for summon type enemy
    public List<ZZDP_Enemy> SummonedEnemies { get { return summonedEnemies; } set { summonedEnemies = value; } }
    public List<int> summonSkillList { get; private set; }
    public List<float> summonSkillDelayList { get; private set; }


    public ZZGameDefine.EnemyArmorType ArmorType { get; private set; }


    // for cheat rage + 1
    public void AddRageByCheat()
    {
        // Rage goes up by one per call and is clamped so it never exceeds 8.
        currentRageRate = (int)currentRageRate + 1;
        if ((int)currentRageRate > 8)
        {
            currentRageRate = 8;
        }
    }

    /// <summary>
    /// Reloads everything for a monster and level; calling it again on a live enemy also restores
    /// full HP and clears rage.
    /// </summary>
    public void RefreshData(int _monIndex, int _level)
    {
        currentLevel = _level;
        // If the index is absent, dataMonster keeps whatever it held before; only when it is still
        // null does the method log and stop.
        if (ZZDataContainer.Instance.dicMonsterList.ContainsKey(_monIndex))
        {
            dataMonster = ZZDataContainer.Instance.dicMonsterList[_monIndex];
        }

        if (dataMonster == null)
        {
            Debug.LogError("check monster index");
            return;
        }

        // An exponent of 1 makes the level curve linear.
        float growValue = 1f;

        // Level 0 gives AttackMin and level 100 gives AttackMax; for example min 100, max 300 at
        // level 50 gives 100 + (int)(0.5 * 200) = 200. HP on the next line follows the same rule.
        currentLvAtk = (int)(dataMonster.AttackMin +  (int)(Mathf.Pow((int)currentLevel / 100f, growValue) * (dataMonster.AttackMax - dataMonster.AttackMin)));
        currentLvHp = (int)(dataMonster.HpMin + (int)(Mathf.Pow((int)currentLevel / 100f, growValue) * (dataMonster.HpMax - dataMonster.HpMin)));

        currentMonHp = currentLvHp;
        currentRageRate = 0;
        // A skill index of 0 means no skill, so that field is left empty.
        activeSkill = null;
        penaltySkill = null;
        if (dataMonster.SkillIndex1 != 0)
        {
            activeSkill = new ZZDP_Skill();
            activeSkill.CreateSkill((int)ElementType, ProjectCUtil.GetSkillDataList(ZZGameDefine.SkillOwner.MONSTER, dataMonster.SkillIndex1));
        }

        if (dataMonster.SkillIndex2 != 0)
        {
            penaltySkill = new ZZDP_Skill();
            penaltySkill.CreateSkill((int)ElementType, ProjectCUtil.GetSkillDataList(ZZGameDefine.SkillOwner.MONSTER, dataMonster.SkillIndex2));
        }
        ArmorType = (ZZGameDefine.EnemyArmorType)dataMonster.ArmorType;

        //summon enemy index and delay
        summonSkillList = new List<int>();
        // Both lists are rebuilt here, so a monster without summons ends with two empty lists.
        summonSkillDelayList = new List<float>();

        // The summon field holds '/'-separated monster indices and the delay field holds matching
        // delays, such as "12/15" becoming [12, 15].
        var _skillSummonString = dataMonster.SkillSummon.Split('/');
        var _skillSummonDelayString = dataMonster.SkillSummonDelay.Split('/');
        if (_skillSummonString.Length == 0)
        {
            return;
        }
        // A first entry of "0" or an empty first entry means the monster has no summons, so the
        // delay string is not parsed.
        if (_skillSummonString[0] == "0" || string.IsNullOrEmpty(_skillSummonString[0]))
        {
            return;
        }
        foreach (var item in _skillSummonString)
        {
            int skillTemp = 0;
            // An entry that fails to parse is added as 0, because TryParse writes 0 to its out
            // value on failure.
            int.TryParse(item, out skillTemp);
            summonSkillList.Add(skillTemp);
        }
        // Delays are parsed on their own, so their count follows the delay string and need not
        // match the summon list.
        foreach (var item in _skillSummonDelayString)
        {
            float skillTempDelay = 0.0f;
            float.TryParse(item, out skillTempDelay);
            summonSkillDelayList.Add(skillTempDelay);
        }
    }
    /// <summary>
    /// Use the activeSkill to be issued by the monster 
    /// </summary>
    /// <returns>return new skill list</returns>
    public List<Hashtable> UseActiveSkill()
    {
        if (activeSkill == null)
        {
            return null;
        }

        // The skill counter is set back to zero each time this skill fires.
        Mon_CurrentSkillReq = 0;
        var returnSkillList = activeSkill.GetSkillViewParameter();

        // Each hashtable is marked as not a player bullet and tagged with this instance's
        // GetHashCode, not its MonsterId; keys already present keep their values.
        returnSkillList.ForEach(item =>
        {
            if (!item.ContainsKey("isPlayerBullet"))
            {
                item.Add("isPlayerBullet", false);
            }
            if (!item.ContainsKey("enemyIndex"))
            {
                item.Add("enemyIndex", GetHashCode());
            }
        });
        return returnSkillList;
    }

    /// <summary>
    /// Same tagging as UseActiveSkill but for the second skill, and it leaves Mon_CurrentSkillReq
    /// unchanged.
    /// </summary>
    public List<Hashtable> UseActiveSkill2()
    {
        var returnSkillList = penaltySkill.GetSkillViewParameter();

        returnSkillList.ForEach(item =>
        {
            if (!item.ContainsKey("isPlayerBullet"))
            {
                item.Add("isPlayerBullet", false);
            }
            if (!item.ContainsKey("enemyIndex"))
            {
                item.Add("enemyIndex", GetHashCode());
            }
        });
        return returnSkillList;
    }
}
