/*
 * Wraps one quest map row, lists the stages that belong to it and tells whether its event window
 * is open now.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class ZZDP_Map
{
    ZZData_QuestMap dataMap;

    public int DpMapId { get { return dataMap.MapId; } }
    public int DpQuestCategory { get { return dataMap.QuestType; } }
    public string DpMapName { get { return dataMap.Name; } }
    public string DpWorldNumber { get { return dataMap.Name2; } }
    public string DpMapBgImg { get { return dataMap.ImageName; } }
    public string DpFromDate { get { return dataMap.FromDate; } }
    public string DpToDate { get { return dataMap.ToDate; } }

    private readonly List<ZZDP_Stage> dpStageList = new List<ZZDP_Stage>();
    /// <summary>
    /// Every read rebuilds the stage list, so it is not cheap to call in a loop.
    /// </summary>
    public List<ZZDP_Stage> StageList { get { return GetStageList(); } }

    public ZZDP_Map(int _mapIndex)
    {
        RefreshData(_mapIndex);
    }

    private void RefreshData(int _mapIndex)
    {
        dataMap = ZZDataContainer.Instance.questMapList.Find(x => x.MapId == _mapIndex);
        if (dataMap == null)
        {
            Debug.Log("could not find dataMap");
            return;
        }
    }

    private List<ZZDP_Stage> GetStageList()
    {
        // The same list instance is cleared and refilled, so a list taken from an earlier read
        // changes too.
        dpStageList.Clear();

        var array = ZZDataContainer.Instance.questStageList
            .Where(x => x.MapId == DpMapId
                && x.QuestType == DpQuestCategory)
            .ToArray();

        // Returns null, not an empty list, when no stage has this map id and quest type.
        if (!array.Any())
        {
            Debug.Log(string.Format("could not find stage List mapIndex: {0} questCategory:{1}", DpMapId, DpQuestCategory));
            return null;
        }

        var data = array.ToList();

        data.ForEach(x => dpStageList.Add(new ZZDP_Stage(x)));

        return dpStageList;
    }

    public bool IsLimitEventOpen()
    {
        var ret = false;

        // A map with either date missing is never reported as open.
        if (!string.IsNullOrEmpty(DpFromDate) && !string.IsNullOrEmpty(DpToDate))
        {
            var start = this.GetDate(DpFromDate.Trim());
            var end = this.GetDate(DpToDate.Trim());

            // Start is inclusive and end is exclusive, both compared with local time.
            if (DateTime.Now >= start && DateTime.Now < end)
            {
                ret = true;
            }
        }

        return ret;
    }

    public DateTime GetDate(string strDate)
    {
        // Dates must be exactly twelve digits of year, month, day, hour and minute; anything else
        // makes ParseExact throw.
        return DateTime.ParseExact(strDate, "yyyyMMddHHmm", null);
    }
}
