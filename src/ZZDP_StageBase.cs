/*
 * Holds per-stage data for a battle stage. An abstract base exposes stage settings that subclasses
 * supply, along with mutable quiz lists, a quiz category index and a list of stage events. Each
 * ZZDP_StageEvent is built from a stage-event data row and turns its up to six summon slots into a
 * list of waves, where each wave is a list of StageEventSummonData. GetSummonEventList parses each
 * slot's strings: it splits the '/'-separated ids and leave turns, pairs them by position and
 * gives every unit in the wave the same level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Subclasses supply the abstract stage settings and implement LoadStageEvent. The base constructor
/// does nothing, so the three quiz lists stay null until a caller assigns them.
/// </summary>
public abstract class ZZDP_StageBase
{

    public abstract string DpStageName { get; }
    public abstract int DpNeedSun { get; }
    public abstract int DpNeedUserLevel { get; }
    public abstract string DpBattleBg { get; }
    public abstract int MaxStageValue { get; }
    public abstract ZZGameDefine.STAGE_DATA_TYPE DataType { get; }

    public List<ZZData_Quiz> CurrentQuizList { get; set; }
    public List<ZZData_QuizBoss> CurrentBossQuizList { get; set; }
    public List<ZZData_QuizBoss> CurrentBossQuizNormalList { get; set; }

    public int CurrentQuizCategoryIndex
    {
        get { return currentQuizCategoryIndex; }
        set { currentQuizCategoryIndex = value; }
    }

    public List<ZZDP_StageEvent> StageEvents
    {
        get { return stageEvents; }
        set { stageEvents = value; }
    }

    /// <summary>
    /// Stays -1 until a caller sets a category.
    /// </summary>
    private int currentQuizCategoryIndex = -1;
    /// <summary>
    /// Starts as an empty list, so StageEvents is non-null unless a caller assigns null to it.
    /// </summary>
    private List<ZZDP_StageEvent> stageEvents = new List<ZZDP_StageEvent>();

    protected ZZDP_StageBase()
    {
    }

    /// <summary>
    /// The base class never calls this, so events are loaded only when a subclass or caller invokes
    /// it.
    /// </summary>
    protected abstract void LoadStageEvent();

    /// <summary>
    /// A stage reports NONE here and 0 from StageTypeParam unless a subclass overrides them.
    /// </summary>
    public virtual ZZGameDefine.STAGE_OPTION_TYPE StageType
    {
        get { return ZZGameDefine.STAGE_OPTION_TYPE.NONE; }
    }

    public virtual int StageTypeParam
    {
        get { return 0; }
    }
}

/// <summary>
/// Values are set only in the constructor: one summoned unit with its id, level and leave turn.
/// </summary>
public class StageEventSummonData
{
    public StageEventSummonData(int summonid, int level, int leaveTurn)
    {
        SummonId = summonid;
        SummonLevel = level;
        LeaveTurn = leaveTurn;
    }

    public int SummonId { get; private set; }
    public int SummonLevel { get; private set; }
    public int LeaveTurn { get; private set; }
}

public class ZZDP_StageEvent
{
    /// <summary>
    /// The outer index is the wave. A wave is added only for a filled slot, so skipped slots leave
    /// no gap: with only slots 1 and 3 filled, slot 3 becomes wave index 1.
    /// </summary>
    public List<List<StageEventSummonData>> SummonDataListByWave = new List<List<StageEventSummonData>>();

    /// <summary>
    /// A slot counts as filled when its id string is not null, not empty and not "0". Slots are
    /// checked in order 1 to 6. CommonLevel and CommonLeaveTurn are copied as they are and are not
    /// used when building the waves.
    /// </summary>
    public ZZDP_StageEvent(ZZData_StageEvent stage)
    {
        CommonLevel = stage.CommonLevel;
        CommonLeaveTurn = stage.CommonLeaveTurn;

        if (!string.IsNullOrEmpty(stage.SummonId1) && stage.SummonId1 != "0")
        {
            SummonDataListByWave.Add(GetSummonEventList(stage.SummonId1, stage.SummonLevel1, stage.LeaveTurn1));
        }

        if (!string.IsNullOrEmpty(stage.SummonId2) && stage.SummonId2 != "0")
        {
            SummonDataListByWave.Add(GetSummonEventList(stage.SummonId2, stage.SummonLevel2, stage.LeaveTurn2));
        }

        if (!string.IsNullOrEmpty(stage.SummonId3) && stage.SummonId3 != "0")
        {
            SummonDataListByWave.Add(GetSummonEventList(stage.SummonId3, stage.SummonLevel3, stage.LeaveTurn3));
        }

        if (!string.IsNullOrEmpty(stage.SummonId4) && stage.SummonId4 != "0")
        {
            SummonDataListByWave.Add(GetSummonEventList(stage.SummonId4, stage.SummonLevel4, stage.LeaveTurn4));
        }

        if (!string.IsNullOrEmpty(stage.SummonId5) && stage.SummonId5 != "0")
        {
            SummonDataListByWave.Add(GetSummonEventList(stage.SummonId5, stage.SummonLevel5, stage.LeaveTurn5));
        }

        if (!string.IsNullOrEmpty(stage.SummonId6) && stage.SummonId6 != "0")
        {
            SummonDataListByWave.Add(GetSummonEventList(stage.SummonId6, stage.SummonLevel6, stage.LeaveTurn6));
        }
    }

    /// <summary>
    /// Applies the same slot rules as the other constructor, for a multi-stage event row.
    /// </summary>
    public ZZDP_StageEvent(ZZData_MultiStageEvent stage)
    {
        CommonLevel = stage.CommonLevel;
        CommonLeaveTurn = stage.CommonLeaveTurn;

        if (!string.IsNullOrEmpty(stage.SummonId1) && stage.SummonId1 != "0")
        {
            SummonDataListByWave.Add(GetSummonEventList(stage.SummonId1, stage.SummonLevel1, stage.LeaveTurn1));
        }

        if (!string.IsNullOrEmpty(stage.SummonId2) && stage.SummonId2 != "0")
        {
            SummonDataListByWave.Add(GetSummonEventList(stage.SummonId2, stage.SummonLevel2, stage.LeaveTurn2));
        }

        if (!string.IsNullOrEmpty(stage.SummonId3) && stage.SummonId3 != "0")
        {
            SummonDataListByWave.Add(GetSummonEventList(stage.SummonId3, stage.SummonLevel3, stage.LeaveTurn3));
        }

        if (!string.IsNullOrEmpty(stage.SummonId4) && stage.SummonId4 != "0")
        {
            SummonDataListByWave.Add(GetSummonEventList(stage.SummonId4, stage.SummonLevel4, stage.LeaveTurn4));
        }

        if (!string.IsNullOrEmpty(stage.SummonId5) && stage.SummonId5 != "0")
        {
            SummonDataListByWave.Add(GetSummonEventList(stage.SummonId5, stage.SummonLevel5, stage.LeaveTurn5));
        }

        if (!string.IsNullOrEmpty(stage.SummonId6) && stage.SummonId6 != "0")
        {
            SummonDataListByWave.Add(GetSummonEventList(stage.SummonId6, stage.SummonLevel6, stage.LeaveTurn6));
        }
    }

    public int CommonLevel { get; private set; }
    public int CommonLeaveTurn { get; private set; }

    /// <summary>
    /// Ids are split on '/' and any part that is zero or fails to parse is dropped. Leave turns are
    /// split the same way but all are kept, with failures read as 0. Ids pair with leave turns by
    /// position after the drop, so ids "0/7" with turns "1/2" give one unit, 7, with leave turn 1.
    /// A level that fails to parse becomes 0 for the whole wave.
    /// </summary>
    private List<StageEventSummonData> GetSummonEventList(string stringId, string stringLevel, string stringLeaveTurn)
    {
        // A missing leave-turn string becomes "0", which yields a single leave turn of 0 and so
        // covers only one id without padding.
        if (string.IsNullOrEmpty(stringLeaveTurn))
        {
            stringLeaveTurn = "0";
        }

        int checkNum = 0;
        List<StageEventSummonData> resultList = new List<StageEventSummonData>();

        string[] idSplit = stringId.Split('/');
        string[] leaveSplit = stringLeaveTurn.Split('/');

        List<int> idList = new List<int>();
        List<int> leaveTurnList = new List<int>();

        foreach (string saveId in idSplit)
        {
            checkNum = 0;
            int.TryParse(saveId, out checkNum);
            if (checkNum != 0)
            {
                idList.Add(checkNum);
            }
        }

        int intLevel = 0;
        int.TryParse(stringLevel, out intLevel);

        foreach (string saveLevel in leaveSplit)
        {
            checkNum = 0;
            int.TryParse(saveLevel, out checkNum);
            leaveTurnList.Add(checkNum);
        }

        // Leave turns beyond the id count are ignored.
        if (idList.Count <= leaveTurnList.Count)
        {
            for (int i = 0; i < idList.Count; i++)
            {
                resultList.Add(new StageEventSummonData(idList[i], intLevel, leaveTurnList[i]));
            }
        }
        else
        {
            // When there are more ids than leave turns, both messages are logged and the missing
            // leave turns are padded with 0. For example, ids "4/5/6" with turns "2" yield leave
            // turns 2, 0 and 0.
            Debug.Log("not match count. idList : " + stringId + "  levaveTurn : " + stringLeaveTurn);
            Debug.LogError("stage event summon id invalid.  plz check summonid  separate word : " + stringId );
            for (int i = leaveTurnList.Count; i < idList.Count; i++)
            {
                leaveTurnList.Add(0);
            }
            for (int i = 0; i < idList.Count; i++)
            {
                resultList.Add(new StageEventSummonData(idList[i], intLevel, leaveTurnList[i]));
            }
        }

        return resultList;
    }
}
