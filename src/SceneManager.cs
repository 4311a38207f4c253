using UnityEngine;
using System.Collections;

/// <summary>
/// Moves between the scenes of Define.SceneIndex, whose values are the scenes' build indices. With
/// bLoadingUseEffect it waits fFadeDelay, fades the screen to black over fFadeTime, loads the scene and
/// fades back in; the fade runs in real time, so a paused game still changes scene. While locked, loads
/// are ignored.
/// </summary>
public class SceneManager : Singleton<SceneManager>
{
	private bool lock_ = false;
	private UITexture fadeTexture_;

	protected override void OnAwake()
	{
		base.OnAwake();
		DontDestroyOnLoad(this);
	}

	public void LoadScene(Define.SceneIndex scene, bool bLoadingUseEffect = true, float fFadeTime = 0.15f, float fFadeDelay = 0.0f)
	{
		if (lock_)
		{
			CLog.Log("SceneManager is locked: " + scene + " is not loaded", CLog.LEVEL.WARNING);
			return;
		}
		StopAllCoroutines();
		StartCoroutine(LoadProcess(scene, bLoadingUseEffect, fFadeTime, fFadeDelay));
	}

	public void Lock()
	{
		lock_ = true;
	}

	public void UnLock()
	{
		lock_ = false;
	}

	public bool IsLock()
	{
		return lock_;
	}

	public Define.SceneIndex GetCurrentSceneIndex()
	{
		return (Define.SceneIndex)Application.loadedLevel;
	}

	private IEnumerator LoadProcess(Define.SceneIndex scene, bool useEffect, float fadeTime, float fadeDelay)
	{
		yield return StartCoroutine(WaitRealTime(fadeDelay));
		if (useEffect)
		{
			yield return StartCoroutine(Fade(0f, 1f, fadeTime));
		}
		Application.LoadLevel((int)scene);
		// The scene is replaced at the end of this frame.
		yield return null;
		if (useEffect)
		{
			yield return StartCoroutine(Fade(1f, 0f, fadeTime));
		}
	}

	private IEnumerator WaitRealTime(float seconds)
	{
		float end = Time.realtimeSinceStartup + seconds;
		while (Time.realtimeSinceStartup < end)
		{
			yield return null;
		}
	}

	/// <summary>A black full-screen texture over everything, from one alpha to the other.</summary>
	private IEnumerator Fade(float from, float to, float time)
	{
		if (fadeTexture_ == null)
		{
			GameObject ob = new GameObject("Fade");
			ob.transform.parent = transform;
			fadeTexture_ = ob.AddComponent<UITexture>();
			fadeTexture_.color = new Color(0f, 0f, 0f, from);
			fadeTexture_.depth = 1000;
		}
		float start = Time.realtimeSinceStartup;
		float t = 0f;
		while (t < 1f)
		{
			t = time > 0f ? Mathf.Clamp01((Time.realtimeSinceStartup - start) / time) : 1f;
			fadeTexture_.alpha = Mathf.Lerp(from, to, t);
			yield return null;
		}
	}
}
