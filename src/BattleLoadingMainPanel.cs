/*
 * Prepares for a battle and then opens the in-game scene. Start clears the atlas cache and sets up
 * in-game sounds. Multi quests (category 2) load character icons before the in-game resources;
 * other quests load the resources directly. The slider follows the manager's reported progress
 * each frame. When loading completes, quiz data is cached and the scene loads.
 */
using UnityEngine;

public class BattleLoadingMainPanel : MonoBehaviour
{
	public UISlider progressSlider;

	public UITexture background;

	private void Start()
	{
		progressSlider.value = 0f;
		Singleton<AtlasManagerForNGUI>.Instance.ClearCache();
		Singleton<SoundManager>.Instance.CommonInGameSoundCacheSetting();
		if (Singleton<GlobalDataManager>.Instance.CurrentQuestCategory == 2)
		{
			Singleton<AtlasManagerForNGUI>.Instance.LoadAtlas(AtlasManagerForNGUI.ATLAS_ENUM.CHARACTER_ICON, CharacterIconLoadCompleteForMulti);
		}
		else
		{
			Singleton<IngameResourceManager>.Instance.StartLoadIngameResourceAll(OnIngameResourceComplete);
		}
	}

	private void CharacterIconLoadCompleteForMulti()
	{
		Singleton<IngameResourceManager>.Instance.StartLoadIngameResourceAll(OnIngameResourceComplete);
	}

	private void Update()
	{
		// At 60 fps the lerp factor is about 0.83. Mathf.Lerp clamps it to 1, so at 50 fps or
		// slower the bar jumps straight to the reported progress.
		progressSlider.value = Mathf.Lerp(progressSlider.value, Singleton<IngameResourceManager>.Instance.progressValue, Time.deltaTime * 50f);
	}

	private void OnIngameResourceComplete()
	{
		Singleton<QuizDataManager>.Instance.CacheQuizData();
		Singleton<SceneManager>.Instance.LoadScene(Define.SceneIndex.INGAME_SCENE, true, 0.15f, 0f);
	}
}
