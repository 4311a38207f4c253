/*
 * Reward list dialog with two tabs, score rewards and rank rewards, each fetched from its own
 * endpoint and rendered as one MultiQuestRewardDlgItem per reward. It opens on the score tab. A
 * tab click is ignored when that tab is already current; otherwise it sends the new request and
 * clears the grid. Each response handler sets the footer label text whatever the result.
 */
using UnityEngine;
using System.Collections.Generic;

public class MultiQuestRewardDlg : DialogBase
{
    public UIGrid grid;
    public GameObject itemPrefab;
    public UILabel label;

    public enum REWARD_TYPE
    {
        RANK,
        SCORE,
    }

    /// <summary>
    /// Matches the list requested in Start, so clicking the score tab first does nothing.
    /// </summary>
    private REWARD_TYPE currentType = REWARD_TYPE.SCORE;

    void Start()
    {
        RequestRewardListScore();
    }

    private void RequestRewardListRanking()
    {
        APIMultiStageRewardListReq req = new APIMultiStageRewardListReq();

        NetworkProcesser.SendProcess("/api/ranking/GetMultiStageRankingRewardList", req, OnResponsRewardListRanking, true);
    }

    void OnResponsRewardListRanking(WWW response)
    {
        APIMultiStageRewardListRes res = NetworkProcesser.RecvProcess<APIMultiStageRewardListRes>(response);
        if (res.result == 0)
        {
            List<MultiReward> rewardList = res.rewardList;
            int count = rewardList.Count;
            // 1-based counter, so only the final entry gets isLastRank true; with 4 rewards, only
            // the 4th does.
            int i = 1;

            foreach (MultiReward data in rewardList)
            {
                GameObject ob = NGUITools.AddChild(grid.gameObject, itemPrefab);
                ob.GetComponent<MultiQuestRewardDlgItem>().InitRankRewardItem(data, (count == i));
                i++;
            }
            grid.repositionNow = true;
        }

        label.text = "ランキング報酬は期間終了後、ギフトに届きます。";
    }

    private void RequestRewardListScore()
    {
        APIMultiStageRewardListReq req = new APIMultiStageRewardListReq();
        NetworkProcesser.SendProcess("/api/ranking/GetMultiStageScoreRewardList", req, OnResponsRewardListScore, true);
    }

    void OnResponsRewardListScore(WWW response)
    {
        APIMultiStageRewardListRes res = NetworkProcesser.RecvProcess<APIMultiStageRewardListRes>(response);
        if (res.result == 0)
        {
            List<MultiReward> rewardList = res.rewardList;
            foreach (MultiReward data in rewardList)
            {
                GameObject ob = NGUITools.AddChild(grid.gameObject, itemPrefab);
                // A score reward is marked cleared when the user's total accomplishment points
                // reach its score; for example, 1200 points clears a 1000-point reward.
                ob.GetComponent<MultiQuestRewardDlgItem>().InitScoreRewardItem(data, 
                    Singleton<GlobalDataManager>.Instance.multiStageInfo.myTotalAccomplishmentPoint >= data.score);
            }
            grid.repositionNow = true;
        }

        label.text = "貢献度報酬は達成した時にギフトに届きます。";
    }

    /// <summary>
    /// Destroys every grid child, then repositions the grid and resets the scroll view to its
    /// start.
    /// </summary>
    private void ClearItems()
    {
        for (int i = 0; i < grid.transform.childCount; i++)
        {
            GameObject.Destroy(grid.GetChild(i).gameObject);
        }
        grid.repositionNow = true;
        grid.transform.parent.GetComponent<UIScrollView>().ResetPosition();
    }

    public void OnClickRankReward()
    {
        if (currentType == REWARD_TYPE.RANK)
            return;
        currentType = REWARD_TYPE.RANK;

        RequestRewardListRanking();
        ClearItems();
    }

    public void OnClickScoreReward()
    {
        if (currentType == REWARD_TYPE.SCORE)
            return;
        currentType = REWARD_TYPE.SCORE;

        RequestRewardListScore();
        ClearItems();
    }

   
}
