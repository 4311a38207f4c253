/*
 * Runs the opening scene. It plays the opening music when forced or at tutorial step 1; otherwise
 * it hides the panel and moves to the entrance scene after half a second. A touch or a skip also
 * loads the entrance scene.
 */
using UnityEngine;

public class OpeningMainPanel : MonoBehaviour {
    public UIPanel rootObject;

    void Start()
    {
        if (Singleton<GlobalDataManager>.Instance.bForceOpening || Singleton<UserinfoManager>.Instance.GetTutorialStep() == 1)
        {
            Singleton<SoundManager>.Instance.PlayBgmFromResource("bgm_opening");
        }
        else
        {
            rootObject.GetComponent<Animator>().speed = 0;
            rootObject.alpha = 0;
            Invoke("InvokeSceneMove", 0.5f);
        }
    }

    private void InvokeSceneMove()
    {
        Singleton<SceneManager>.Instance.LoadScene(Define.SceneIndex.ENTRANCE_SCENE , false , 0.15f);
    }

	public void OnTouchScreen() 
	{
        Singleton<SceneManager>.Instance.LoadScene(Define.SceneIndex.ENTRANCE_SCENE , false , 0.15f);
	}

    public void OnClickSkip()
    {
        // Same scene load as a touch, except that the second argument is true.
        Singleton<SceneManager>.Instance.LoadScene(Define.SceneIndex.ENTRANCE_SCENE , true , 0.15f);
    }
	
}
