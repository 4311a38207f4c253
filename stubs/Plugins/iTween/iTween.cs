// Stand-in for iTween: ValueTo runs a number from "from" to "to" over "time" and reports it each frame; Hash builds the argument table; PutOnPath places a transform along a curve through points.
using System;
using System.Collections;
using UnityEngine;

/// <summary>Each ValueTo adds one of these to its GameObject; it runs in the object's Update and removes itself at the end.</summary>
public class iTween : MonoBehaviour
{
	Hashtable args;
	float from, to, duration, delay, elapsed;

	/// <summary>Reads the arguments "from", "to", "time" (default 1), "delay", and sends "onupdate" (to "onupdatetarget" or this object)
	/// each frame with the value, then "oncomplete" (to "oncompletetarget" or this object, with "oncompleteparams").</summary>
	public static void ValueTo(GameObject target, Hashtable args)
	{
		if (target == null || args == null) return;
		iTween tween = target.AddComponent<iTween>();
		tween.args = args;
		tween.from = Number(args, "from", 0f);
		tween.to = Number(args, "to", 0f);
		tween.duration = Number(args, "time", 1f);
		tween.delay = Number(args, "delay", 0f);
	}

	/// <summary>A table of alternating keys and values.</summary>
	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		if (args == null) return table;
		if (args.Length % 2 != 0) Debug.LogError("iTween.Hash needs pairs of keys and values");
		for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
		return table;
	}

	/// <summary>Puts the transform at that fraction (0 to 1) of a curve through the points, the fraction spread evenly over the curve's sections.</summary>
	public static void PutOnPath(Transform target, Vector3[] path, float percent)
	{
		if (target == null || path == null || path.Length == 0) return;
		target.position = PointOnPath(path, percent);
	}

	static Vector3 PointOnPath(Vector3[] path, float percent)
	{
		int last = path.Length - 1;
		if (last == 0) return path[0];
		float u = Math.Max(0f, Math.Min(1f, percent)) * last;
		int i = Math.Min((int)Math.Floor(u), last - 1);
		float t = u - i;
		Vector3 p0 = path[Math.Max(i - 1, 0)], p1 = path[i], p2 = path[i + 1], p3 = path[Math.Min(i + 2, last)];
		float t2 = t * t, t3 = t2 * t;
		return 0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (3f * p1 - p0 - 3f * p2 + p3) * t3);
	}

	static float Number(Hashtable args, string key, float fallback)
	{
		object value = args[key];
		return value == null ? fallback : Convert.ToSingle(value);
	}

	void Update()
	{
		if (args == null)
		{
			Destroy(this);
			return;
		}
		if (delay > 0f)
		{
			delay -= Time.deltaTime;
			if (delay > 0f) return;
			elapsed = -delay;
			delay = 0f;
		}
		else
		{
			elapsed += Time.deltaTime;
		}
		bool finished = elapsed >= duration;
		float fraction = finished || duration <= 0f ? 1f : elapsed / duration;
		float value = from + (to - from) * EaseOutExpo(fraction);
		Send("onupdate", "onupdatetarget", value);
		if (!finished) return;

		Hashtable done = args;
		args = null;
		Destroy(this);
		if (done["oncomplete"] is string method)
		{
			GameObject receiver = done["oncompletetarget"] as GameObject ?? gameObject;
			if (receiver != null) receiver.SendMessage(method, done["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
		}
	}

	void Send(string methodKey, string targetKey, object value)
	{
		if (!(args[methodKey] is string method)) return;
		GameObject receiver = args[targetKey] as GameObject ?? gameObject;
		if (receiver != null) receiver.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>iTween's default ease: fast at first, slowing to the end.</summary>
	static float EaseOutExpo(float t)
	{
		return t >= 1f ? 1f : (float)(1.0 - Math.Pow(2.0, -10.0 * t));
	}
}
