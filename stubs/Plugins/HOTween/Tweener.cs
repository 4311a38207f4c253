// Stand-in for HOTween 1.x's tweens (ABSTweenComponent, Tweener, Sequence, IHOTweenComponent, TweenDelegate): a Tweener moves named members of its target over game time; a Sequence plays its tweens one after another.
using System;
using System.Collections.Generic;
using System.Reflection;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;
using UnityEngine;

namespace Holoville.HOTween
{
	public interface IHOTweenComponent
	{
	}

	public class Tweener : ABSTweenComponent
	{
		internal readonly object target;
		readonly float duration;
		readonly TweenParms parms;
		readonly List<PropTween> props = new List<PropTween>();
		readonly bool shake;
		readonly float shakePeriod;
		float delayLeft;
		float elapsed;
		bool started;

		/// <summary>A tween to the parms' values; a shake starts at the parms' values and settles back on the members' own.</summary>
		internal Tweener(object target, float duration, TweenParms parms, bool shake, float shakePeriod)
		{
			this.target = target;
			this.duration = duration;
			this.parms = parms;
			this.shake = shake;
			this.shakePeriod = shakePeriod > 0f ? shakePeriod : 0.3f;
			delayLeft = parms.delay;
			foreach (TweenParms.PropEntry entry in parms.props)
			{
				PropTween prop = PropTween.Bind(target, entry);
				if (prop != null) props.Add(prop);
			}
		}

		internal override bool Targets(object candidate)
		{
			return ReferenceEquals(target, candidate);
		}

		internal override bool Step(float dt)
		{
			if (killed || complete) return true;
			if (target is UnityEngine.Object unityTarget && !unityTarget)
			{
				killed = true;
				return true;
			}
			if (delayLeft > 0f)
			{
				delayLeft -= dt;
				if (delayLeft > 0f) return false;
				dt = -delayLeft;
				delayLeft = 0f;
			}
			if (!started)
			{
				started = true;
				foreach (PropTween prop in props) prop.Startup(shake);
			}

			elapsed += dt;
			int loops = parms.loops == 0 ? 1 : parms.loops;
			bool finished = duration <= 0f || (loops > 0 && elapsed >= duration * loops);
			float fraction;
			if (finished)
			{
				bool backwards = parms.yoyo && loops > 0 && (loops - 1) % 2 == 1;
				fraction = backwards ? 0f : 1f;
			}
			else
			{
				int cycle = (int)Math.Floor(elapsed / duration);
				float local = (elapsed - cycle * duration) / duration;
				fraction = parms.yoyo && cycle % 2 == 1 ? 1f - local : local;
			}

			float amount = shake ? ShakeAmount(fraction, finished) : Easing.Evaluate(parms.ease, fraction);
			foreach (PropTween prop in props) prop.Apply(amount);
			Call(parms.onUpdate);
			if (!finished) return false;

			complete = true;
			Call(parms.onComplete);
			if (parms.messageName != null && parms.messageTarget != null)
				parms.messageTarget.SendMessage(parms.messageName, parms.messageValue, parms.messageOptions);
			return true;
		}

		/// <summary>A shake swings around the members' own values with a swing that shrinks to nothing at the end:
		/// 0 is the shake's start value, 1 the member's own value. The period is a fraction of the duration.</summary>
		float ShakeAmount(float fraction, bool finished)
		{
			if (finished) return 1f;
			double swing = (1.0 - fraction) * Math.Cos(2.0 * Math.PI * fraction / shakePeriod);
			return (float)(1.0 - swing);
		}

		static void Call(TweenDelegate.TweenCallback callback)
		{
			if (callback != null) callback();
		}
	}

	public class Sequence : ABSTweenComponent
	{
		readonly List<ABSTweenComponent> items = new List<ABSTweenComponent>();
		int index;

		/// <summary>A new sequence waits for Play.</summary>
		public Sequence()
		{
			waiting = true;
		}

		/// <summary>Adds a tween after the ones already appended; the sequence plays it from then on.</summary>
		public void Append(IHOTweenComponent p_twMember)
		{
			ABSTweenComponent item = p_twMember as ABSTweenComponent;
			if (item == null || item == this) return;
			HOTween.Unregister(item);
			item.owner = this;
			items.Add(item);
		}

		internal override bool Targets(object candidate)
		{
			foreach (ABSTweenComponent item in items)
				if (!item.killed && !item.complete && item.Targets(candidate)) return true;
			return false;
		}

		internal override int KillTweensOf(object candidate)
		{
			int count = 0;
			foreach (ABSTweenComponent item in items) count += item.KillTweensOf(candidate);
			return count;
		}

		internal override void KillOwned()
		{
			foreach (ABSTweenComponent item in items) item.Kill();
		}

		internal override bool Step(float dt)
		{
			if (killed || complete) return true;
			while (index < items.Count)
			{
				ABSTweenComponent item = items[index];
				if (item.killed || item.complete || item.Step(dt))
				{
					index++;
					dt = 0f;
					continue;
				}
				return false;
			}
			complete = true;
			return true;
		}
	}
}

