/*
 * Base for the popups. Start plays an opening tween chosen by aniType, and SetDialog stores the
 * depth, name, comment, callback and option flags; OnButtonClick hands button names to that
 * callback. Close runs once and restores the time scale if the dialog stopped it. It then either
 * destroys the object at once or plays a closing tween whose finish handler notifies DialogManager
 * and destroys it. Mask taps, the Android back button and the Escape key all lead to Close, gated
 * by the outside-close flag and the close flag.
 */
using UnityEngine;

public class DialogBase : MonoBehaviour {

    public virtual void Start()
    {
        // Any unlisted value falls back to the scale tween, as ReverseAnimation does, so opening
        // and closing stay paired.
        switch (aniType)
        {
            case AnimationType.SCALE:
                ScaleAnimationForward();
                break;

            case AnimationType.LEFT_TO_RIGHT:
                HorizonAnimationForward(false);
                break;

            case AnimationType.RIGHT_TO_LEFT:
                HorizonAnimationForward(true);
                break;

            case AnimationType.NONE:

                break;

            default:
                ScaleAnimationForward();
                break;
        }        
    }

    private void ReverseAnimation()
    {
        switch (aniType)
        {
            case AnimationType.SCALE:
                ScaleAnimationReverse();
                break;

            case AnimationType.LEFT_TO_RIGHT:
                HorizonAnimationReverse(false);
                break;

            case AnimationType.RIGHT_TO_LEFT:
                HorizonAnimationReverse(true);
                break;

            case AnimationType.NONE:

                break;

            default:
                ScaleAnimationReverse();
                break;
        }        
    }

    #region Animation
    public enum AnimationType
    {
        SCALE,
        RIGHT_TO_LEFT,
        LEFT_TO_RIGHT,
        NONE,
    }
    public AnimationType aniType = AnimationType.SCALE;

    /// <summary>
    /// When bDirLeft is true the dialog starts 1000 units to the right and slides to the origin
    /// (RIGHT_TO_LEFT); when false it starts at -1000 (LEFT_TO_RIGHT). Each call adds a new
    /// TweenPosition, and ignoreTimeScale keeps it running while the time scale is stopped.
    /// </summary>
    private void HorizonAnimationForward( bool bDirLeft    )
    {
        if (bDirLeft == true)
        {
            TweenPosition com = this.gameObject.AddComponent<TweenPosition>();
            if (com != null)
            {
                com.animationCurve = DialogSetting.Instance.startAniCurveForTweenPos_;
                com.duration = 0.2f;
                com.from = new Vector3(1000f, 0f, 0f);
                com.to = new Vector3(0f, 0f, 0f);
                com.ignoreTimeScale = true;
                com.Play();
            }
        }
        else
        {

            TweenPosition com = this.gameObject.AddComponent<TweenPosition>();
            if (com != null)
            {
                com.animationCurve = DialogSetting.Instance.startAniCurveForTweenPos_;
                com.duration = 0.2f;
                com.from = new Vector3(-1000f, 0f, 0f);
                com.to = new Vector3(0f, 0f, 0f);
                com.ignoreTimeScale = true;
                com.Play();
            }
        }
    }

    /// <summary>
    /// Mirrors the opening slide by moving from the origin out to +1000 or -1000; its finish
    /// handler is what notifies DialogManager and destroys the dialog.
    /// </summary>
    private void HorizonAnimationReverse(bool bDirLeft)
    {

        if (bDirLeft == true)
        {
            TweenPosition com = this.gameObject.AddComponent<TweenPosition>();
            if (com != null)
            {
                com.animationCurve = DialogSetting.Instance.endAniCurveForTweenPos_;
                com.duration = 0.2f;
                com.from = new Vector3(0f, 0f, 0f);
                com.to = new Vector3(1000f, 0f, 0f);
                com.ignoreTimeScale = true;


                com.SetOnFinished(new EventDelegate.Callback(this.OnCompleteCloseAnimaition));
                com.Play();
            }
        }

        else
        {
            TweenPosition com = this.gameObject.AddComponent<TweenPosition>();
            if (com != null)
            {
                com.animationCurve = DialogSetting.Instance.endAniCurveForTweenPos_;
                com.duration = 0.2f;
                com.from = new Vector3(0f, 0f, 0f);
                com.to = new Vector3(-1000f, 0f, 0f);
                com.ignoreTimeScale = true;


                com.SetOnFinished(new EventDelegate.Callback(this.OnCompleteCloseAnimaition));
                com.Play();
            }
        }        
    }

