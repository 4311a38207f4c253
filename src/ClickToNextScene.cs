/*
 * On click, plays the button sound and loads the scene set in the inspector with its fade flag,
 * fade time and delay.
 */
using UnityEngine;

public class ClickToNextScene : MonoBehaviour
{
	public Define.SceneIndex Sceneindex;
	public bool bFaidAnimation = false;
	public float FaidTime = 0.15f;
	public float DelayTime = 0.0f;

	void OnClick()
	{
		Singleton<SoundManager>.Instance.PlayEffect("UI/btn_click");

		Singleton<SceneManager>.Instance.LoadScene(Sceneindex, bFaidAnimation, FaidTime, DelayTime);
	}
}
