/*
 * Builds the final multiplayer ranking dialog. It adds the local player's row plus one row per
 * entry and sorts opponents by result score, highest first. Ranks are then handed out, with the
 * local player placed just before the first opponent they tie or beat. Rows are renamed to their
 * ranks, the grid orders them through SortFunc, and the dialog fades in.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class IngameMultiResultRankingPanel : DialogBase
{
	public GameObject itemPrefab;

	public GameObject itemPrefabMe;

	public UIGrid grid;

	private IngameMultiResultRankItem myRankItem;

	private List<IngameMultiResultRankItem> otherPlayers = new List<IngameMultiResultRankItem>();

	/// <summary>
	/// Left empty, so a click on the mask does nothing here.
	/// </summary>
	public override void OnMaskClicked()
	{
	}

	public void InitIngameMultiResult(List<MULTI_QUEST_ENTRY_PLAYER_DATA> entryPlayerList, int myScore)
	{
		int index = 1;
		myRankItem = NGUITools.AddChild(grid.gameObject, itemPrefabMe).GetComponent<IngameMultiResultRankItem>();
		myRankItem.InitMyIngameMultiResultRankItem(index++);
		foreach (MULTI_QUEST_ENTRY_PLAYER_DATA entryPlayer in entryPlayerList)
		{
			GameObject itemObject = NGUITools.AddChild(grid.gameObject, itemPrefab);
			IngameMultiResultRankItem item = itemObject.GetComponent<IngameMultiResultRankItem>();
			otherPlayers.Add(item);
			item.InitIngameMultiResultRankItem(index++, entryPlayer);
		}
		otherPlayers.Sort((IngameMultiResultRankItem a, IngameMultiResultRankItem b) => b.GetData().GetResultScore() - a.GetData().GetResultScore());
		bool myRankSet = false;
		int rank = 1;
		for (int i = 0; i < otherPlayers.Count; i++)
		{
			if (!(myRankItem == otherPlayers[i]))
			{
				// Example: opponents at 500 and 300 with my score 300 give ranks 1 (500), 2 (me)
				// and 3 (300), because a tie puts the local player first.
				if (!myRankSet && myScore >= otherPlayers[i].GetData().GetResultScore())
				{
					myRankItem.UpdateResultScore(rank++, myScore);
					myRankSet = true;
				}
				otherPlayers[i].UpdateResultScore(rank++, otherPlayers[i].GetData().GetResultScore());
			}
		}
		if (!myRankSet)
		{
			// Reached when every opponent outscored the local player, who then takes the last
			// rank.
			myRankItem.UpdateResultScore(rank, myScore);
		}
		grid.onCustomSort = SortFunc;
		grid.repositionNow = true;
		GetComponent<TweenAlpha>().PlayForward();
	}

	private int SortFunc(Transform a, Transform b)
	{
		// A name that fails to parse counts as 0 and sorts first.
		int.TryParse(a.name, out int rankA);
		int.TryParse(b.name, out int rankB);
		return rankA - rankB;
	}
}
