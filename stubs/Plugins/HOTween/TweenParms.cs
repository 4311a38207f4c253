// Stand-in for HOTween 1.x's TweenParms: the chained settings of a tween (members by name and their end values, ease, delay, loops, callbacks).
using System.Collections.Generic;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;
using UnityEngine;

namespace Holoville.HOTween
{
	public class TweenParms
	{
		internal sealed class PropEntry
		{
			internal string name;
			internal object endValue;
			internal ABSTweenPlugin plugin;
		}

		internal readonly List<PropEntry> props = new List<PropEntry>();
		internal EaseType ease = EaseType.EaseOutQuad;
		internal float delay;
		internal int loops = 1;
		internal bool yoyo;
		internal TweenDelegate.TweenCallback onComplete;
		internal TweenDelegate.TweenCallback onUpdate;
		internal GameObject messageTarget;
		internal string messageName;
		internal object messageValue;
		internal SendMessageOptions messageOptions;

		/// <summary>Tweens the field or property of that name to the value.</summary>
		public TweenParms Prop(string p_propName, object p_endVal)
		{
			props.Add(new PropEntry { name = p_propName, endValue = p_endVal });
			return this;
		}

		/// <summary>Tweens the field or property of that name as the plug-in says (a path, for instance).</summary>
		public TweenParms Prop(string p_propName, ABSTweenPlugin p_plugin)
		{
			props.Add(new PropEntry { name = p_propName, plugin = p_plugin });
			return this;
		}

		public TweenParms Ease(EaseType p_easeType)
		{
			ease = p_easeType;
			return this;
		}

		public TweenParms Delay(float p_delay)
		{
			delay = p_delay;
			return this;
		}

		/// <summary>Plays the tween that many times (-1: without end).</summary>
		public TweenParms Loops(int p_loops, LoopType p_loopType)
		{
			loops = p_loops;
			yoyo = p_loopType == LoopType.Yoyo;
			return this;
		}

		public TweenParms OnComplete(TweenDelegate.TweenCallback p_function)
		{
			onComplete = p_function;
			return this;
		}

		/// <summary>At the end, sends that message (with the value, if any) to the GameObject.</summary>
		public TweenParms OnComplete(GameObject p_sendMessageTarget, string p_methodName, object p_value = null,
			SendMessageOptions p_options = SendMessageOptions.RequireReceiver)
		{
			messageTarget = p_sendMessageTarget;
			messageName = p_methodName;
			messageValue = p_value;
			messageOptions = p_options;
			return this;
		}

		/// <summary>Called after every step of the tween.</summary>
		public TweenParms OnUpdate(TweenDelegate.TweenCallback p_function)
		{
			onUpdate = p_function;
			return this;
		}
	}
}
