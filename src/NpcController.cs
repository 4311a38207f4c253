/*
 * Shows an NPC speech box that types queued lines one at a time with a typewriter effect and
 * optional emotion sprites. SetTalk cancels pending invokes, fills the queue and shows the box. If
 * the label still has no bitmap font, it first loads or fetches the quiz font, and then
 * TalkProcess shows the next line. After a line is typed, auto mode moves on after talkShowTime
 * seconds; otherwise a touch mark waits for a click. An empty queue hides the box and calls
 * onCompelete.
 */
using UnityEngine;
using System.Collections.Generic;

public class NpcController : MonoBehaviour {

    public GameObject talkBoxOb;
    public UILabel talkLabel;
    public TypewriterEffect typewriter;
    public GameObject touchMark;
    /// <summary>
    /// When true, lines move on by themselves after talkShowTime; when false, each line waits for a
    /// click.
    /// </summary>
    public bool bAutoTalkProcess = false;

    public System.Action onCompelete;
    private List<string> talkMessageList = new List<string>();
    public float talkShowTime = 2.0f;
    public UISprite emotionSprite;
    /// <summary>
    /// Used up together with talkMessageList, one emotion per line; once it runs out, the last
    /// sprite stays.
    /// </summary>
    private List<string> emotionList = new List<string>();
    // Use this for initialization
    void Start()
    {
        // typewriter must be assigned before Start so the finish handler can be registered.
        EventDelegate.Add(typewriter.onFinished, OnTypeWriteFinish);
    }

    void OnTypeWriteFinish()
    {
        if(bAutoTalkProcess == true)
        {
            // Invoked by method name; the next SetTalk cancels it through CancelInvoke.
            Invoke("TalkProcess", talkShowTime);
        }
        else
        {
            touchMark.SetActive(true);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // collider 関連の処理
        if((talkBoxOb != null) && (collider2D != null))
        {
            // The 2D collider follows the talk box, so clicks only register while the box is
            // visible; toggling only on a mismatch avoids setting it every frame.
            if((talkBoxOb.activeSelf == true) && (collider2D.enabled == false))
            {
                collider2D.enabled = true;
            }
            else if ((talkBoxOb.activeSelf == false) && (collider2D.enabled == true))
            {
                collider2D.enabled = false;
            }
        }
    }

    public void SetEmotion(List<string> emotion)
    {
        // Keeps the caller's list itself; TalkProcess removes entries from it as lines are shown.
        emotionList = emotion;
    }

    public void SetTalk(string talk, float delay = 0.0f)
    {
        /// talkの使われ方を見ていると上書きする場合もありそうなので
        CancelInvoke();

        if (talkBoxOb != null)
        {
            talkBoxOb.SetActive(true);
        }
        
        talkMessageList.Clear();
        // A single line replaces the whole queue.
        talkMessageList.Add(talk);

        /// フォント設定のために画像ロードを行ったらOnFontLoadCompleteまで呼ばれない仕組みを作る
        if (talkLabel.bitmapFont == null)
        {
            if (Singleton<IngameResourceManager>.Instance.GetQuizFont() == null)
            {
                // On the font-loading path TalkProcess is scheduled only by OnFontLoadComplete, so
                // the delay argument is not used.
                Singleton<IngameResourceManager>.Instance.LoadFont(OnFontLoadComplete);
            }
            else
            {
                OnFontLoadComplete();
            }
        }
        else
        {
            Invoke("TalkProcess", delay);
        }
    }

    /*　複数ターンのセリフを喋らせる場合にはこちらを使用する
     * 
     */
    public void SetTalk(List<string> talkList, float delay = 0.0f)
    {
        /// talkの使われ方を見ていると上書きする場合もありそうなので
        CancelInvoke();

        if (talkBoxOb != null)
        {
            talkBoxOb.SetActive(true);
        }

        // The caller's list becomes the queue and is emptied as lines are shown.
        talkMessageList = talkList;

        /// フォント設定のために画像ロードを行ったらOnFontLoadCompleteまで呼ばれない仕組みを作る
        if (talkLabel.bitmapFont == null)
        {
            if (Singleton<IngameResourceManager>.Instance.GetQuizFont() == null)
            {
                Singleton<IngameResourceManager>.Instance.LoadFont(OnFontLoadComplete);
            }
            else
            {
                OnFontLoadComplete();
            }
        }
        else
        {
            Invoke("TalkProcess", delay);
        }
    }

    private void OnFontLoadComplete()
    {
        // The loaded font object must have a UIFont component; assigning it means later SetTalk
        // calls skip the font step.
        talkLabel.bitmapFont = Singleton<IngameResourceManager>.Instance.GetQuizFont().GetComponent<UIFont>();
        Invoke("TalkProcess", 0.0f);       
    }

    private void TalkProcess()
    {
        touchMark.SetActive(false);

        if(talkMessageList.Count > 0)
        {
            string message = talkMessageList[0];
            // Turns literal backslash-n sequences into real line breaks, so "a\\nb" is shown on
            // two lines.
            message = message.Replace("\\n", "\n");

            typewriter.SetText(message);
            talkMessageList.RemoveAt(0);
            if (emotionList != null && emotionList.Count > 0)
            {
                SetEmotion(emotionList[0]);
                emotionList.RemoveAt(0);
            }
        }
        else
        {
            // Queue empty: clears the text, hides the box and signals completion.
            typewriter.SetText(string.Empty);

            if (talkBoxOb != null)
            {
                talkBoxOb.SetActive(false);
            }

            if(onCompelete != null)
            {
                onCompelete();
            }
        }
    }

    void SetEmotion(string emotion)
    {
        if (emotionSprite == null) return;

        // A null or empty emotion resets the sprite to "default".
        if (string.IsNullOrEmpty(emotion))
        {
            emotionSprite.spriteName = "default";
            return;
        }

        switch(emotion)
        {
            case "smile":
            case "sad":
            case "surprised":
            case "default":
            case "angry":
            case "doubt":
            case "eyeclose":
            case "cry":
            case "laugh":
                emotionSprite.spriteName = emotion;
                break;
            default:
                // Names not listed log an error and fall back to the default sprite.
                Debug.LogError("emotion is invalid");
                emotionSprite.spriteName = "default";
                break;
        }
    }

    void OnClick()
    {
        Singleton<SoundManager>.Instance.PlayEffect("UI/popup_view", false);

        // A click while typing finishes the line at once and shows the touch mark; a click after
        // typing has finished moves to the next line.
        if (typewriter.IsActive() == false)
        {
            NextTalk();
        }
        else
        {
            typewriter.Skip();
            touchMark.SetActive(true);
        }
    }

    public void SkipTalk()
    {
        typewriter.Skip();
        touchMark.SetActive(true);
    }

    public void NextTalk()
    {
        TalkProcess();
    }
}
