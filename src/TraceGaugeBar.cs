/*
 * Draws a gauge with two sliders. The front slider drains toward each new value at foreSpeed per
 * second. The trace slider behind it waits traceDelayTime seconds after the latest SetValue and
 * then drains at traceSpeed. A new id snaps both sliders to the new value.
 */
using UnityEngine;
using Holoville.HOTween;

public class TraceGaugeBar : MonoBehaviour
{
    public UISlider foreSlider;
    public UISlider traceSlider;

    float currentTraceTime;

    float foreCurrent;
    float traceCurrent;

    float foreTarget;
    float traceTarget;

    public float foreSpeed = 1.0f;
    public float traceSpeed = 2.0f;
    public float traceDelayTime = 0.5f;

    public UILabel nameLabel;

    int currentId;

    // Use this for initialization
    void Start()
    {
    }

    public void ShowBar()
    {
        gameObject.SetActive(true);

        UISprite sprite = GetComponent<UISprite>();

        // The fade-in runs only when the bar is partly hidden; killing the sprite's tweens first
        // stops a running fade-out from fighting it.
        if (sprite.alpha < 1.0f)
        {
            HOTween.Kill(sprite);
            HOTween.To(sprite, 0.5f, new TweenParms().Prop("alpha", 1.0f).Ease(EaseType.Linear));
        }
    }

    public void HideBar()
    {
        UISprite sprite = GetComponent<UISprite>();
        HOTween.Kill(sprite);
        HOTween.To(sprite, 0.5f, new TweenParms().Prop("alpha", 0.0f).Ease(EaseType.Linear));
    }

    public void InitTraceGaugeBar(int id, string name, float setValue)
    {
        gameObject.SetActive(true);
        currentId = id;
        foreSlider.value = setValue;
        traceSlider.value = setValue;

        foreCurrent = setValue;
        traceCurrent = setValue;

        foreTarget = setValue;
        traceTarget = setValue;

        currentTraceTime = 0.0f;

        nameLabel.text = "BOSS";

        ShowBar();
    }

    public void SetValue(int id, string name, float value)
    {
        if (id != currentId)
        {
            InitTraceGaugeBar(id, name, value);
        }

        // Each call restarts the delay, so repeated updates keep the trace slider waiting.
        currentTraceTime = 0.0f;

        foreTarget = value;
        traceTarget = value;
    }
    // Update is called once per frame
    void Update()
    {
        // Both sliders only move down, so a target above the current value leaves them where they
        // are until a new id reinitialises them.
        if (foreCurrent > foreTarget)
        {
            // For example, going from 1.0 to 0.6 at speed 1 takes 0.4 s; the trace waits 0.5 s and
            // then, at speed 2, catches up in 0.2 s.
            foreCurrent -= Time.deltaTime * foreSpeed;

            if (foreCurrent < foreTarget)
            {
                foreCurrent = foreTarget;
            }

            foreSlider.value = foreCurrent;
        }

        if (currentTraceTime < traceDelayTime)
        {
            currentTraceTime += Time.deltaTime;
        }
        else
        {
            if (traceCurrent > traceTarget)
            {
                traceCurrent -= Time.deltaTime * traceSpeed;

                if (traceCurrent < traceTarget)
                {
                    traceCurrent = traceTarget;
                    currentTraceTime = 0.0f;
                }

                traceSlider.value = traceCurrent;
            }
        }
    }
}
