// Stand-in for the OneSignal push SDK: only the nested types that OneSignalPlatform names; nothing is called.
using System.Collections.Generic;

public class OneSignal
{
	public enum LOG_LEVEL
	{
		NONE,
		FATAL,
		ERROR,
		WARN,
		INFO,
		DEBUG,
		VERBOSE
	}

	public delegate void NotificationReceived(string message, Dictionary<string, object> additionalData, bool isActive);
}
