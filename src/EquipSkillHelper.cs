/*
 * Turns skills on equipment attached to characters into buff values. Each public getter asks for
 * one skill type, over either one character's equipment or the whole team deck, and sums the
 * matching SkillValue across equips. The getters then convert that sum: percentage buffs are
 * multiplied by 0.01, count-like values are floored to int, and the two damage reductions are
 * capped. Skill records are built on demand and cached in a static dictionary keyed by skill index
 * × 10 + equip level, which every caller shares. Init can replace that dictionary.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// (주의) 방어구, 장비 스킬이 2개라서, 1가지 스킬의 최대 수치를 가져오는게 아니라
/// 다른 타입의 스킬일 경우, 각 스킬 타입의 수치를 합해줌
/// </summary>
public class EquipSkillHelper
{
    public EquipSkillHelper()
    {
    }

    /// <summary>
    /// Although this is an instance method, it swaps the static cache for every caller. Records
    /// already built in the old dictionary are no longer consulted.
    /// </summary>
    public void Init( Dictionary<int, ZZDP_EquipSkill> instance)
    {
        EquipSkillHelper.cacheEquipSkillList = instance;
    }

    /// <summary>
    /// Keys are distinct only for levels 0 to 9. For example, index 3 at level 12 gives 42, the
    /// same key as index 4 at level 2.
    /// </summary>
    static Dictionary<int, ZZDP_EquipSkill> cacheEquipSkillList = null;

    public static float GetReduceDamageRateByMonsterBody(List<ZZDP_Character> teamDeck)
    {
        // Sums the value across the team and caps it at 80%. For example, equips with 30 and 60
        // give 0.9, which is capped to 0.8.
        float result1 = GetTeamDeckSkillValue(teamDeck, ZZGameDefine.EquipSkillType.ENEMY_BODY_DAMAGE_REDUCE) * 0.01f;
        return Mathf.Min(result1, 0.8f);
    }

    public static float GetReduceDamageRateByMonsterBullet(List<ZZDP_Character> teamDeck)
    {
        float result1 = GetTeamDeckSkillValue(teamDeck, ZZGameDefine.EquipSkillType.ENEMY_BULLET_DAMAGE_REDUCE) * 0.01f;
        // Bullet damage reduction is capped lower than body damage reduction, at 50%.
        return Mathf.Min(result1, 0.5f);
    }

    public static int GetReduceActiveSkillCooltime(ZZDP_Character character)
    {
        float result1 = GetCharacterSkillValue(character, ZZGameDefine.EquipSkillType.ACTIVE_SKILL_COOLTIME_REDUCE);
        // The raw sum is floored without the 0.01 scaling, so it is a whole amount rather than a
        // rate.
        return Mathf.FloorToInt(result1);
    }

    public static float GetBossEnemyDamageUpRate(ZZDP_Character character)
    {
        //1) 보스 적 공격력 상승 버프 효과 수치(3~9%), 캐릭터스킬 소속.
        float result1 = GetCharacterSkillValue(character, ZZGameDefine.EquipSkillType.BOSS_ENEMY_ATTACK_DAMAGE_UP) * 0.01f;
        return result1;
    }

    public static float GetNormalEnemyDamageUpRate(ZZDP_Character character)
    {
        // 2) 일반 적 공격력 상승 버프 효과 수치(5~35%), 캐릭터스킬 소속.
        float result1 = GetCharacterSkillValue(character, ZZGameDefine.EquipSkillType.NORMAL_ENEMY_ATTACK_DAMAGE_UP) * 0.01f;
        return result1;
    }

    public static float GetNormalSkillAttackPowerUpRate(ZZDP_Character character)
    {
        //3)일반 스킬 기본 공격 데미지 상승 버프 수치(5~12%), 캐릭터스킬 소속.
        float result1 = GetCharacterSkillValue(character, ZZGameDefine.EquipSkillType.NORMAL_SKILL_ATTACK_POWER_UP) * 0.01f;
        return result1;
    }

    public static float GetActiveSkillPowerUpRate(ZZDP_Character character)
    {
        // 4)액티브 스킬 데미지 상승 버프 수치(10~30%), 캐릭터스킬 소속
        float result1 = GetCharacterSkillValue(character, ZZGameDefine.EquipSkillType.ACTIVE_SKILL_ATTACK_POWER_UP) * 0.01f;
        return result1;
    }
    public static int GetQuizCorrectHeal(List<ZZDP_Character> teamDeck)
    {
        //5)정답 캐릭터 체력회복 버프 회복량(1~3%), 장비스킬 소속.
        float result1 = GetTeamDeckSkillValue(teamDeck, ZZGameDefine.EquipSkillType.QUIZ_CORRECT_HEAL);
        // Sums across the team and floors. For example, 1.5 + 1.5 gives 3, and a single 1.5 gives
        // 1.
        return Mathf.FloorToInt(result1);
    }
    public static float GetMatchElementAttackPowerUp(ZZDP_Character character)
    {
        //6) 캐릭터의 속성과 장착한 힘의 원천의 속성이 일치할때 공격력 증가
        //스킬 1단계 공격력 10% 상승
        float result1 = 0;
        // Fire is matched by the literal 1 and the others by their enum values. Any other element
        // returns 0.
        if (character.Cha_ElementType == 1)
        {
            result1 = GetCharacterSkillValue(character, ZZGameDefine.EquipSkillType.MATCH_FIRE_ELEMENT_ATTACK_POWER_UP) * 0.01f;
        }
        else if (character.Cha_ElementType == (int)ZZGameDefine.ElementType.Water)
        {
            result1 = GetCharacterSkillValue(character, ZZGameDefine.EquipSkillType.MATCH_WATER_ELEMENT_ATTACK_POWER_UP) * 0.01f;
        }
        else if (character.Cha_ElementType == (int)ZZGameDefine.ElementType.Wind)
        {
            result1 = GetCharacterSkillValue(character, ZZGameDefine.EquipSkillType.MATCH_WIND_ELEMENT_ATTACK_POWER_UP) * 0.01f;
        }

        return result1;
    }

    public static float GetDropItemRateUpItem(List<ZZDP_Character> teamDeck)
    {
        float result1 = GetTeamDeckSkillValue(teamDeck, ZZGameDefine.EquipSkillType.DROP_RATE_UP_ITEM) * 0.01f;
        return result1;
    }

    public static float GetHalfHpHeal(ZZDP_Character character)
    {
        float result1 = GetCharacterSkillValue(character, ZZGameDefine.EquipSkillType.HALF_HP_HEAL) * 0.01f;
        return result1;
    }

    public static int GetMonsterKillHeal(List<ZZDP_Character> teamDeck)
    {
        float result1 = GetTeamDeckSkillValue(teamDeck, ZZGameDefine.EquipSkillType.MONSTER_KILL_HP_UP);
        return Mathf.FloorToInt(result1);
    }

    public static int GetIncorrectComboContinue(List<ZZDP_Character> teamDeck)
    {
        float result1 = GetTeamDeckSkillValue(teamDeck, ZZGameDefine.EquipSkillType.INCORRECT_COMBO_CONTINUE);
        return Mathf.FloorToInt(result1);
    }

    public static int GetComboCoolTimeReduce1(ZZDP_Character character)
    {
        float result1 = GetCharacterSkillValue(character, ZZGameDefine.EquipSkillType.COMBO_COOLTIME_1_REDUCE);
        return Mathf.FloorToInt(result1);
    }
    public static int GetComboCoolTimeReduce2(ZZDP_Character character)
    {
        float result1 = GetCharacterSkillValue(character, ZZGameDefine.EquipSkillType.COMBO_COOLTIME_2_REDUCE);
        return Mathf.FloorToInt(result1);
    }
    public static int GetGameStartCoolTimeReduce(ZZDP_Character character)
    {
        float result1 = GetCharacterSkillValue(character, ZZGameDefine.EquipSkillType.GAME_START_COOLTIME_REDUCE);
        return Mathf.FloorToInt(result1);
    }
    public static float GetWaveClearCoolTimeReduceProbabillity(ZZDP_Character character)
    {
        float result1 = GetCharacterSkillValue(character, ZZGameDefine.EquipSkillType.WAVE_CLEAR_COOLTIME_REDUCE_BY_PROB) * 0.01f;
        return result1;
    }
    public static float GetWaveClearCoolTimeReduceAllProbabillity(List<ZZDP_Character> teamDeck)
    {
        float result1 = GetTeamDeckSkillValue(teamDeck, ZZGameDefine.EquipSkillType.WAVE_CLEAR_COOLTIME_REDUCE_BY_PROB_ALL) * 0.01f;
        return result1;
    }
 
	//Critical chance up
    public static float GetCriticalRateUp(ZZDP_Character character)
    {
        // Returned without the 0.01 scaling, unlike the critical damage value below.
        float result1 = GetCharacterSkillValue(character, ZZGameDefine.EquipSkillType.CRITICAL_RATE_UP);
        return result1;
    }


	//crtical damage up
    public static float GetCriticalDamageUp(ZZDP_Character character)
    {
        float result1 = GetCharacterSkillValue(character, ZZGameDefine.EquipSkillType.CRITICAL_DAMAGE_UP) * 0.01f;
        return result1;
    }
	
    /// <summary>
    /// 서로 다른 스킬 타입일 경우, 합쳐서 수치를 리턴해줌
    /// </summary>
    static float GetTeamDeckSkillValue(List<ZZDP_Character> teamDeck, ZZGameDefine.EquipSkillType skilltype )
    {
        // Builds the cache lazily, so the getters work even if Init was never called.
        if (EquipSkillHelper.cacheEquipSkillList == null)
         {
             EquipSkillHelper.cacheEquipSkillList = new Dictionary<int,ZZDP_EquipSkill>();
         }

        float sum = 0f;

            // teamDeck
            foreach (ZZDP_Character ch in teamDeck)
            {
                // Every equip of every deck member counts, so the same skill on two characters is
                // added twice. Equips with skill index 0 carry no skill and are skipped.
                foreach (ZZDP_Equip eq in ch.AttachedEquip)
                {
                    if (eq.DpSkillIndex == 0)
                    {
                        continue;
                    }
                    int key = eq.DpSkillIndex * 10 + eq.DpEquipLevel;

                    if(!EquipSkillHelper.cacheEquipSkillList.ContainsKey(key))
                    {
                        // Each record is constructed once per key and reused on later lookups.
                        EquipSkillHelper.cacheEquipSkillList.Add(key, new ZZDP_EquipSkill( eq.DpSkillIndex, eq.DpEquipLevel ));
                    }
                    ZZDP_EquipSkill sk = EquipSkillHelper.cacheEquipSkillList[key];
                    if (  sk .skillType  == skilltype)
                    {
                        sum += EquipSkillHelper.cacheEquipSkillList[key].SkillValue;
                    }
                }
            }

        return sum;
    }

    /// <summary>
    /// Like GetTeamDeckSkillValue, but it keeps the largest matching value instead of the sum.
    /// Because it starts from 0, it returns 0 when nothing matches and never returns a negative
    /// value.
    /// </summary>
    static float GetTeamDeckSkillValueHighest(List<ZZDP_Character> teamDeck, ZZGameDefine.EquipSkillType skilltype)
    {

        if (EquipSkillHelper.cacheEquipSkillList == null)
        {
            EquipSkillHelper.cacheEquipSkillList = new Dictionary<int, ZZDP_EquipSkill>();
        }

        float result1 = 0f;

        // teamDeck
        foreach (ZZDP_Character ch in teamDeck)
        {
            foreach (ZZDP_Equip eq in ch.AttachedEquip)
            {
                if (eq.DpSkillIndex == 0)
                {
                    continue;
                }
                int key = eq.DpSkillIndex * 10 + eq.DpEquipLevel;

                if (!EquipSkillHelper.cacheEquipSkillList.ContainsKey(key))
                {
                    EquipSkillHelper.cacheEquipSkillList.Add(key, new ZZDP_EquipSkill(eq.DpSkillIndex, eq.DpEquipLevel));
                }
                ZZDP_EquipSkill sk = EquipSkillHelper.cacheEquipSkillList[key];
                if (sk.skillType == skilltype)
                {
                    if (result1 < cacheEquipSkillList[key].SkillValue)
                    {
                        result1 = cacheEquipSkillList[key].SkillValue;
                    }

                }
            }
        }
        return result1;
    }

    /// <summary>
    /// 캐릭터 개별 단위별 스킬 값을 리턴해줌
    /// 방어구 + 캐릭터 무기 처럼 서로 다를 경우는 합해서 리턴해줌
    /// </summary>
    static float GetCharacterSkillValue(ZZDP_Character character, ZZGameDefine.EquipSkillType skilltype)
    {
        if (EquipSkillHelper.cacheEquipSkillList == null)
        {
            EquipSkillHelper.cacheEquipSkillList = new Dictionary<int, ZZDP_EquipSkill>();
        }

        float sum = 0f;
        
        // Sums over this one character's equips, so, for example, armour and a weapon that carry
        // the same skill type add together.
        foreach (ZZDP_Equip eq in character.AttachedEquip)
        {
            if (eq.DpSkillIndex == 0)
            {
                continue;
            }

            int key = eq.DpSkillIndex * 10 + eq.DpEquipLevel;

            if (!EquipSkillHelper.cacheEquipSkillList.ContainsKey(key))
            {
                EquipSkillHelper.cacheEquipSkillList.Add(key, new ZZDP_EquipSkill(eq.DpSkillIndex, eq.DpEquipLevel));
            }
            ZZDP_EquipSkill sk = EquipSkillHelper.cacheEquipSkillList[key];

            if (sk.skillType == skilltype)
            {
                sum += EquipSkillHelper.cacheEquipSkillList[key].SkillValue;
            }
        }
        return sum;
    }

    /// <summary>
    /// Empties the shared dictionary but keeps it, so records are rebuilt on the next lookup.
    /// </summary>
    static void ClearCache()
    {
        if (EquipSkillHelper.cacheEquipSkillList != null)
        {
            EquipSkillHelper.cacheEquipSkillList.Clear();
        }
    }

}
