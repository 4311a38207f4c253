/*
 * Fills one ranking row with the entry's card icon, nickname, rank and score. Numbers use N0
 * formatting with the current culture's grouping, so rank 1234 shows as 1,234 followed by the 位
 * suffix.
 */
using UnityEngine;

public class MultiQuestRankingDlgItem : MonoBehaviour
{

    public UILabel rankLabel;
    public UILabel nickLabel;
    public UILabel scoreLabel;
    public CardIcon cardIcon;

    private MultiQuestRankingDlg parentPanel;

    public void InitMultiQuestRankingDlgItem(MultiQuestRankingDlg parent, MultiRanking data)
    {
        parentPanel = parent;

        cardIcon.SetCardIcon(data);

        rankLabel.text = string.Format("{0:N0}位", data.ranking);
        scoreLabel.text = string.Format("{0:N0}点", data.score);
        nickLabel.text = data.nickName;
    }

}
