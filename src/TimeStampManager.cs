using UnityEngine;
using System.Collections.Generic;

/// <summary>Named time stamps kept across scenes, and the real seconds passed since each.</summary>
public class TimeStampManager : Singleton<TimeStampManager>
{
	private readonly Dictionary<string, float> stamps_ = new Dictionary<string, float>();

	protected override void OnAwake()
	{
		base.OnAwake();
		DontDestroyOnLoad(this);
	}

	public bool IsContainTimeStamp(string key)
	{
		return stamps_.ContainsKey(key);
	}

	public void TimeStamp(string key)
	{
		stamps_[key] = Time.realtimeSinceStartup;
	}

	public float GetElapsedTimeBySec(string key)
	{
		float stamp;
		return stamps_.TryGetValue(key, out stamp) ? Time.realtimeSinceStartup - stamp : 0f;
	}
}
