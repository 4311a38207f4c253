using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The in-game root: shakes its transform around its resting position, for hits, explosions and the
/// "ShakeRoot" view message.
/// </summary>
public class ZZVRP_Root : ZZViewPanel
{
	public override List<ZZDefinition.ZZMessageInformation> MessageInformations
	{
		get
		{
			if (null == messageInformations)
			{
				messageInformations = new List<ZZDefinition.ZZMessageInformation>();
				messageInformations.Add(new ZZDefinition.ZZMessageInformation("ShakeRoot", "ShakeRoot", gameObject));
			}
			return messageInformations;
		}
		set
		{
			base.MessageInformations = value;
		}
	}

	private Vector3 restPosition_;
	private bool shaking_ = false;

	/// <summary>The message's "power" and "time" when given, else the shake of a hit on the player.</summary>
	public void ShakeRoot(Hashtable parameter)
	{
		float power = parameter != null && parameter.ContainsKey("power") ? (float)parameter["power"] : 0.6f;
		float time = parameter != null && parameter.ContainsKey("time") ? (float)parameter["time"] : 0.5f;
		ShakeRootByPower(power, time);
	}

	/// <summary>Random offsets up to power, fading out over time.</summary>
	public void ShakeRootByPower(float power, float time)
	{
		StartShake(ShakeProcess(power, time, 0f));
	}

	/// <summary>A swing of the given wavelength (seconds per period), fading out over time.</summary>
	public void ShakeRootByShakeEffectObject(float power, float time, float wavelength)
	{
		StartShake(ShakeProcess(power, time, wavelength));
	}

	private void StartShake(IEnumerator process)
	{
		if (shaking_)
		{
			StopAllCoroutines();
			transform.localPosition = restPosition_;
		}
		restPosition_ = transform.localPosition;
		shaking_ = true;
		StartCoroutine(process);
	}

	private IEnumerator ShakeProcess(float power, float time, float wavelength)
	{
		float elapsed = 0f;
		while (elapsed < time)
		{
			float strength = power * (1f - elapsed / time);
			Vector3 offset;
			if (wavelength > 0f)
			{
				float swing = Mathf.Sin(elapsed / wavelength * Mathf.PI * 2f) * strength;
				offset = new Vector3(swing, swing * 0.5f, 0f);
			}
			else
			{
				offset = new Vector3(Random.Range(-strength, strength), Random.Range(-strength, strength), 0f);
			}
			transform.localPosition = restPosition_ + offset;
			yield return null;
			elapsed += Time.deltaTime;
		}
		transform.localPosition = restPosition_;
		shaking_ = false;
	}
}
