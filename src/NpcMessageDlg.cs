/*
 * Plays an NPC's talk lines, with optional emotions. When the NPC reports completion, the dialog
 * passes "ok" to OnButtonClick and closes; mask taps and the Android back button are ignored.
 */
using UnityEngine;
using System.Collections.Generic;

public class NpcMessageDlg : DialogBase
{
	public NpcController npc;
	
	public void InitNpcMessageDlg(List<string> msgList,List<string> emotion=null)
	{
		npc.SetTalk(msgList,0f);
		if( emotion != null )
		{
			npc.SetEmotion(emotion);
		}
		npc.onCompelete = OnComplete;
	}
	
	void OnComplete()
	{
		OnButtonClick("ok");
		Close();
	}
	
	public override void OnMaskClicked()
	{
		// NOTHING
	}
	
	public override void OnBackButtonClickForAndroid()
	{
		// NOTHING
	}
}
