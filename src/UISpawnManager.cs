/*
 * Spawns floating combat text from a pool. Damage numbers and custom labels rise, fade and return
 * to the pool; warning marks attach to a target and despawn after a given time. Each label runs in
 * its own coroutine. It spawns at the hit point with random sideways jitter and sets text and
 * colours one frame later. For one second it rises while fading out during the second half, then
 * it is reparented and despawned.
 */
using System.Collections;
using UnityEngine;

public class UISpawnManager : Singleton<UISpawnManager>
{
	public Color elementFireColor;

	public Color elementWaterColor;

	public Color elementWindColor;

	public float damageNormalSize = 0.8f;

	public float damageWeekSize = 0.7f;

	public void DamageLabel(Vector3 pos, int damage, int elementResult, bool critical, ZZGameDefine.ElementType elementType)
	{
		StartCoroutine(CoroutineDamageLabel(pos, damage, elementResult, critical, elementType));
	}

	public void CustomLabel(Vector3 pos, string text, Color color, float size = 0.7f)
	{
		StartCoroutine(CoroutineLabel(pos, text, color, size));
	}

	private IEnumerator CoroutineDamageLabel(Vector3 pos, int damage, int elementResult, bool critical, ZZGameDefine.ElementType elementType)
	{
		GameObject damageLabel;
		TweenScale tween;
		// Element result 1 or a critical hit uses the critical prefab and keeps its own scale
		// tween. Result -1 gets the smaller weak size, and anything else gets the normal size.
		if (elementResult == 1 || critical)
		{
			damageLabel = Singleton<IngameResourceManager>.Instance.Spawn("Label - CriticalDamage").gameObject;
			// A random x offset of up to 30 either way spreads out numbers from hits at the same
			// spot.
			damageLabel.transform.position = pos + new Vector3(Random.Range(-30f, 30f), 0f, -50f);
			tween = damageLabel.GetComponent<TweenScale>();
		}
		else if (elementResult == -1)
		{
			damageLabel = Singleton<IngameResourceManager>.Instance.Spawn("Label - Damage").gameObject;
			damageLabel.transform.position = pos + new Vector3(Random.Range(-30f, 30f), 0f, -50f);
			tween = damageLabel.GetComponent<TweenScale>();
			tween.from = Vector3.one * damageWeekSize;
			tween.to = Vector3.one * damageWeekSize;
		}
		else
		{
			damageLabel = Singleton<IngameResourceManager>.Instance.Spawn("Label - Damage").gameObject;
			damageLabel.transform.position = pos + new Vector3(Random.Range(-30f, 30f), 0f, -50f);
			tween = damageLabel.GetComponent<TweenScale>();
			tween.from = Vector3.one * damageNormalSize;
			tween.to = Vector3.one * damageNormalSize;
		}
		// The critical image is parented to the label and named "image", so the lookup below finds
		// it and fades it along with the text.
		Transform criticalImage = null;
		if (critical)
		{
			criticalImage = Singleton<IngameResourceManager>.Instance.SpawnDirectFromResource("UI/CriticalImageForLabel");
			criticalImage.parent = damageLabel.transform;
			criticalImage.name = "image";
			criticalImage.localPosition = new Vector3(0f, 0f, 10f);
			criticalImage.localScale = Vector3.one;
			criticalImage.eulerAngles = new Vector3(0f, 0f, Random.Range(-45f, 45f));
		}
		damageLabel.transform.localScale = Vector3.one;
		// The text mesh is set up one frame after spawning; if the label no longer exists by then,
		// the coroutine stops.
		yield return null;
		tk2dTextMesh textMesh;
		if (damageLabel != null)
		{
			textMesh = damageLabel.GetComponent<tk2dTextMesh>();
			// Only fire, water and wind tint color2; other element types keep whatever color2 the
			// pooled object already had.
			switch (elementType)
			{
			case ZZGameDefine.ElementType.Fire:
				textMesh.color2 = elementFireColor;
				break;
			case ZZGameDefine.ElementType.Water:
				textMesh.color2 = elementWaterColor;
				break;
			case ZZGameDefine.ElementType.Wind:
				textMesh.color2 = elementWindColor;
				break;
			}
		}
		else
			yield break;
		textMesh.color = Color.white;
		textMesh.text = string.Empty + damage;
		float _time = 0f;
		if (tween != null)
		{
			tween.ResetToBeginning();
			tween.PlayForward();
		}
		tk2dSprite subImage = null;
		if (damageLabel.transform.FindChild("image") != null)
		{
			subImage = damageLabel.transform.FindChild("image").GetComponent<tk2dSprite>();
			subImage.color = Color.white;
		}
		while (_time < 1f && damageLabel != null)
		{
			_time += Time.deltaTime;
			damageLabel.transform.localPosition += new Vector3(0f, 100f * Time.deltaTime / 1f, 0.01f);
			// Fading starts at 0.5 s and alpha drops by 2 per second. Starting from 1, it reaches
			// about 0 just as _time hits 1 and the loop ends.
			if (_time > 0.5f)
			{
				Color addColor = new Color(0f, 0f, 0f, (0f - 1f) * Time.deltaTime * 2f);
				textMesh.color += addColor;
				textMesh.color2 += addColor;
				if (subImage != null)
				{
					subImage.color += addColor;
				}
			}
			yield return null;
		}
		// The label goes back under the resource manager's first child and the critical image
		// under the manager itself, each before being despawned.
		damageLabel.transform.parent = Singleton<IngameResourceManager>.Instance.transform.GetChild(0);
		Singleton<IngameResourceManager>.Instance.Despawn(damageLabel.transform);
		if (criticalImage != null)
		{
			criticalImage.parent = Singleton<IngameResourceManager>.Instance.transform;
			Singleton<IngameResourceManager>.Instance.Despawn(criticalImage);
		}
	}

