/*
 * Sends sendMessage to ZZScene.Instance on click with an int, long or string argument, so the
 * receiving method's parameter must match whichever OnClick variant the button invokes.
 */
using UnityEngine;

public class ZZTk2d_ButtonWithIndexSender : MonoBehaviour 
{
	public int buttonIndex = 0;
	public long buttonLongIndex = 0;
	public string buttonStrIndex = string.Empty;
	public string sendMessage = string.Empty;
	
	public void OnClickButton()
	{
		ZZScene.Instance.SendMessage(sendMessage, buttonIndex, SendMessageOptions.DontRequireReceiver);	
	}
	
	public void OnClickLongButton()
	{
		ZZScene.Instance.SendMessage(sendMessage, buttonLongIndex, SendMessageOptions.DontRequireReceiver);	
	}
	
	public void OnClickStrButton()
	{
		ZZScene.Instance.SendMessage(sendMessage, buttonStrIndex, SendMessageOptions.DontRequireReceiver);	
	}
}
