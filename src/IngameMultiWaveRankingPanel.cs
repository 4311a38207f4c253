/*
 * Shows the ranking between waves of a multiplayer quest. InitWaveRanking builds the local row and
 * one row per entry, then hides the panel. Each ShowWaveRanking call re-sorts opponents by that
 * wave's score and assigns ranks, placing the local player before the first opponent they tie or
 * beat. It then fades in, reorders the grid after 1.5 s, and scrolls to the local row 0.5 s later.
 * HidePanel fades out and deactivates.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class IngameMultiWaveRankingPanel : MonoBehaviour
{
	private TweenAlpha tweenAlpha;

	public GameObject itemPrefab;

	public GameObject itemPrefabMe;

	public UIGrid grid;

	private IngameMultiWaveRankItem myRankItem;

	private int currentWave;

	private List<IngameMultiWaveRankItem> otherPlayers = new List<IngameMultiWaveRankItem>();

	public void InitWaveRanking(List<MULTI_QUEST_ENTRY_PLAYER_DATA> entryPlayerList)
	{
		int index = 1;
		myRankItem = NGUITools.AddChild(grid.gameObject, itemPrefabMe).GetComponent<IngameMultiWaveRankItem>();
		myRankItem.InitMyIngameMultiWaveRankItem(index++);
		foreach (MULTI_QUEST_ENTRY_PLAYER_DATA entryPlayer in entryPlayerList)
		{
			GameObject itemObject = NGUITools.AddChild(grid.gameObject, itemPrefab);
			IngameMultiWaveRankItem item = itemObject.GetComponent<IngameMultiWaveRankItem>();
			otherPlayers.Add(item);
			item.InitIngameMultiWaveRankItem(index++, entryPlayer);
		}
		grid.onCustomSort = SortFunc;
		grid.repositionNow = true;
		// Hiding is delayed 0.1 s, leaving the grid active long enough to act on the reposition
		// request.
		Invoke("AutoDeactive", 0.1f);
	}

	private int SortFunc(Transform a, Transform b)
	{
		int.TryParse(a.name, out int rankA);
		int.TryParse(b.name, out int rankB);
		return rankA - rankB;
	}

	public void ShowWaveRanking(int wave, int myScore)
	{
		currentWave = wave;
		base.gameObject.SetActive(true);
		if (tweenAlpha == null)
		{
			tweenAlpha = GetComponent<TweenAlpha>();
		}
		// At wave 0 the order from initialisation is kept.
		if (currentWave > 0)
		{
			otherPlayers.Sort((IngameMultiWaveRankItem a, IngameMultiWaveRankItem b) => b.GetData().GetWaveScore(wave) - a.GetData().GetWaveScore(wave));
		}
		bool myRankSet = false;
		int rank = 1;
		for (int i = 0; i < otherPlayers.Count; i++)
		{
			if (!(myRankItem == otherPlayers[i]))
			{
				if (!myRankSet && myScore >= otherPlayers[i].GetData().GetWaveScore(wave))
				{
					myRankItem.UpdateMyWaveScore(rank++, myScore);
					myRankSet = true;
				}
				otherPlayers[i].UpdateWaveScore(rank++, wave);
			}
		}
		if (!myRankSet)
		{
			myRankItem.UpdateMyWaveScore(rank, myScore);
		}
		tweenAlpha.PlayForward();
		Invoke("InvokeGridRepositon", 1.5f);
	}

	private void InvokeGridRepositon()
	{
		grid.repositionNow = true;
		Invoke("InvokeCenterOn", 0.5f);
	}

	private void InvokeCenterOn()
	{
		CenterOn(myRankItem.transform);
	}

	private void CenterOn(Transform target)
	{
		UIScrollView scrollView = grid.transform.parent.GetComponent<UIScrollView>();
		Vector3[] worldCorners = scrollView.panel.worldCorners;
		// Corners 0 and 2 are opposite corners of the panel, so their midpoint is its centre.
		Vector3 panelCenter = (worldCorners[2] + worldCorners[0]) * 0.5f;
		if (target != null && scrollView != null && scrollView.panel != null)
		{
			Transform cachedTransform = scrollView.panel.cachedTransform;
			Vector3 targetLocal = cachedTransform.InverseTransformPoint(target.position);
			Vector3 centerLocal = cachedTransform.InverseTransformPoint(panelCenter);
			// Offset is how far the row sits from the panel centre in the panel's local space.
			// Moving the panel by minus this offset brings the row to the centre.
			Vector3 offset = targetLocal - centerLocal;
			if (!scrollView.canMoveHorizontally)
			{
				offset.x = 0f;
			}
			if (!scrollView.canMoveVertically)
			{
				offset.y = 0f;
			}
			offset.z = 0f;
			Vector3 localPosition = cachedTransform.localPosition - offset;
			// The target y is clamped to 0 at the low end and to half the content height minus 0.4
			// cells at the high end. Example: 5 rows of 80 give a cap of 200 - 32 = 168.
			float contentHeight = (float)grid.transform.childCount * grid.cellHeight;
			float halfHeight = contentHeight * 0.5f;
			if (localPosition.y < 0f)
			{
				localPosition.y = 0f;
			}
			else if (localPosition.y > halfHeight - grid.cellHeight * 0.4f)
			{
				localPosition.y = halfHeight - grid.cellHeight * 0.4f;
			}
			Debug.Log(localPosition);
			// SpringPanel eases the scroll panel to the clamped position at strength 15.
			SpringPanel.Begin(scrollView.panel.cachedGameObject, localPosition, 15f);
		}
	}

	public void HidePanel()
	{
		if (base.gameObject.activeSelf)
		{
			tweenAlpha.PlayReverse();
			// Deactivation waits 1 s so the reverse fade can play.
			Invoke("AutoDeactive", 1f);
		}
	}

	private void AutoDeactive()
	{
		base.gameObject.SetActive(false);
	}
}
