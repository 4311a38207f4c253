/*
 * Plays the story dialogue for a map and stage as a chain of dialog boxes while a 0.3 time scale
 * is registered under the "story_talk" key. StoryTalkStart filters the lines and opens the first
 * box; each box's callback either opens the next box or removes the time scale and calls the
 * completion callback. TalkProcess packs consecutive lines that share prefab and talk type into
 * one box, and currentStoryIndex marks where the next group starts. Skip moves that index to the
 * end of the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class StoryTalkManager : Singleton<StoryTalkManager> {

    public List<ZZData_StoryTalk> currentStoryList = new List<ZZData_StoryTalk>();
    int currentStoryIndex = 0;
    StoryTalkBox currentStoryTalkBox;
    System.Action onComplete;

    public void StoryTalkStart(int mapid, int stageid, System.Action callback)
    {
        // Registered before the empty-list check, so the empty path has to remove it again.
        TimeScaleController.AddTimeScale("story_talk", 0.3f);
        onComplete = callback;
        currentStoryIndex = 0;

        currentStoryList = ZZDataContainer.Instance.storyTalkList.FindAll(x => x.MapId == mapid && x.StageId == stageid);

        // With no lines the slowdown is removed and the callback is called at once.
        if(!CheckExistStoryList(currentStoryList))
        {
            Debug.LogError("story is null");
            TimeScaleController.RestoreTimeScale("story_talk");
            if (onComplete != null)
                onComplete();
            return;
        }
        TalkProcess();
    }

    /// <summary>
    /// Does not close the open dialog box; its later close finds no lines left and no callback to call.
    /// </summary>
    public void Skip()
    {
            Debug.Log("Story Skip");

        // An index at Count sends the later box callback down the finished path; clearing
        // onComplete before calling it keeps the callback from running twice.
        currentStoryIndex = currentStoryList.Count;
        System.Action callback = onComplete;
        onComplete = null;
        TimeScaleController.RestoreTimeScale("story_talk");
            if (callback != null)
                callback();
    }

    void TalkProcess()
    {
        if(currentStoryList.Count <= currentStoryIndex)
            return;

        string prefabName = string.Empty;
        switch(currentStoryList[currentStoryIndex].TalkType)
        {
            case "default_left":
                prefabName = "StoryTalkBoxLeft";
                break;
            case "default_right":
                prefabName = "StoryTalkBoxRight";
                break;
            case "system":
                prefabName = "StoryTalkBoxSystem";
                break;
            default:
                // Unknown talk types are logged and shown in the right-side box.
                Debug.LogError("talk type is invalid");
                prefabName = "StoryTalkBoxRight";
                break;
        }

        currentStoryTalkBox = 
            Singleton<DialogManager>.Instance.AddDialog(prefabName, string.Empty, OnTalkBoxCallback, Dialog.Option.NONE)
            .GetComponent<StoryTalkBox>();

        List<ZZData_StoryTalk> sentenceList = new List<ZZData_StoryTalk>();
        string prefab = currentStoryList[currentStoryIndex].Prefab;
        string talktype = currentStoryList[currentStoryIndex].TalkType;
        // The nickname comes from the first line of the group only.
        string nickname = currentStoryList[currentStoryIndex].NickName;

        // Stays true only when the loop reaches the end of the list without a break.
        bool normalLastSentence = true;
        for (int i = currentStoryIndex; i< currentStoryList.Count; ++i)
        {
            currentStoryIndex = i;
            if(prefab != currentStoryList[i].Prefab)
            {
                normalLastSentence = false;
                break;
            }
            if(talktype != currentStoryList[i].TalkType)
            {
                normalLastSentence = false;
                break;
            }
            sentenceList.Add(currentStoryList[i]);
        }

        if (normalLastSentence)
            currentStoryIndex++;
        currentStoryTalkBox.InitStoryTalkBox(sentenceList, nickname);
    }

    public bool CheckExistStoryList(List<ZZData_StoryTalk> list)
    {
        if(null == list || list.Count == 0)
        {
            return false;   
        }

        return true;
    }


    public bool IsStoryExist(int mapid,int stageid)
    {
        List<ZZData_StoryTalk> list = ZZDataContainer.Instance.storyTalkList.FindAll(x => x.MapId == mapid && x.StageId == stageid);

        return CheckExistStoryList(list);
    }

    void OnTalkBoxCallback(string name)
    {
        // Reached after Skip too, which removes the time scale a second time with onComplete
        // already null.
        if (currentStoryList.Count <= currentStoryIndex)
        {
            TimeScaleController.RestoreTimeScale("story_talk");
            Debug.Log("talk process complete");
            if (onComplete != null)
                onComplete();
        }
        else
        {
            TalkProcess();
        }
    }
}
