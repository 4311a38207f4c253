/*
 * Plays a click sound and loads the configured scene. If a callback is installed, it runs first
 * and decides when the load happens by invoking the continuation it is given.
 */
using UnityEngine;

public class CommonBottomSceneMoveItem : MonoBehaviour
{
    System.Action<System.Action> callback = null;
    public Define.SceneIndex Sceneindex;
    public bool bFaidAnimation = false;


    public void SetSceneMoveCallback(System.Action<System.Action> _callback)
    {
        callback = _callback;
    }

    void OnClick()
    {
        Singleton<SoundManager>.Instance.PlayEffect("UI/btn_click");

        if (callback == null)
        {
            OnFinish();
        }
        else
        {
            callback(OnFinish);
        }
    }

    void OnFinish()
    {
        Singleton<SceneManager>.Instance.LoadScene(Sceneindex, bFaidAnimation);
    }
}
