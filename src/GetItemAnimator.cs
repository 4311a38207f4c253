/*
 * Plays a pooled pickup popup made of an "icon" child and a "text" child. On every spawn it puts
 * both back to their starting pose and then tweens them upward while they grow and fade. When the
 * text tween completes, the object despawns itself. On despawn its tweens are killed, so a reused
 * instance starts clean.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;

public class GetItemAnimator : MonoBehaviour {

	tk2dSprite textSprite;
	tk2dSprite iconSprite;

	Vector3 originalLocalPosIcon;
	Vector3 originalLocalPosText;
	
	Vector3 originalLocalScaleIcon;
	Vector3 originalLocalScaleText;
	
	void OnSpawned()
	{
		// The child lookups and starting pose are cached once, on the first spawn. Later spawns
		// reuse them.
		if (textSprite == null) {
			textSprite = transform.FindChild ("text").GetComponent<tk2dSprite> ();
			
			originalLocalPosText = textSprite.transform.localPosition;
			originalLocalScaleText = textSprite.transform.localScale;
		}
			
		if (iconSprite == null) {
			iconSprite = transform.FindChild ("icon").GetComponent<tk2dSprite> ();
			
			originalLocalPosIcon = iconSprite.transform.localPosition;
			originalLocalScaleIcon = iconSprite.transform.localScale;
		}
		
		Play ();
	}
	
	void Play()
	{
		// The tween targets below are computed from the current values. Without this reset, a
		// reused instance would compound its growth, reaching 1.6 × 1.6 = 2.56 times the scale on
		// its second run.
		iconSprite.transform.localPosition = originalLocalPosIcon;
		textSprite.transform.localPosition = originalLocalPosText;
		
		iconSprite.transform.localScale = originalLocalScaleIcon;
		textSprite.transform.localScale = originalLocalScaleText;
		
		iconSprite.color = Color.white;
		textSprite.color = Color.white;
		
		float duration = 0.65f;
		
		HOTween.To (iconSprite.transform, duration, new TweenParms()
		.Prop ("localScale", iconSprite.transform.localScale * 1.6f)
		.Prop ("localPosition", iconSprite.transform.localPosition + Vector3.up * 20f)
		.Ease (EaseType.Linear));
		
		HOTween.To (iconSprite, duration, new TweenParms()
		.Prop ("color", new Color (1, 1, 1, 0))
		.Ease (EaseType.EaseInExpo));
		
		float duration2 = 1.0f;
		
		HOTween.To (textSprite.transform, duration2, new TweenParms()
		.Prop ("localScale", textSprite.transform.localScale * 1.2f)
		.Prop ("localPosition", textSprite.transform.localPosition + Vector3.up * 80f)
		.Ease (EaseType.Linear)
		.OnComplete (gameObject, "SelfDestroy"));
		
		// The text fades over 0.9 s, so it is fully transparent before the 1.0 s move finishes and
		// triggers the despawn.
		HOTween.To (textSprite, duration2 - 0.1f, new TweenParms()
		.Prop ("color", new Color (1, 1, 1, 0))
		.Ease (EaseType.EaseInExpo));
	}
	
	void SelfDestroy()
	{
		Singleton<IngameResourceManager>.Instance.Despawn (transform);
	}
	
	void OnDespawned()
	{
		HOTween.Kill (iconSprite.transform);
		HOTween.Kill (textSprite.transform);
		
		HOTween.Kill (iconSprite);
		HOTween.Kill (textSprite);
	}
}
