/*
 * Ranking dialog that requests the top 50 multi-stage players on Start. When the response has
 * result 0 and a non-null list, it adds one grid row per entry and repositions the grid.
 */
using UnityEngine;
using System.Collections.Generic;

public class MultiQuestRankingDlg : DialogBase
{
    public UIGrid grid;
    public GameObject itemPrefab;
    public GameObject itemMePrefab;

    void Start()
    {
        RequestTopRankingList();
    }

    private void RequestTopRankingList()
    {
        APIMultiStageRankingListReq req = new APIMultiStageRankingListReq();
        req.TopCount = 50;

        NetworkProcesser.SendProcess("/api/ranking/GetMultiStageTopRanking", req, OnTopRankingList, true);
    }

    void OnTopRankingList(WWW response)
    {
        APIMultiStageRankingListRes res = NetworkProcesser.RecvProcess<APIMultiStageRankingListRes>(response);
        if (res.result == 0 && res.topRanking != null)
        {
            List<MultiRanking> rankingList = res.topRanking;
            foreach (MultiRanking ranking in rankingList)
            {
                GameObject itemOb = itemPrefab;
                // The row whose uid, compared as a string, equals the current user's Uid uses
                // itemMePrefab instead of the normal prefab.
                if (ranking.uid.ToString() == Singleton<UserinfoManager>.Instance.Uid)
                {
                    itemOb = itemMePrefab;
                }
                GameObject ob = NGUITools.AddChild(grid.gameObject, itemOb);
                ob.GetComponent<MultiQuestRankingDlgItem>().InitMultiQuestRankingDlgItem(this, ranking);
            }
            grid.repositionNow = true;
        }
    }
}
