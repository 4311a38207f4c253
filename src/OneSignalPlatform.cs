/*
 * Declares the operations a push-notification platform backend supplies: log levels, registration,
 * sending, reading and deleting tags, pause handling, id lookup, and passing a received
 * notification's JSON to a callback. GetTags and IdsAvailable return nothing, so their results
 * must reach callers by another route.
 */
using System.Collections.Generic;

public interface OneSignalPlatform {
	void SetLogLevel(OneSignal.LOG_LEVEL logLevel, OneSignal.LOG_LEVEL visualLevel);
	void RegisterForPushNotifications();
	void SendTag(string tagName, string tagValue);
	void SendTags(IDictionary<string, string> tags);
	void GetTags();
	void DeleteTag(string key);
	void DeleteTags(IList<string> keys);
	void OnApplicationPause(bool paused);
	void IdsAvailable();
	void FireNotificationReceivedEvent(string jsonString, OneSignal.NotificationReceived notificationReceived);
}
