using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Base of a scene's controller. It hands view messages to the view panels: every entry of a live
/// panel whose message name matches gets its method called on its target with the parameters.
/// </summary>
public class ZZScene : MonoBehaviour
{
	private static ZZScene instance_;

	public static ZZScene Instance
	{
		get
		{
			if (instance_ == null)
			{
				instance_ = (ZZScene)FindObjectOfType(typeof(ZZScene));
			}
			return instance_;
		}
	}

	public void BroadCastViewMessage(string message, Hashtable param)
	{
		foreach (ZZViewPanel panel in new List<ZZViewPanel>(ZZViewPanel.LivePanels))
		{
			if (panel == null || panel.MessageInformations == null)
			{
				continue;
			}
			foreach (ZZDefinition.ZZMessageInformation info in new List<ZZDefinition.ZZMessageInformation>(panel.MessageInformations))
			{
				if (info.MessageName == message && info.Target != null)
				{
					info.Target.SendMessage(info.MethodName, param, SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}
}
