/*
 * Relays button phases to ZZScene.Instance through SendMessage, using the message name configured
 * for down, up, release or click. Each phase has two variants: the plain one passes buttonIndex as
 * an int and the Str one passes buttonStrIndex as a string, both read from the
 * ZZTk2d_ButtonWithIndexSender on the same GameObject.
 */
using UnityEngine;

public class ZZTk2d_ButtonEventController : MonoBehaviour 
{
	public string downMessage = string.Empty;
	public string upMessage = string.Empty;
	public string releaseMessage = string.Empty;
	public string clickMessage = string.Empty;
	
	public void OnDownButtonEvent()
	{
		// GetComponent runs on every call; if the sibling component is absent it returns null and
		// the field access throws. DontRequireReceiver only suppresses the error when no method of
		// that name exists.
		ZZScene.Instance.SendMessage(downMessage, GetComponent<ZZTk2d_ButtonWithIndexSender>().buttonIndex,SendMessageOptions.DontRequireReceiver);
	}
	
	public void OnDownStrButtonEvent()
	{
		ZZScene.Instance.SendMessage(downMessage, GetComponent<ZZTk2d_ButtonWithIndexSender>().buttonStrIndex,SendMessageOptions.DontRequireReceiver);
	}
	
	public void OnUpButtonEvent()
	{
		ZZScene.Instance.SendMessage(upMessage, GetComponent<ZZTk2d_ButtonWithIndexSender>().buttonIndex,SendMessageOptions.DontRequireReceiver);
	}
	
	public void OnUpStrButtonEvent()
	{
		ZZScene.Instance.SendMessage(upMessage, GetComponent<ZZTk2d_ButtonWithIndexSender>().buttonStrIndex,SendMessageOptions.DontRequireReceiver);
	}
	
	public void OnReleaseButtonEvent()
	{
		ZZScene.Instance.SendMessage(releaseMessage, GetComponent<ZZTk2d_ButtonWithIndexSender>().buttonIndex,SendMessageOptions.DontRequireReceiver);
	}
	
	public void OnReleaseStrButtonEvent()
	{
		ZZScene.Instance.SendMessage(releaseMessage, GetComponent<ZZTk2d_ButtonWithIndexSender>().buttonStrIndex,SendMessageOptions.DontRequireReceiver);
	}
	
	public void OnClickButtonEvent()
	{
		ZZScene.Instance.SendMessage(clickMessage, GetComponent<ZZTk2d_ButtonWithIndexSender>().buttonIndex,SendMessageOptions.DontRequireReceiver);
	}
	
	public void OnClickStrButtonEvent()
	{
		ZZScene.Instance.SendMessage(clickMessage, GetComponent<ZZTk2d_ButtonWithIndexSender>().buttonStrIndex,SendMessageOptions.DontRequireReceiver);
	}
}
