/*
 * Base for UI panels that slide in and out with NGUI tweeners and chain to one another. Showing
 * plays tweenList forward and hiding plays it backward. A delayed Invoke after the longest tween
 * duration runs the completion step. Hide completion shows the next panel, returns to the previous
 * one on back, or loads a scene, and then deactivates this panel. The Escape key is turned into a
 * press of a BackButton child, and subclasses hook in through the virtual On* methods.
 */
using UnityEngine;

public class TweenAnimatorBasePanel : MonoBehaviour
{
    public UITweener[] tweenList;
    public UITweener[] tweenListForSceneOutProcess;
    
    /// <summary>
    /// previousPanel is the panel to return to on back; nextTargetPanel is shown once the hide
    /// animation ends.
    /// </summary>
    TweenAnimatorBasePanel previousPanel;
    TweenAnimatorBasePanel nextTargetPanel;

    Define.SceneIndex nextSceneIndex;

    bool bBack = false;
    bool bNextScene = false;


    virtual protected void OnShowPanel()
    {

    }

    public void ShowPanel(TweenAnimatorBasePanel _previousPanel = null)
    {
        gameObject.SetActive(true);
        OnShowPanel();

        previousPanel = _previousPanel;

        PlayForword();
    }

    /// <summary>
    /// Used when returning, so the stored previousPanel is kept and the back chain can continue.
    /// </summary>
    void ShowPanelFromPreviousPanel()
    {
        gameObject.SetActive(true);
        OnShowPanel();

        PlayForword();
    }

    public void HidePanel(TweenAnimatorBasePanel _nextTargetPanel = null)
    {
        nextTargetPanel = _nextTargetPanel;
        PlayReverse();
    }

    public void BackButtonClick()
    {
        Singleton<SoundManager>.Instance.PlayEffect("UI/btn_click");
        bBack = true;
        HidePanel(null);
    }

    /// <summary>
    /// The flag must be set before BackButtonClick so that PlayReverse also reverses
    /// tweenListForSceneOutProcess.
    /// </summary>
    public void OnClickForNextScene(Define.SceneIndex sceneindex)
    {
        bNextScene = true;
        nextSceneIndex = sceneindex;
        BackButtonClick();
    }

    void InvokeHideAnimationComplete()
    {
        if (nextTargetPanel != null)
        {
            nextTargetPanel.ShowPanel(this);
        }

        if (bBack == true)
        {
            if (previousPanel != null)
            {
                previousPanel.ShowPanelFromPreviousPanel();
            }

            OnBackComplete();
            bBack = false;
        }

        if (bNextScene == true)
        {
            // After the scene load request, the hide hook and deactivation below still run.
            Singleton<SceneManager>.Instance.LoadScene(nextSceneIndex, false);
        }

        OnHideComplete();

        gameObject.SetActive(false);
    }

    virtual protected void OnHideComplete()
    {

    }

    virtual protected void OnBackComplete()
    {

    }

    virtual protected void OnShowComplete()
    {

    }
    
    void InvokeShowAnimationComplete()
    {
        OnShowComplete();
    }

    /// <summary>
    /// Returns the longest duration among the tweeners, or 0 for an empty list; e.g. durations 0.3
    /// and 0.5 give 0.5.
    /// </summary>
    float ExcuteTweenForward(UITweener[] list)
    {
        float maxValue = 0.0f;

        foreach (UITweener tweener in list)
        {
            if (maxValue < tweener.duration)
            {
                maxValue = tweener.duration;
            }

            tweener.PlayForward();
        }

        return maxValue;
    }

    float ExcuteTweenReverse(UITweener[] list)
    {
        float maxValue = 0.0f;

        foreach (UITweener tweener in list)
        {
            if (maxValue < tweener.duration)
            {
                maxValue = tweener.duration;
            }

            tweener.PlayReverse();
        }
        return maxValue;
    }

    void PlayForword()
    {
        float time = 0.0f;

        time = ExcuteTweenForward(tweenList);

        if (bNextScene == true)
        {
            float chkTime = ExcuteTweenForward(tweenListForSceneOutProcess);
            time = time > chkTime ? time : chkTime;
        }

        // Invoke finds the completion method by its name string, so the string and the method name
        // must stay in step.
        Invoke("InvokeShowAnimationComplete", time);
    }

    void PlayReverse()
    {
        float time = 0.0f;
        time = ExcuteTweenReverse(tweenList);

        if (bNextScene == true)
        {
            float chkTime = ExcuteTweenReverse(tweenListForSceneOutProcess);
            time = time > chkTime ? time : chkTime;
        }

        Invoke("InvokeHideAnimationComplete", time);
    }


    public virtual void OnBackButtonClickForAndroid()
    {
        // Escape is ignored during tutorials, while any dialog is open, while a back or scene move
        // is already running, and while the network loading or notice web view objects exist.
        if (Singleton<TutorialManager>.IsExist() && Singleton<TutorialManager>.Instance.IsTutorialMode())
        {
            return;
        }

        if (Singleton<DialogManager>.Instance.GetDialogCount() > 0)
        {
            return;
        }

        if (bBack == true || bNextScene == true)
        {
            return;
        }

        GameObject netObj = GameObject.Find("NetworkLoading");
        GameObject webObj = GameObject.Find("WebViewUI_Notice");

        if (netObj != null || webObj != null)
        {
            return;
        }


        // A root panel with no previous panel moves scenes through its BackButton; a nested panel
        // clicks its BackButton to go back.
        if (previousPanel == null)
        {
            FindBackButtonForSceneMove(transform);
        }
        else
        {
            FindBackButtonForPreviousPanel(transform);
        }
    }

    void FindBackButtonForSceneMove(Transform parent)
    {
        if (parent == null)
        {
            return;
        }

        // The search stops at the first level that has a direct child named BackButton. Otherwise
        // it descends into every child, so separate branches can each yield a match.
        Transform target = parent.FindChild("BackButton");

        if (target == null)
        {
            for (int i = 0; i < parent.childCount; i++)
            {
                FindBackButtonForSceneMove(parent.GetChild(i));
            }

            return;
        }

        ClickToNextSceneForTweenBasePanel clickNextScene = target.GetComponent<ClickToNextSceneForTweenBasePanel>();
        if (clickNextScene != null)
        {
            clickNextScene.OnClick();
        }
    }

    void FindBackButtonForPreviousPanel(Transform parent)
    {
        if (parent == null)
        {
            return;
        }

        Transform target = parent.FindChild("BackButton");

        if (target == null)
        {
            for (int i = 0; i < parent.childCount; i++)
            {
                FindBackButtonForPreviousPanel(parent.GetChild(i));
            }

            return;
        }

        UIButton clickButton;
        
        if ((clickButton = target.GetComponent<UIButton>()) != null && clickButton.isEnabled)
        {
            EventDelegate.Execute(clickButton.onClick);
            UICamera.selectedObject = null;
        }
    }

    protected virtual void Update()
    {
        //뒤로가기 버튼 인식
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            OnBackButtonClickForAndroid();
        }
    }
}
