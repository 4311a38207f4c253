// Stand-in for HOTween 1.x's enums (EaseType, LoopType, PathType) and its easing curves, written as the usual easing formulas.
using System;

namespace Holoville.HOTween
{
	public enum EaseType
	{
		Linear,
		EaseInCubic,
		EaseOutCubic,
		EaseInExpo,
		EaseOutExpo,
		EaseInBack,
		EaseOutBack,
		EaseOutCirc,
		EaseOutQuad
	}

	public enum LoopType
	{
		/// <summary>Every other loop plays backwards.</summary>
		Yoyo
	}

	public enum PathType
	{
		/// <summary>A smooth curve through the points.</summary>
		Curved
	}
}

namespace Holoville.HOTween.Core
{
	/// <summary>Maps the time fraction t (0 to 1) to the value fraction. Back easing overshoots below 0 or above 1.</summary>
	internal static class Easing
	{
		const double BackOvershoot = 1.70158;

		internal static float Evaluate(EaseType ease, float time)
		{
			double t = time;
			switch (ease)
			{
				case EaseType.EaseInCubic:
					return (float)(t * t * t);
				case EaseType.EaseOutCubic:
					t -= 1.0;
					return (float)(t * t * t + 1.0);
				case EaseType.EaseInExpo:
					return t <= 0.0 ? 0f : (float)Math.Pow(2.0, 10.0 * (t - 1.0));
				case EaseType.EaseOutExpo:
					return t >= 1.0 ? 1f : (float)(1.0 - Math.Pow(2.0, -10.0 * t));
				case EaseType.EaseInBack:
					return (float)(t * t * ((BackOvershoot + 1.0) * t - BackOvershoot));
				case EaseType.EaseOutBack:
					t -= 1.0;
					return (float)(t * t * ((BackOvershoot + 1.0) * t + BackOvershoot) + 1.0);
				case EaseType.EaseOutCirc:
					t -= 1.0;
					return (float)Math.Sqrt(Math.Max(0.0, 1.0 - t * t));
				case EaseType.EaseOutQuad:
					return (float)(-t * (t - 2.0));
				case EaseType.Linear:
				default:
					return (float)t;
			}
		}
	}
}
