/*
 * Serves one multi-quest stage row to the shared stage base. The display values pass straight
 * through from the row. At construction, the stage's events are gathered from the container's
 * multi-stage event table and wrapped as stage events.
 */
using UnityEngine;
using System.Collections.Generic;

public class ZZDP_MultiStage : ZZDP_StageBase {

    private ZZData_MultiStageInfo stageData;
    private int maxStageValue = 0;

    public ZZDP_MultiStage(ZZData_MultiStageInfo data)
    {
        this.stageData = data;
        // Must run after stageData is set, because the event search reads the row's event id and
        // group id.
        LoadStageEvent();
    }

    public override string DpStageName
    {
        get
        {
            return stageData.stageName;
        }
    }

    public override int DpNeedSun
    {
        get
        {
            return stageData.needSunstone;
        }
    }

    public override int DpNeedUserLevel
    {
        get
        {
            return stageData.needUserLevel;
        }
    }

    public override string DpBattleBg
    {
        get
        {
            return stageData.battleImage;
        }
    }

    public override int MaxStageValue
    {
        get
        {
            return maxStageValue;
        }
    }

    public override ZZGameDefine.STAGE_DATA_TYPE DataType
    {
        get
        {
            return ZZGameDefine.STAGE_DATA_TYPE.MULTI_QUEST;
        }
    }

    public override ZZGameDefine.STAGE_OPTION_TYPE StageType
    {
        get
        {
            return (ZZGameDefine.STAGE_OPTION_TYPE)stageData.stageType;
        }
    }

    public override int StageTypeParam
    {
        get
        {
            return stageData.stageTypeParam;
        }
    }

    protected override void LoadStageEvent()
    {
        // Keeps only rows that match both the stage's event id and its group id.
        List<ZZData_MultiStageEvent> events = ZZDataContainer.Instance.multiStageEvent.FindAll(item =>
        {
            return item.StageEventId == this.stageData.stageEventId && item.GroupId == this.stageData.groupId;
        }
            );

        this.maxStageValue = 0;
        for (int i = 0; i < events.Count; i++)
        {
            ZZDP_StageEvent e = new ZZDP_StageEvent(events[i]);
            // Appends to the base class's StageEvents list, one wrapper per matched row.
            this.StageEvents.Add(e);
        }
        // The maximum stage value is the number of matched events; for example, three matching
        // rows give 3.
        this.maxStageValue = events.Count;
    }
}