	/// <summary>
	/// Follows the same lifecycle as a damage label, but with caller-supplied text, tint and scale
	/// and no critical image.
	/// </summary>
	private IEnumerator CoroutineLabel(Vector3 pos, string text, Color color, float customSize = 0.7f)
	{
		GameObject label = Singleton<IngameResourceManager>.Instance.Spawn("Label - Damage").gameObject;
		label.transform.position = pos + new Vector3(Random.Range(-30f, 30f), 0f, -50f);
		TweenScale tween = label.GetComponent<TweenScale>();
		tween.from = Vector3.one * customSize;
		tween.to = Vector3.one * customSize;
		label.transform.localScale = Vector3.one;
		yield return null;
		tk2dTextMesh textMesh;
		if (label != null)
		{
			textMesh = label.GetComponent<tk2dTextMesh>();
			textMesh.color2 = color;
		}
		else
			yield break;
		textMesh.color = Color.white;
		textMesh.text = text;
		float _time = 0f;
		if (tween != null)
		{
			tween.ResetToBeginning();
			tween.PlayForward();
		}
		while (_time < 1f && label != null)
		{
			_time += Time.deltaTime;
			label.transform.localPosition += new Vector3(0f, 100f * Time.deltaTime / 1f, 0.01f);
			if (_time > 0.5f)
			{
				Color addColor = new Color(0f, 0f, 0f, (0f - 1f) * Time.deltaTime * 2f);
				textMesh.color += addColor;
				textMesh.color2 += addColor;
			}
			yield return null;
		}
		label.transform.parent = Singleton<IngameResourceManager>.Instance.transform.GetChild(0);
		Singleton<IngameResourceManager>.Instance.Despawn(label.transform);
	}

	/// <summary>
	/// Places the mark 50 units back and 20 up from the parent's origin at unit scale; the pool
	/// despawns it after the given time in seconds.
	/// </summary>
	public void WarringMark(Transform parent, float time)
	{
		Transform warningMark = Singleton<IngameResourceManager>.Instance.SpawnDirectFromResource("Ingame/WarringMark");
		warningMark.parent = parent;
		warningMark.transform.localScale = Vector3.one;
		warningMark.transform.localPosition = Vector3.zero + Vector3.back * 50f + Vector3.up * 20f;
		Singleton<IngameResourceManager>.Instance.DespawnByTime(warningMark, time);
	}
}
