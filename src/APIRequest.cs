/*
 * Base for API requests; construction fills in the device id and a fixed platform value.
 */
using UnityEngine;

public abstract class APIRequest
{
	public string DeviceId;
	public string Platform;
	public APIRequest()
	{
        DeviceId = Singleton<UserinfoManager>.Instance.DeviceUid;
        Platform = "android";
	}
}