    /// <summary>
    /// Grows from 0.7 to full scale over 0.2 seconds, independent of the time scale.
    /// </summary>
    private void ScaleAnimationForward()
    {
        TweenScale com = this.gameObject.AddComponent<TweenScale>();
        if (com != null)
        {
            com.animationCurve = DialogSetting.Instance.startAniCurve_;
            com.duration = 0.2f;
            com.from = new Vector3(0.7f, 0.7f, 0.7f);
            com.to = new Vector3(1.0f, 1.0f, 1.0f);
            com.updateTable = true;
            com.ignoreTimeScale = true;
            com.Play();
        }
    }

    /// <summary>
    /// Closing scale tween; as with the slides, the dialog is destroyed only when the finish
    /// callback runs.
    /// </summary>
    private void ScaleAnimationReverse()
    {
        TweenScale com = this.gameObject.AddComponent<TweenScale>();
        if (com != null)
        {
            com.animationCurve = DialogSetting.Instance.endAniCurve_;
            com.duration = 0.2f;
            com.from = new Vector3(0.6f, 0.6f, 0.6f);
            com.to = new Vector3(1.0f, 1.0f, 1.0f);
            com.ignoreTimeScale = true;
            com.SetOnFinished(new EventDelegate.Callback(this.OnCompleteCloseAnimaition));
            com.Play();
        }
    }
    #endregion

    public int DlgDepth
    {
        get { return this.depth_; }
    }

    public string DlgName
    {
        get { return this.name_; }
    }

    /// <summary>
    /// The label is overwritten only when it is assigned and comment is non-null, so a null comment
    /// keeps whatever text the prefab holds.
    /// </summary>
    public void SetDialog(int depth, string name, string comment, DialogCallback callback, Dialog.Option option)
    {
        depth_ = depth;
        name_ = name;
        this.comment_ = comment;
        this.dialogCallback_ = callback;
        this.option_ = option;

        if (this.commentLabel_ != null && comment != null)
        {
            this.commentLabel_.text = "[431b00]" + this.comment_;
        }
    }

    /// <summary>
    /// Receives the pressed button's name; callers compare it with strings such as "yes" and "no".
    /// </summary>
    public delegate void DialogCallback(string buttonName);
    protected DialogCallback dialogCallback_;

    [SerializeField]
    protected UILabel commentLabel_;

    protected int depth_;
    protected string name_;
    protected string comment_;

    protected Dialog.Option option_;

    /// <summary>
    /// Unlike SetDialog, this writes the label even when comment is null.
    /// </summary>
    public virtual void SetComment(string comment)
    {
        this.comment_ = comment;

        if (this.commentLabel_ != null)
        {
            this.commentLabel_.text = "[431b00]" + comment;
        }
    }

