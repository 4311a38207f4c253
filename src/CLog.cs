using UnityEngine;

/// <summary>The game's log: each level goes to the engine's log of that level.</summary>
public static class CLog
{
	public enum LEVEL
	{
		NORMAL,
		WARNING,
		ERROR,
	}

	public static void Log(string msg, LEVEL level = LEVEL.NORMAL)
	{
		switch (level)
		{
		case LEVEL.WARNING:
			Debug.LogWarning(msg);
			break;
		case LEVEL.ERROR:
			Debug.LogError(msg);
			break;
		default:
			Debug.Log(msg);
			break;
		}
	}
}
