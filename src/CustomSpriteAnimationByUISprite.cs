/*
 * Loops a UISprite through a list of sprite names, one step every animationChangeTime seconds, and
 * uses its own UISprite when none is assigned. Start shows the first name and advances
 * currentIndex to 1. The coroutine then shows the next name and wraps around, so three names play
 * 0, 1, 2, 0, 1 and so on.
 */
using System.Collections;
using UnityEngine;

public class CustomSpriteAnimationByUISprite : MonoBehaviour
{
	public string[] spriteAnimationNameList;

	private int currentIndex = 0;

	public UISprite targetSprite;

	public float animationChangeTime = 0.1f;

	void Start()
	{
		if (targetSprite == null)
		{
			targetSprite = GetComponent<UISprite>();
		}

		if (targetSprite == null)
		{
			Debug.LogError("target sprite is null");
			return;
		}

		if (spriteAnimationNameList != null && spriteAnimationNameList.Length > 0)
		{
			targetSprite.spriteName = spriteAnimationNameList[currentIndex++];
			StartCoroutine(SpriteAnimation());
		}
	}

	IEnumerator SpriteAnimation()
	{
		while (true)
		{
			yield return new WaitForSeconds(animationChangeTime);
			targetSprite.spriteName = spriteAnimationNameList[currentIndex++];
			if (currentIndex >= spriteAnimationNameList.Length)
			{
				currentIndex = 0;
			}
		}
	}
}
