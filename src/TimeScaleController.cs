using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Named requests on Time.timeScale: the latest request still standing sets the scale; with none, the
/// base scale (1, or what was forced) applies. A key requested twice needs two restores.
/// </summary>
public static class TimeScaleController
{
	private static readonly List<KeyValuePair<string, float>> requests_ = new List<KeyValuePair<string, float>>();
	private static float baseScale_ = 1.0f;

	public static void AddTimeScale(string key, float scale)
	{
		requests_.Add(new KeyValuePair<string, float>(key, scale));
		Apply();
	}

	public static void RestoreTimeScale(string key)
	{
		int index = requests_.FindLastIndex(r => r.Key == key);
		if (index >= 0)
		{
			requests_.RemoveAt(index);
		}
		Apply();
	}

	public static void RestoreAll()
	{
		requests_.Clear();
		baseScale_ = 1.0f;
		Apply();
	}

	/// <summary>Drops every request and makes the given scale the base.</summary>
	public static void ForceSetTimeScale(float scale)
	{
		requests_.Clear();
		baseScale_ = scale;
		Apply();
	}

	public static float GetTimeScale()
	{
		return Time.timeScale;
	}

	private static void Apply()
	{
		Time.timeScale = requests_.Count > 0 ? requests_[requests_.Count - 1].Value : baseScale_;
	}
}
