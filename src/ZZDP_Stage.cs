/*
 * Serves one base-quest stage row to the shared stage base. The row is given directly or found by
 * map id, stage level and quest type in the container's quest stage list. Once the row is set, the
 * stage's events are gathered from the container's stage event table, and their count becomes the
 * maximum stage value. The display properties read the row on each access.
 */
using UnityEngine;
using System.Collections.Generic;

/***
    ZZDP_Stage: 스테이지 정보를 가지고 있는 class 입니다

    ZZDataContainer에서 가져오고 해당정보를 객체화 해서 들고 있습니다

***/

[System.Serializable]
public class ZZDP_Stage : ZZDP_StageBase {
    /// <summary>
    /// Null until a constructor's refresh finds a row; the parameterless constructor leaves it
    /// unset.
    /// </summary>
    private ZZData_QuestStage dataStage;

    //마스터 본데이터에 있는 계산된 최대갯수
    private int maxStageValue = 0;

    public ZZDP_Stage() : base() { }
    //level로 생성할 경우
    public ZZDP_Stage(int _mapId, int _stageLevel, int questCategory)
    {
        RefreshData(_mapId, _stageLevel, questCategory);        
    }

    public ZZDP_Stage(ZZData_QuestStage stage)
    {
        RefreshData(stage);
    }

    //스테이지 이름 
    public override string DpStageName
    {
        get
        {
            return dataStage.StageName;
        }
    }

    //스테이지에 필요한 선스톤
    public override int DpNeedSun
    {
        get
        {
            return dataStage.NeedSunstone;
        }
    }

    //레벨에 필요한 유저 레벨
    public override int DpNeedUserLevel
    {
        get
        {
            return dataStage.NeedUserLevel;
        }
    }

    //배틀 배경 
    public override string DpBattleBg
    {
        get
        {
            return dataStage.ImageName;
        }
    }

    //몇번째 스테이지인지
    public int DpStageLevel
    {
        get
        {
            return dataStage.StageLevel;
        }
    }

    //지역했변호.
    public int DpMapId
    {
        get
        {
            return dataStage.MapId;
        }
    }

    //일반 , 이벤트 퀘스트 구분. 퀘스트 타입 
    public int DpQuestCategory
    {
        get
        {
            return dataStage.QuestType;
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
            return ZZGameDefine.STAGE_DATA_TYPE.BASE_QUEST;
        }
    }

    public override ZZGameDefine.STAGE_OPTION_TYPE StageType
    {
        get { return (ZZGameDefine.STAGE_OPTION_TYPE)dataStage.StageType; }
    }

    public override int StageTypeParam
    {
        get { return dataStage.StageTypeParam; }
    }

    public bool IsStageClear()
    {
        return false;
    }


    protected override void LoadStageEvent()
    {
        //스테이지 이벤트 검색
        List<ZZData_StageEvent> events = ZZDataContainer.Instance.stageEvent.FindAll(item =>
            {
                // Events match on the map id and on a StageId equal to this stage's level.
                return item.MapId == this.DpMapId && item.StageId == this.DpStageLevel;

            }
            );

        maxStageValue = 0;
        for (int i = 0; i < events.Count; i++)
        {
            ZZDP_StageEvent e = new ZZDP_StageEvent(events[i]);
            this.StageEvents.Add(e);                        
        }
        // For example, four matching event rows make MaxStageValue 4.
        maxStageValue = events.Count;
    }

    //////////////////////////////////////////////////////////////////////////
    #region 데이터 갱신
    void RefreshData(ZZData_QuestStage stage)
    {
        dataStage = stage;
        LoadStageEvent();

    }

    //지역번호하고 순서번호로 갱신
    void RefreshData(int _mapIndex, int _stageIndex, int _questCategory)
    {
        // Takes the first row that matches all three keys.
        dataStage = ZZDataContainer.Instance.questStageList.Find(x => x.StageLevel == _stageIndex && x.MapId == _mapIndex && x.QuestType == _questCategory);
        // With no match, dataStage stays null and no events are loaded, so StageEvents stays as it
        // was and MaxStageValue stays 0.
        if (dataStage == null)
        {
            Debug.Log("could not find stage");
            return;
        }

        LoadStageEvent();        
    }
    #endregion
    //////////////////////////////////////////////////////////////////////////

}
