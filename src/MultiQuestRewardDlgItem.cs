/*
 * Renders one reward row for either the rank tab or the score tab, and adds one RankRewardItem per
 * reward entry to its own grid.
 */
using UnityEngine;

public class MultiQuestRewardDlgItem : MonoBehaviour
{
    public UILabel rankLabel;
    public UISprite rankSpriteForRanker;
    public UIGrid rewardItemGrid;
    public GameObject rewardItemPrefab;
    public GameObject clearMark;

    public void InitRankRewardItem(MultiReward data, bool isLastRank)
    {
        // Ranks 1 to 3 show a sprite instead of the text label; a rankFrom at or below 0 also
        // takes this branch and leaves spriteName unchanged.
        if (data.rankFrom <= 3)
        {
            rankLabel.gameObject.SetActive(false);
            rankSpriteForRanker.gameObject.SetActive(true);
            switch (data.rankFrom)
            {
                case 1:
                    rankSpriteForRanker.spriteName = "ui_ingame_multi_rank_1";
                    break;
                case 2:
                    rankSpriteForRanker.spriteName = "ui_ingame_multi_rank_2";
                    break;
                case 3:
                    rankSpriteForRanker.spriteName = "ui_ingame_multi_rank_3";
                    break;
            }

        }
        else
        {
            rankSpriteForRanker.gameObject.SetActive(false);
            rankLabel.gameObject.SetActive(true);
            // The last tier is open-ended, so rankFrom 101 shows "101位以下"; other tiers show a
            // range such as "4~10位".
            if (isLastRank)
            {
                rankLabel.text = string.Format("{0:N0}位以下", data.rankFrom);
            }
            else
            {
                string str = (data.rankFrom + "~");
                rankLabel.text = str + string.Format("{0:N0}位", data.rankTo);
            }
        }

        // Rank rows never show the clear mark.
        clearMark.SetActive(false);
        

        foreach (ZZData_RewardItem reward in data.rewardList)
        {
            GameObject ob = NGUITools.AddChild(rewardItemGrid.gameObject, rewardItemPrefab);
            // Each reward's integer category is cast to ItemCategory before its icon is built.
            ob.GetComponent<RankRewardItem>().InitItem((ZZGameDefine.ItemCategory)reward.itemCategory, reward.itemId, reward.num);
        }
        rewardItemGrid.repositionNow = true;
    }

    /// <summary>
    /// Score rows always use the text label, formatted like "1,000点", and show the clear mark only
    /// when bClear is true.
    /// </summary>
    public void InitScoreRewardItem(MultiReward data, bool bClear)
    {
        rankSpriteForRanker.gameObject.SetActive(false);
        rankLabel.gameObject.SetActive(true);
        rankLabel.text = string.Format("{0:N0}点", data.score);

        foreach (ZZData_RewardItem reward in data.rewardList)
        {
            GameObject ob = NGUITools.AddChild(rewardItemGrid.gameObject, rewardItemPrefab);
            ob.GetComponent<RankRewardItem>().InitItem((ZZGameDefine.ItemCategory)reward.itemCategory, reward.itemId, reward.num);
        }
        if (bClear)
        {
            clearMark.SetActive(true);
        }
        else
        {
            clearMark.SetActive(false);
        }
        rewardItemGrid.repositionNow = true;
    }
}
