/*
 * Makes a pooled sprite blink. On spawn it resets to opaque white and loops a 0.2 s yoyo fade to
 * transparent forever. That tween is killed on despawn, so reused instances don't stack tweens.
 */
using Holoville.HOTween;
using UnityEngine;

public class WarringMark : MonoBehaviour
{
	public tk2dSprite tkSprite;

	private void Start()
	{
		if (tkSprite == null)
		{
			tkSprite = GetComponent<tk2dSprite>();
		}
	}

	private void OnSpawned()
	{
		if (tkSprite == null)
		{
			tkSprite = GetComponent<tk2dSprite>();
		}
		tkSprite.color = Color.white;
		HOTween.To(tkSprite, 0.2f, new TweenParms().Prop("color", new Color(1f, 1f, 1f, 0f)).Ease(EaseType.EaseInExpo)
			.Loops(-1, LoopType.Yoyo));
	}

	private void OnDespawned()
	{
		HOTween.Kill(tkSprite);
	}
}
