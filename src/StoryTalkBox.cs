/*
 * Plays a queue of story dialogue lines in a dialog box. InitStoryTalkBox stores the list; unless
 * the first entry's Prefab is system, it loads that character prefab from an asset bundle, places
 * it under characterTransform and adds a slide-in tween before starting. StartAnimation plays the
 * tweens and, once the longest duration has passed in real time, shows the first line. Each time
 * the talk controller reports a line complete, the next line is shown and removed from the front
 * of the list. When the list is empty, the tweens play backwards and the dialog closes and raises
 * ok.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StoryTalkBox : DialogBase {
    public NpcController talkController;

    StoryTalkCharacter character;
    public Transform characterTransform;
    public UILabel nickNameLabel;

    List<ZZData_StoryTalk> storyTalkList = new List<ZZData_StoryTalk>();

    public List<UITweener> controlTweenList = new List<UITweener>();

    void Start() {
    }

    public void InitStoryTalkBox(List<ZZData_StoryTalk> dataList, string nickName) {
        if (dataList == null) {
            Debug.LogError("InitStoryTalkBox data list is null");
            return;
        }

        // The list is kept by reference, not copied, and NextStoryTalk removes lines from its
        // front, so the caller's list is emptied as the talk goes on.
        storyTalkList = dataList;

        // The callback is set before any line is shown, so every completed line drives the next
        // step.
        talkController.onCompelete = OnComplete;

        if (nickNameLabel != null) {
            nickNameLabel.text = nickName;
        }

        // With Prefab set to system, no character is loaded and no tween is added. Only tweens
        // already in controlTweenList play before the first line.
        if (storyTalkList[0].Prefab == "system") {
            StartAnimation();
            return;
        } else {
            string characterPath = "Assets/ABResource/_Resources/AB/StoryCharacter/" + storyTalkList[0].Prefab + ".prefab";
            AssetBundleManager.LoadSingleAssetbundle(characterPath,
                delegate(Dictionary<string, Object> dicObj, string error) {
                if (dicObj.Count > 0) {
                    // The asset is looked up under the same Prefab name that was used to build the
                    // bundle path.
                    GameObject characterObj = dicObj[storyTalkList[0].Prefab] as GameObject;
                    GameObject spriteObj = NGUITools.AddChild(characterTransform.gameObject, characterObj);

                    character = spriteObj.GetComponent<StoryTalkCharacter>();
                    character.SetEmotion(storyTalkList[0].Emotion);

                    TweenPosition twp = spriteObj.AddComponent<TweenPosition>();
                    TweenAnimatoinSetting(twp);
                    controlTweenList.Add((UITweener)twp);

                    StartAnimation();
                }
                else {
                    Debug.LogError("character prefab is null");
                }
            });
        }
    }

    /// <summary>
    /// Slides the character in over 0.2 s, starting 500 units off to the side it sits on and ending
    /// at local zero. It enters from the right when characterTransform has a positive x, otherwise
    /// from the left.
    /// </summary>
    void TweenAnimatoinSetting(TweenPosition tw) {
        tw.duration = 0.2f;
        if (characterTransform.localPosition.x > 0.0f) {
            tw.to = Vector3.zero;
            tw.from = Vector3.right * 500;
        } else {
            tw.to = Vector3.zero;
            tw.from = Vector3.left * 500;
        }

    }
    
    void OnComplete()
    {
        if (storyTalkList.Count == 0) {
            EndAnimation();
        } else {
            NextStoryTalk();
        }
    }

    void NextStoryTalk() {
        if (storyTalkList.Count == 0) {
            Debug.LogError("story data count 0");
            return;
        }

        // The first entry is shown and removed here, so the list holds only the lines not yet
        // shown.
        var talkData = storyTalkList[0];

        talkController.SetTalk(talkData.Msg, 0.0f);

        if (character != null) {
            character.SetEmotion(storyTalkList[0].Emotion);
        }

        storyTalkList.RemoveAt(0);
    }

    void StartAnimation() {
        // maxSpeed holds the longest tween duration, so the wait covers every tween. With no
        // tweens it stays 0, and the callback runs without waiting.
        float maxSpeed = 0.0f;
        foreach (UITweener tween in controlTweenList) {
            tween.ResetToBeginningCustom();
            tween.PlayForward();

            if (maxSpeed < tween.duration) {
                maxSpeed = tween.duration;
            }
        }

        StartCoroutine(WaitForRealTime(maxSpeed, OnStartAnimationComplete));
    }

    /// <summary>
    /// Adds RealTime.deltaTime rather than scaled time, so the wait still ends while Time.timeScale
    /// is 0. One frame passes before any time is counted.
    /// </summary>
    IEnumerator WaitForRealTime(float targettime, System.Action callback) {
        float time = 0f;
        while (time < targettime) {
            yield return 0;
            time += RealTime.deltaTime;
        }

        callback();
    }
    
    void EndAnimation() {
        float maxSpeed = 0.0f;
        foreach (UITweener tween in controlTweenList) {
            // Playing in reverse slides the character back out the way it came in.
            tween.PlayReverse();

            if (maxSpeed < tween.duration) {
                maxSpeed = tween.duration;
            }
        }

        StartCoroutine(WaitForRealTime(maxSpeed, OnEndAnimationComplete));
    }

    void OnStartAnimationComplete() {
        NextStoryTalk();
    }

    void OnEndAnimationComplete() {
        Close(false);
        OnButtonClick("ok");
    }

    public override void OnMaskClicked()
    {
    }

    /// <summary>
    /// Unlike the normal end, skipping closes at once, with no reverse tween and no ok event, and
    /// then calls the manager's Skip.
    /// </summary>
    public void OnSkip()
    {
        talkController.SkipTalk();

        Close(false);

        Singleton<StoryTalkManager>.Instance.Skip();
    }

    public override void OnBackButtonClickForAndroid()
    {
    }
}
