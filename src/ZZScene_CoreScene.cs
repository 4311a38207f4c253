/*
 * Startup scene. Awake removes the assigned debug tool and stamps the session; Start sets up
 * analytics, a 60 fps target and no screen sleep. It then goes on to the opening scene through
 * Invoke.
 */
using UnityEngine;

public class ZZScene_CoreScene : MonoBehaviour 
{
	#region UNITY_INSPECTOR
	public GameObject srDebugTool;
	#endregion
	
	GameObject ob;

	void Awake()
	{
		if (srDebugTool != null)
		{
			Destroy(srDebugTool);
			srDebugTool = null;
		}

		Singleton<UserinfoManager>.Instance.SessionTimeStamp ();
	}
	
	void Start()
	{
		Singleton<UserinfoManager>.Instance.InitAdbrixSetting ();
		Application.targetFrameRate = 60;
		Screen.sleepTimeout = (int)SleepTimeout.NeverSleep;

		Invoke("InvokeSceneMove", 0.0f);
	}

	void InvokeSceneMove()
	{
		Singleton<UserinfoManager>.Instance.AdbrixStartSesstion ();

		Singleton<SceneManager>.Instance.LoadScene (Define.SceneIndex.OPENING_SCENE, bLoadingUseEffect: true, fFadeTime: 0.15f, fFadeDelay: 0.0f);
	}
}
