/*
 * Shows a loading bar after a battle: the slider eases toward 0.6 while all atlases load, then
 * toward 1 once loading completes, and the lobby scene is requested a single time, as soon as the
 * bar passes 0.99.
 */
using UnityEngine;

public class BattleEndLoadingMainPanel : MonoBehaviour
{
	public UISlider progressSlider;

	private float targetValue;

	private bool bLoadScene;

	private void Start()
	{
		targetValue = 0.6f;
		Singleton<AtlasManagerForNGUI>.Instance.LoadAtlasAll(OnComplete);
	}

	private void OnComplete()
	{
		targetValue = 1f;
	}

	private void Update()
	{
		progressSlider.value = Mathf.Lerp(progressSlider.value, targetValue, Time.deltaTime * 50f);
		if (!bLoadScene && progressSlider.value > 0.99f)
		{
			bLoadScene = true;
			Singleton<SceneManager>.Instance.LoadScene(Define.SceneIndex.MAIN_LOBBY_SCENE, true, 0.15f, 0f);
		}
	}
}
