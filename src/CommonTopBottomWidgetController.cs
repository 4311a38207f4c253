/*
 * Keeps one persistent top bar and bottom menu across scene loads. It turns both off on a fixed
 * set of scenes and on everywhere else. On each scene load every bottom scene-move button loses
 * its callback, so a scene that wants to intercept moves must install a new one through
 * SetSceneMoveItemCallback after loading.
 */
using UnityEngine;

public class CommonTopBottomWidgetController : Singleton<CommonTopBottomWidgetController>
{
    public CommonBottomSceneMoveItem[] SceneButtonList;
    public UISprite[] bottomSprites;
    public bool bTop = true;
    public bool bBottom = true;

    protected override void OnAwake()
    {
        DontDestroyOnLoad((CommonTopBottomWidgetController)this);
        if (bTop)
            transform.FindChild("CommonTopUserInfo").gameObject.SetActive(true);
        else
            transform.FindChild("CommonTopUserInfo").gameObject.SetActive(false);

        if (bBottom)
            transform.FindChild("CommonBottomMainMenu").gameObject.SetActive(true);
        else
            transform.FindChild("CommonBottomMainMenu").gameObject.SetActive(false);

        float chkScale = 0.5625f;
        // Bottom sprites are stretched by the screen's width/height ratio relative to 0.5625. For
        // example, 768x1024 gives 0.75, so width = 640 * 0.75 / 0.5625 = 853.33, which the cast
        // truncates to 853.
        float standardScale =(float) Screen.width / (float)Screen.height;
        foreach (UISprite sprite in bottomSprites)
        {
            sprite.width = (int)(640 * (standardScale / chkScale));
        }
    }

    void OnLevelWasLoaded(int index)
    {
        foreach (CommonBottomSceneMoveItem temp in SceneButtonList )
        {
            temp.SetSceneMoveCallback(null);
        }

        // Both widgets are switched together here, regardless of the bTop and bBottom flags used
        // at wake-up.
        if (IsDisableScene(Application.loadedLevelName))
        {
            transform.FindChild("CommonTopUserInfo").gameObject.SetActive(false);
            transform.FindChild("CommonBottomMainMenu").gameObject.SetActive(false);
        }
        else
        {
            transform.FindChild("CommonTopUserInfo").gameObject.SetActive(true);
            transform.FindChild("CommonBottomMainMenu").gameObject.SetActive(true);
        }
    }

    bool IsDisableScene(string levelName)
    {
        // These are exact, case-sensitive name matches; any other scene shows both bars.
        if (levelName == "CardEvolutionResultScene")
            return true;
        if (levelName == "GachaResultScene")
            return true;
        if (levelName == "Entrance")
            return true;

        if (levelName == "DataLoadingScene")
            return true;

        if (levelName == "OpeningMovie")
            return true;

        return false;
    }

    public void SetSceneMoveItemCallback(System.Action<System.Action> callback)
    {
        foreach (CommonBottomSceneMoveItem temp in SceneButtonList)
        {
            temp.SetSceneMoveCallback(callback);
        }
    }
}