    /// <summary>
    /// Set by the first Close so that repeated requests, such as a button close followed by a mask
    /// tap, are ignored; the back-button handler checks it too.
    /// </summary>
    protected bool bCloseFlag_ = false;
    public virtual void Close(bool bAnimation = true)
    {
        if (bCloseFlag_ == true)
        {
            return;
        }

        bCloseFlag_ = true;

        // NO_TAIL_ANIM overrides the caller and forces immediate destruction.
        if ((option_ & Dialog.Option.NO_TAIL_ANIM) == Dialog.Option.NO_TAIL_ANIM)
        {
            bAnimation = false;
        }

        // A dialog opened with STOP_TIME_SCAIL restores the time scale under the "dialog" key as
        // soon as closing begins, before any tween.
        if ((option_ & Dialog.Option.STOP_TIME_SCAIL) == Dialog.Option.STOP_TIME_SCAIL)
        {
            TimeScaleController.RestoreTimeScale("dialog");
        }

        if (bAnimation == true)
        {
            // Disables the BoxCollider2D on direct children only, so buttons can't be pressed
            // again while the closing tween plays; grandchildren are not visited.
            for (int i = 0; i < transform.childCount; i++)
            {
                var child = transform.GetChild(i).gameObject;

                var collider = child.GetComponent<BoxCollider2D>();
                if (collider != null)
                {
                    collider.enabled = false;
                }
            }

            //アニメーション中に他の処理によって止まった場合に復帰できないためここでチェックする
            if ( TimeScaleController.GetTimeScale() == 0.0f )
            {
                GameObject.DestroyObject(this.gameObject);
                Singleton<DialogManager>.Instance.OnNotifyCloseDialog(gameObject);
            }
            else
            {
                ReverseAnimation();
            }
        }
        else
        {
            // Unity defers destruction to the end of the frame, so gameObject is still valid when
            // the manager is notified.
            Singleton<DialogManager>.Instance.OnNotifyCloseDialog(gameObject);
            GameObject.DestroyObject(this.gameObject);
        }
    }

    /// <summary>
    /// Forwards the name to the callback given in SetDialog; with no callback, the press does
    /// nothing here.
    /// </summary>
    public virtual void OnButtonClick(string buttonName)
    {
        // 親クラスとしての部分はここに書く
        // （詳細は継承先のOnButtonClick参照）
        if (this.dialogCallback_ != null)
        {
            this.dialogCallback_(buttonName);
        }
    }


    //----------------
    //
    // Mask
    //
    //----------------   
    bool bOutSideTouchClose = true;
    /// <summary>
    /// Pass false to keep the dialog open on mask taps and on the back key; the default is true.
    /// </summary>
    public void SetOutSideClose(bool bClose)
    {
        this.bOutSideTouchClose = bClose;
    }

    public virtual void OnMaskClicked()
    {
        if(this.bOutSideTouchClose == true ) 
        {
            this.Close(true);
        }

    }

    /// <summary>
    /// Finish handler for the closing tweens: notifies DialogManager first, then destroys the
    /// object.
    /// </summary>
    void OnCompleteCloseAnimaition()
    {
        Singleton<DialogManager>.Instance.OnNotifyCloseDialog(this.gameObject);
        if (this.gameObject != null)
        {
            GameObject.DestroyObject(this.gameObject);
        }
    }

    /// <summary>
    /// Returns early once closing has begun or when outside close is off; otherwise clears NGUI's
    /// current button and hovered object, then closes with animation.
    /// </summary>
    public virtual void OnBackButtonClickForAndroid()
    {
        if (bCloseFlag_ == true)
        {
            return;
        }

        if (bOutSideTouchClose == true)
        {
            UIButton.current = null;
            UICamera.hoveredObject = null;
            Close(true);
        }
    }

    /// <summary>
    /// Every open dialog polls Escape, but only the top dialog in DialogManager reacts. It reacts
    /// only while no active objects named "NetworkLoading" or "WebViewUI_Notice" exist, since
    /// GameObject.Find skips inactive objects.
    /// </summary>
    void Update()
    {

        if (Input.GetKeyUp(KeyCode.Escape))
        {
            GameObject _NetworkLoadingPanel = GameObject.Find("NetworkLoading");
            GameObject _NoticePanel = GameObject.Find("WebViewUI_Notice");
            //ネットローディングが動いている場合は処理をしない
            if (_NetworkLoadingPanel == null && _NoticePanel == null && Singleton<DialogManager>.Instance.IsTopDialog(this))
            {
                OnBackButtonClickForAndroid();
            }
        }
    }


}
