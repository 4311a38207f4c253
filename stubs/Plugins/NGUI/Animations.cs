// Stand-in for NGUI (ActiveAnimation, UI2DSpriteAnimation, SpringPanel, TypewriterEffect): animations run over frames in game time.
using System.Collections.Generic;
using AnimationOrTween;
using UnityEngine;

/// <summary>Plays a state on an Animator and applies the enable and disable conditions.</summary>
public class ActiveAnimation : MonoBehaviour
{
	/// <summary>The engine stand-in has no clip data: every clip lasts one second.</summary>
	const float ClipLength = 1f;

	Direction direction = Direction.Forward;
	DisableCondition disableCondition = DisableCondition.DoNotDisable;
	float elapsed;

	public static ActiveAnimation Play(Animator anim, string clipName, Direction playDirection, EnableCondition enableBeforePlay, DisableCondition disableCondition)
	{
		if (anim == null) return null;
		GameObject go = anim.gameObject;
		if (!go.activeInHierarchy)
		{
			if (enableBeforePlay != EnableCondition.EnableThenPlay) return null;
			go.SetActive(true);
		}
		ActiveAnimation aa = go.GetComponent<ActiveAnimation>();
		if (aa == null) aa = go.AddComponent<ActiveAnimation>();
		aa.direction = playDirection == Direction.Reverse ? Direction.Reverse : Direction.Forward;
		aa.disableCondition = disableCondition;
		aa.elapsed = 0f;
		aa.enabled = true;
		anim.enabled = true;
		anim.Play(clipName);
		return aa;
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		if (elapsed < ClipLength) return;
		enabled = false;
		if ((int)disableCondition != 0 && (int)disableCondition == (int)direction) gameObject.SetActive(false);
	}
}

/// <summary>Steps through its frames at a fixed rate; a one-shot animation switches itself off at the end.</summary>
public class UI2DSpriteAnimation : MonoBehaviour
{
	public int framesPerSecond = 20;
	public bool loop = true;
	public Sprite[] frames;

	int frameIndex;
	float elapsed;

	public void ResetToBeginning()
	{
		frameIndex = 0;
		elapsed = 0f;
	}

	void Update()
	{
		if (frames == null || frames.Length == 0 || framesPerSecond <= 0) return;
		elapsed += RealTime.deltaTime;
		float step = 1f / framesPerSecond;
		while (elapsed >= step)
		{
			elapsed -= step;
			if (++frameIndex < frames.Length) continue;
			if (loop) frameIndex = 0;
			else
			{
				frameIndex = frames.Length - 1;
				enabled = false;
				return;
			}
		}
	}
}

/// <summary>Springs a panel's local position to a target; the clip region stays where it is in the world.</summary>
public class SpringPanel : MonoBehaviour
{
	public Vector3 target;
	public float strength = 10f;

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.enabled = true;
		return sp;
	}

	void Update()
	{
		Vector3 before = transform.localPosition;
		Vector3 after = Vector3.Lerp(before, target, Mathf.Clamp01(strength * RealTime.deltaTime));
		if ((after - target).sqrMagnitude < 0.0001f)
		{
			after = target;
			enabled = false;
		}
		transform.localPosition = after;
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null) panel.clipOffset -= (Vector2)(after - before);
	}
}

/// <summary>Reveals a text on the label of its object a few characters at a time, then runs onFinished.</summary>
[RequireComponent(typeof(UILabel))]
public class TypewriterEffect : MonoBehaviour
{
	public int charsPerSecond = 20;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	string fullText = "";
	float revealed;
	bool active;

	UILabel label { get { return GetComponent<UILabel>(); } }

	/// <summary>Starts revealing the text; an empty text clears the label at once.</summary>
	public void SetText(string text)
	{
		fullText = text ?? "";
		revealed = 0f;
		active = fullText.Length > 0;
		label.text = "";
	}

	/// <summary>Shows the whole text now and finishes.</summary>
	public void Skip()
	{
		if (active) Finish();
	}

	public bool IsActive() { return active; }

	void Update()
	{
		if (!active) return;
		revealed += RealTime.deltaTime * Mathf.Max(1, charsPerSecond);
		int count = Mathf.Min(Mathf.FloorToInt(revealed), fullText.Length);
		if (count >= fullText.Length) Finish();
		else label.text = fullText.Substring(0, count);
	}

	void Finish()
	{
		active = false;
		label.text = fullText;
		EventDelegate.Execute(onFinished);
	}
}
