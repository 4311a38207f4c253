/*
 * Steps through the current stage's events. Each wave, indexed by currentWave, holds an ordered
 * list of summon clusters, indexed by currentStageEventIndex. StageEventProcess spawns one cluster
 * and advances the index. NextWave moves to the next wave, restarts the index at 0 and reports the
 * clear to BattleDataController. InitManager must run before a stage so that both counters start
 * at 0.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class StageEventManager : Singleton<StageEventManager>
{
    public int currentStageEventIndex = 0;
    /// <summary>
    /// An anti-cheat obscured int. It converts implicitly to int for indexing and comparison.
    /// </summary>
    public ObscuredInt currentWave = 0;

    protected override void OnAwake()
    {
        base.OnAwake();
    }

    public void InitManager()
    {
        currentStageEventIndex = 0;
        currentWave = 0;
    }

    public int GetCurrentWave()
    {
        // Returns the wave as 1-based for display. Internally it is 0-based.
        return currentWave + 1;
    }

    public bool IsCompleteStageEvent()
    {
        // The stage is complete once the wave index passes the last wave. It is also complete on
        // the last wave after all its clusters have been spawned. With 3 waves, wave 2 with 4
        // clusters and index 4 counts as complete.
        if (currentWave >= Singleton<BattleDataController>.Instance.CurrentDpStage.StageEvents.Count)
            return true;

        if (currentWave == Singleton<BattleDataController>.Instance.CurrentDpStage.StageEvents.Count - 1 && 
            Singleton<BattleDataController>.Instance.CurrentDpStage.StageEvents[currentWave].SummonDataListByWave.Count <= currentStageEventIndex)
            return true;

        return false;
    }

    public bool IsCurrentWaveComplete()
    {
        if (IsCompleteStageEvent())
            return true;

        // The wave is done when every cluster has been spawned, even if the summoned enemies are
        // still alive.
        if (Singleton<BattleDataController>.Instance.CurrentDpStage.StageEvents[currentWave].SummonDataListByWave.Count <= currentStageEventIndex)
            return true;

        return false;
    }

    public void NextWave()
    {
        currentWave++;
        currentStageEventIndex = 0;

        Singleton<BattleDataController>.Instance.WaveClear((int)currentWave);
    }

    /// <summary>
    /// Looks ahead at the next cluster without spawning it or advancing the index.
    /// </summary>
    public bool IsNextEventBossSpawn()
    {
        if (IsCompleteStageEvent())
            return false;
        if (IsCurrentWaveComplete())
            return false;

        List<StageEventSummonData> cluster = Singleton<BattleDataController>.Instance.CurrentDpStage.StageEvents[currentWave].SummonDataListByWave[currentStageEventIndex];
        foreach (StageEventSummonData data in cluster)
        {
            // A SummonId missing from dicMonsterSummonList is skipped, as the resource load skips it.
            if (!ZZDataContainer.Instance.dicMonsterSummonList.ContainsKey(data.SummonId))
                continue;
            ZZDP_MonsterSummon monsterSummonData = ZZDataContainer.Instance.dicMonsterSummonList[data.SummonId];
            if (monsterSummonData.EnemyType == ZZGameDefine.EnemyType.BOSS )
                return true;
        }
        return false;
    }

    public ZZDP_StageEvent GetCurrentWaveStageEvent()
    {
        if (currentWave >= Singleton<BattleDataController>.Instance.CurrentDpStage.StageEvents.Count)
        {
            // Past the end it returns the last wave's event instead of going out of range.
            return Singleton<BattleDataController>.Instance.CurrentDpStage.StageEvents[Singleton<BattleDataController>.Instance.CurrentDpStage.StageEvents.Count-1];
        }
        else
        {
            return Singleton<BattleDataController>.Instance.CurrentDpStage.StageEvents[currentWave];
        }
    }

    public bool StageEventProcess()
    {
        if (IsCompleteStageEvent())
            return false;

        // Returns false when the wave has no clusters left, so NextWave must be called before more
        // can spawn.
        if (Singleton<BattleDataController>.Instance.CurrentDpStage.StageEvents[currentWave].SummonDataListByWave.Count <= currentStageEventIndex)
            return false;

        List<StageEventSummonData> cluster = Singleton<BattleDataController>.Instance.CurrentDpStage.StageEvents[currentWave].SummonDataListByWave[currentStageEventIndex];

        foreach (StageEventSummonData data in cluster)
        {
            if (!ZZDataContainer.Instance.dicMonsterSummonList.ContainsKey(data.SummonId))
                continue;
            ZZDP_MonsterSummon monsterSummonData = ZZDataContainer.Instance.dicMonsterSummonList[data.SummonId];

            // Boss entries go through SpawnBoss. The rest are summoned with their level and
            // LeaveTurn.
            if (monsterSummonData.EnemyType == ZZGameDefine.EnemyType.BOSS)
                Singleton<GameManager>.Instance.enemiesManager.SpawnBoss(monsterSummonData, data.SummonLevel);
            else
                Singleton<GameManager>.Instance.enemiesManager.SummonEnemiesByMonsterSummon(monsterSummonData, data.SummonLevel, data.LeaveTurn);
        }

        currentStageEventIndex++;
        return true;
    }
	
}
