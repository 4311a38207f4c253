// Stand-in for NGUI (UITweener, TweenPosition, TweenScale, TweenRotation, TweenAlpha, RealTime): tweens that interpolate over frames in game time and then call back.
using System.Collections.Generic;
using UnityEngine;

/// <summary>Unscaled time: what a frame advances whatever Time.timeScale is.</summary>
public static class RealTime
{
	public static float deltaTime { get { return Engine.FrameCount > 0 ? Engine.FrameTime : 0f; } }
}

/// <summary>
/// A tween runs while it is enabled: after its delay, its factor goes from 0 to 1 (forward) or from 1 to 0
/// (reverse) over its duration; when it reaches the end it disables itself and runs onFinished.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
	/// <summary>Maps the factor before it is applied.</summary>
	public AnimationCurve animationCurve = new AnimationCurve();
	public bool ignoreTimeScale = true;
	public float delay;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	float factor;
	int direction = 1;
	bool started;
	float delayLeft;

	public Transform cachedTransform { get { return transform; } }

	void Update()
	{
		float delta = ignoreTimeScale ? RealTime.deltaTime : Time.deltaTime;
		if (!started)
		{
			started = true;
			delayLeft = delay;
		}
		if (delayLeft > 0f)
		{
			delayLeft -= delta;
			if (delayLeft > 0f) return;
			delta = -delayLeft;
			delayLeft = 0f;
		}
		factor += (duration > 0f ? delta / duration : 1f) * direction;
		bool finished = direction > 0 ? factor >= 1f : factor <= 0f;
		factor = Mathf.Clamp01(factor);
		Sample(factor, finished);
		if (finished)
		{
			enabled = false;
			EventDelegate.Execute(onFinished);
		}
	}

	void Sample(float f, bool isFinished)
	{
		OnUpdate(animationCurve != null ? animationCurve.Evaluate(f) : f, isFinished);
	}

	/// <summary>Applies the tween's value at factor f (0 is from, 1 is to).</summary>
	protected abstract void OnUpdate(float factor, bool isFinished);

	public void Play() { Play(true); }
	public void PlayForward() { Play(true); }
	public void PlayReverse() { Play(false); }

	public void Play(bool forward)
	{
		direction = forward ? 1 : -1;
		enabled = true;
	}

	/// <summary>Turns the direction round and runs.</summary>
	public void Toggle()
	{
		direction = factor > 0f ? -direction : 1;
		enabled = true;
	}

	/// <summary>Back to the start of the current direction (from, or to when reversed), its delay to wait again; running or not as before.</summary>
	public void ResetToBeginning()
	{
		started = false;
		factor = direction < 0 ? 1f : 0f;
		Sample(factor, false);
	}

	/// <summary>
	/// The project's addition: back to `from` facing forward, its delay to wait again, and running, so the
	/// tween plays again from the start whichever way it last ran (callers use it alone to start a tween,
	/// and before PlayForward/Play).
	/// </summary>
	public void ResetToBeginningCustom()
	{
		direction = 1;
		started = false;
		factor = 0f;
		Sample(factor, false);
		enabled = true;
	}

	/// <summary>Replaces the callbacks run when the tween finishes.</summary>
	public void SetOnFinished(EventDelegate.Callback del)
	{
		onFinished.Clear();
		EventDelegate.Add(onFinished, del);
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		cachedTransform.localPosition = from * (1f - factor) + to * factor;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;
	/// <summary>Held only: no table here to lay out again.</summary>
	public bool updateTable;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		cachedTransform.localScale = from * (1f - factor) + to * factor;
	}
}

/// <summary>Rotates between two sets of Euler angles.</summary>
public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		cachedTransform.localRotation = Quaternion.Euler(from * (1f - factor) + to * factor);
	}
}

/// <summary>Fades the widget or panel on its object.</summary>
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		UIRect rect = GetComponent<UIRect>();
		if (rect != null) rect.alpha = from + (to - from) * factor;
	}
}