namespace Holoville.HOTween.Core
{
	public class TweenDelegate
	{
		public delegate void TweenCallback();
	}

	public abstract class ABSTweenComponent : IHOTweenComponent
	{
		internal bool killed;
		internal bool complete;
		internal bool waiting;
		internal Sequence owner;

		/// <summary>True once the tween has played to its end.</summary>
		public bool isComplete
		{
			get { return complete; }
		}

		/// <summary>Starts a waiting tween (a new Sequence); a running one just goes on.</summary>
		public void Play()
		{
			if (killed || complete || owner != null || !waiting) return;
			waiting = false;
			HOTween.Register(this);
		}

		/// <summary>Stops the tween where it is, without its completion callbacks.</summary>
		public void Kill()
		{
			if (killed) return;
			killed = true;
			KillOwned();
			HOTween.Unregister(this);
		}

		internal abstract bool Step(float dt);
		internal abstract bool Targets(object candidate);

		internal virtual int KillTweensOf(object candidate)
		{
			if (killed || !Targets(candidate)) return 0;
			Kill();
			return 1;
		}

		internal virtual void KillOwned()
		{
		}
	}

	/// <summary>One named field or property of a target, read and written by reflection.</summary>
	internal sealed class PropTween
	{
		readonly object target;
		readonly string name;
		readonly Type valueType;
		readonly Func<object> read;
		readonly Action<object> write;
		readonly object endValue;
		readonly ABSTweenPlugin plugin;
		object start, end;

		PropTween(object target, string name, Type valueType, Func<object> read, Action<object> write, object endValue, ABSTweenPlugin plugin)
		{
			this.target = target;
			this.name = name;
			this.valueType = valueType;
			this.read = read;
			this.write = write;
			this.endValue = endValue;
			this.plugin = plugin;
		}

		internal static PropTween Bind(object target, TweenParms.PropEntry entry)
		{
			if (target == null || string.IsNullOrEmpty(entry.name)) return null;
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = target.GetType(); t != null; t = t.BaseType)
			{
				PropertyInfo p = t.GetProperty(entry.name, flags);
				if (p != null && p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0)
					return Make(target, entry, p.PropertyType, () => p.GetValue(target), v => p.SetValue(target, v));
				FieldInfo f = t.GetField(entry.name, flags);
				if (f != null && !f.IsInitOnly)
					return Make(target, entry, f.FieldType, () => f.GetValue(target), v => f.SetValue(target, v));
			}
			Debug.LogWarning("HOTween: " + target.GetType().Name + " has no field or property named " + entry.name);
			return null;
		}

		static PropTween Make(object target, TweenParms.PropEntry entry, Type type, Func<object> read, Action<object> write)
		{
			bool supported = entry.plugin != null
				? type == typeof(Vector3)
				: type == typeof(float) || type == typeof(double) || type == typeof(int) || type == typeof(Vector3) || type == typeof(Color);
			if (!supported)
			{
				Debug.LogWarning("HOTween: cannot tween " + target.GetType().Name + "." + entry.name + " of type " + type.Name);
				return null;
			}
			return new PropTween(target, entry.name, type, read, write, entry.endValue, entry.plugin);
		}

		/// <summary>Reads the start value. For a shake the given value is where it starts and the member's own value where it ends.</summary>
		internal void Startup(bool shake)
		{
			object current = read();
			if (plugin != null)
			{
				plugin.Startup((Vector3)current);
				return;
			}
			object given = Convert(endValue, current);
			start = shake ? given : current;
			end = shake ? current : given;
		}

		/// <summary>Writes the value at that fraction (0 start, 1 end; beyond them for overshooting eases).</summary>
		internal void Apply(float amount)
		{
			if (plugin != null)
			{
				write(plugin.Evaluate(amount, target as Transform, name));
				return;
			}
			if (valueType == typeof(float))
				write((float)((float)start + ((float)end - (float)start) * amount));
			else if (valueType == typeof(double))
				write((double)start + ((double)end - (double)start) * amount);
			else if (valueType == typeof(int))
				write((int)Math.Round((int)start + ((double)(int)end - (int)start) * amount));
			else if (valueType == typeof(Vector3))
				write((Vector3)start + ((Vector3)end - (Vector3)start) * amount);
			else if (valueType == typeof(Color))
				write((Color)start + ((Color)end - (Color)start) * amount);
		}

		/// <summary>The given value as the member's type (numbers of any type; a Vector2 keeps the current z).</summary>
		object Convert(object value, object current)
		{
			if (valueType == typeof(float)) return System.Convert.ToSingle(value);
			if (valueType == typeof(double)) return System.Convert.ToDouble(value);
			if (valueType == typeof(int)) return (int)Math.Round(System.Convert.ToDouble(value));
			if (valueType == typeof(Vector3) && value is Vector2 v2) return new Vector3(v2.x, v2.y, ((Vector3)current).z);
			if (value == null || !valueType.IsInstanceOfType(value))
			{
				Debug.LogWarning("HOTween: " + name + " cannot take a value of type " + (value == null ? "null" : value.GetType().Name));
				return current;
			}
			return value;
		}
	}
}
