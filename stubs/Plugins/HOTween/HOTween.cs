// Stand-in for HOTween 1.x's HOTween class: starts, finds, kills and shakes tweens; one hidden driver object kept across scene loads steps them every frame in game time.
using System;
using System.Collections.Generic;
using Holoville.HOTween.Core;
using UnityEngine;

namespace Holoville.HOTween
{
	public static class HOTween
	{
		static readonly List<ABSTweenComponent> running = new List<ABSTweenComponent>();
		static HOTweenDriver driver;

		/// <summary>Tweens the target's members named in the parms to their values over that many seconds.</summary>
		public static Tweener To(object p_target, float p_duration, TweenParms p_parms)
		{
			return Start(p_target, p_duration, p_parms, false, 0f);
		}

		/// <summary>Shakes the named member: it starts at the given value and swings, shrinking, back to its own value.</summary>
		public static Tweener Shake(object p_target, float p_duration, string p_propName, object p_fromVal, float p_amplitude, float p_period)
		{
			return Start(p_target, p_duration, new TweenParms().Prop(p_propName, p_fromVal), true, p_period);
		}

		/// <summary>Shakes the members named in the parms, each starting at the value given there.</summary>
		public static Tweener Shake(object p_target, float p_duration, TweenParms p_parms, float p_amplitude, float p_period)
		{
			return Start(p_target, p_duration, p_parms, true, p_period);
		}

		/// <summary>Stops every tween of that target; the number stopped.</summary>
		public static int Kill(object p_target)
		{
			int count = 0;
			foreach (ABSTweenComponent tween in running.ToArray()) count += tween.KillTweensOf(p_target);
			return count;
		}

		public static bool IsTweening(object p_target)
		{
			foreach (ABSTweenComponent tween in running)
				if (!tween.killed && !tween.complete && tween.Targets(p_target)) return true;
			return false;
		}

		static Tweener Start(object target, float duration, TweenParms parms, bool shake, float period)
		{
			if (target == null || parms == null)
			{
				Debug.LogWarning("HOTween: a tween needs a target and parms");
				return null;
			}
			Tweener tweener = new Tweener(target, duration, parms, shake, period);
			Register(tweener);
			return tweener;
		}

		internal static void Register(ABSTweenComponent tween)
		{
			if (driver == null)
			{
				GameObject holder = new GameObject("HOTween");
				driver = holder.AddComponent<HOTweenDriver>();
				UnityEngine.Object.DontDestroyOnLoad(holder);
			}
			if (!running.Contains(tween)) running.Add(tween);
		}

		internal static void Unregister(ABSTweenComponent tween)
		{
			running.Remove(tween);
		}

		/// <summary>One step of every running tween; tweens started during the step wait for the next one.</summary>
		internal static void Step(float dt)
		{
			foreach (ABSTweenComponent tween in running.ToArray())
			{
				bool done;
				try
				{
					done = tween.Step(dt);
				}
				catch (Exception e)
				{
					Debug.LogError("HOTween: a tween failed: " + e);
					done = true;
				}
				if (done) running.Remove(tween);
			}
		}
	}

	/// <summary>The hidden object that steps the tweens each frame.</summary>
	internal sealed class HOTweenDriver : MonoBehaviour
	{
		void Update()
		{
			HOTween.Step(Time.deltaTime);
		}
	}
}
