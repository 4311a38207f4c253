/*
 * Plays the shared button click effect each time this object receives OnClick.
 */
using UnityEngine;

public class CommonButtonOnClickSound : MonoBehaviour
{
	void OnClick()
	{
		Singleton<SoundManager>.Instance.PlayEffect("UI/btn_click");
	}

}
