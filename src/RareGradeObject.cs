using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// Shows a rarity grade as a row of stars, one copy of starPrefab per grade point, as children of
/// this object in order (the last child is the highest star).
///
/// With center the row is centred on this object; without it the row starts here and runs to the
/// right, each star in the middle of its cell, so a row of n cells spans 0 to n * GetCellWidth().
/// scale enlarges both the stars and their spacing.
///
/// starPrefab may be a child of this object used as a template: it is kept hidden and is never
/// cleared.
/// </summary>
public class RareGradeObject : MonoBehaviour
{
	/// <summary>One star, a UISprite.</summary>
	public GameObject starPrefab;
	/// <summary>Distance between star centres at scale 1, in pixels.</summary>
	public float cellWidth = 40f;
	/// <summary>Most stars shown; equipment rows may be set to ZZGameDefine.EquipStarMaxCnt.</summary>
	public int maxCount = ZZGameDefine.ChaStarMaxCnt;

	private float currentScale = 1f;

	/// <summary>Shows grade stars; grade 0 shows none.</summary>
	public void InitGrade(int grade, bool center = false, float scale = 1f)
	{
		ClearChildItem();
		currentScale = scale;

		int count = ClampGrade(grade);
		for (int i = 0; i < count; i++)
		{
			AddStar(i, count, center);
		}
	}

	/// <summary>Shows oldGrade stars, then the stars up to newGrade pop in one after another.</summary>
	public void InitGradeAnimation(int newGrade, int oldGrade)
	{
		ClearChildItem();
		currentScale = 1f;

		int newCount = ClampGrade(newGrade);
		int oldCount = Mathf.Min(ClampGrade(oldGrade), newCount);
		for (int i = 0; i < newCount; i++)
		{
			GameObject star = AddStar(i, newCount, false);
			if (i >= oldCount)
			{
				Vector3 size = star.transform.localScale;
				star.transform.localScale = Vector3.zero;
				HOTween.To(star.transform, 0.4f, new TweenParms()
					.Prop("localScale", size)
					.Delay(0.5f + 0.3f * (i - oldCount))
					.Ease(EaseType.EaseOutBack));
			}
		}
	}

	/// <summary>Removes the stars.</summary>
	public void ClearChildItem()
	{
		List<Transform> stars = new List<Transform>();
		foreach (Transform child in transform)
		{
			if (starPrefab != null && child == starPrefab.transform)
			{
				// The template stays, hidden.
				child.gameObject.SetActive(false);
				continue;
			}
			stars.Add(child);
		}

		foreach (Transform star in stars)
		{
			// Taken out at once, so childCount and GetChild only see the new stars before the
			// old ones are destroyed at the end of the frame.
			HOTween.Kill(star);
			star.gameObject.SetActive(false);
			star.parent = null;
			Destroy(star.gameObject);
		}
	}

	/// <summary>Distance between star centres in this object's space, at the scale last shown.</summary>
	public float GetCellWidth()
	{
		return cellWidth * currentScale;
	}

	private int ClampGrade(int grade)
	{
		return Mathf.Clamp(grade, 0, Mathf.Max(0, maxCount));
	}

	private GameObject AddStar(int index, int count, bool center)
	{
		GameObject star = NGUITools.AddChild(gameObject, starPrefab);
		star.name = "star_" + (index + 1);
		star.SetActive(true);

		float cell = GetCellWidth();
		float x = center ? (index - (count - 1) * 0.5f) * cell : (index + 0.5f) * cell;
		star.transform.localPosition = new Vector3(x, 0f, 0f);
		star.transform.localScale = Vector3.one * currentScale;
		return star;
	}
}
