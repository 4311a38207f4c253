/*
 * Wraps one monster-summon data row, turning its formation, death-animation and enemy-type fields
 * into typed values and its slash-separated monster id text into a list of ints, all at
 * construction.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ZZDP_MonsterSummon
{
    private ZZData_MonsterSummon data;
    private List<int> monsterIdList = new List<int>();

    public ZZDP_MonsterSummon(ZZData_MonsterSummon summon)
    {
        data = summon;

        this.FormationIndex = summon.formationId;
        this.DeathType = (ZZGameDefine.EnemyDeathAnimation)summon.deathAnimation;

        //몹리스트
        string[] monsterIdlistStr = data.monsterIdList.Split('/');
        // Enum.Parse matches the enemyType text against the member names case-sensitively and
        // throws if it names no member.
        this.EnemyType = (ZZGameDefine.EnemyType)Enum.Parse(typeof(ZZGameDefine.EnemyType), data.enemyType);
        // Tokens that are not integers are dropped, so "101/102//x" yields [101, 102].
        foreach (string id in monsterIdlistStr)
        {
            int parcedInt = 0;
            if (Int32.TryParse(id, out parcedInt) == true)
            {
                monsterIdList.Add(parcedInt);
            }
        }
    }

    public ZZGameDefine.EnemyDeathAnimation DeathType { get; private set; }

    public int FormationIndex { get; private set; }

    public ZZGameDefine.EnemyType EnemyType { get; private set; }

    /// <summary>
    /// Hands out the internal list itself, so changes made by a caller show up here.
    /// </summary>
    public List<int> MonsterIdList { get { return monsterIdList; } }
}
