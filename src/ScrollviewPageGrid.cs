using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The page marks under a paged scroll view: one mark per page (each active child of pageGrid), in a
/// row centred on this object, the mark of the page its UICenterOnChild centres on lit.
///
/// markPrefab may be a child of this object used as a template: it is kept hidden and not counted.
/// </summary>
public class ScrollviewPageGrid : MonoBehaviour
{
	/// <summary>The scroll view's grid; each active child is a page.</summary>
	public UIGrid pageGrid;
	/// <summary>One page mark, a UISprite.</summary>
	public GameObject markPrefab;
	/// <summary>Distance between mark centres, in pixels.</summary>
	public float markSpacing = 30f;
	public Color onColor = Color.white;
	public Color offColor = new Color(1f, 1f, 1f, 0.35f);

	private readonly List<GameObject> marks = new List<GameObject>();
	private UICenterOnChild center;
	private GameObject centeredPage;
	private bool bInit;

	/// <summary>Lays out one mark per page of pageGrid; call after the pages are added.</summary>
	public void InitScrollviewPageGrid()
	{
		ClearMarks();

		List<Transform> pages = GetPages();
		for (int i = 0; i < pages.Count; i++)
		{
			GameObject mark = NGUITools.AddChild(gameObject, markPrefab);
			mark.name = "page_" + (i + 1);
			mark.SetActive(true);
			mark.transform.localPosition = new Vector3((i - (pages.Count - 1) * 0.5f) * markSpacing, 0f, 0f);
			marks.Add(mark);
		}

		center = pageGrid != null ? pageGrid.GetComponent<UICenterOnChild>() : null;
		centeredPage = center != null ? center.centeredObject : null;
		bInit = true;
		UpdateMarks();
	}

	private void Update()
	{
		if (!bInit || center == null)
		{
			return;
		}

		if (center.centeredObject != centeredPage)
		{
			centeredPage = center.centeredObject;
			UpdateMarks();
		}
	}

	private List<Transform> GetPages()
	{
		List<Transform> pages = new List<Transform>();
		if (pageGrid == null)
		{
			return pages;
		}

		foreach (Transform child in pageGrid.GetChildList())
		{
			if (child.gameObject.activeSelf)
			{
				pages.Add(child);
			}
		}
		return pages;
	}

	// Lights the mark of the centred page; with none centred yet, the first.
	private void UpdateMarks()
	{
		List<Transform> pages = GetPages();
		int current = 0;
		for (int i = 0; i < pages.Count; i++)
		{
			if (centeredPage != null && pages[i].gameObject == centeredPage)
			{
				current = i;
				break;
			}
		}

		for (int i = 0; i < marks.Count; i++)
		{
			UISprite sprite = marks[i].GetComponent<UISprite>();
			if (sprite != null)
			{
				sprite.color = i == current ? onColor : offColor;
			}
		}
	}

	private void ClearMarks()
	{
		if (markPrefab != null && markPrefab.transform.parent == transform)
		{
			markPrefab.SetActive(false);
		}

		foreach (GameObject mark in marks)
		{
			if (mark != null)
			{
				mark.SetActive(false);
				mark.transform.parent = null;
				Destroy(mark);
			}
		}
		marks.Clear();
	}
}
