// Stand-in for the Spine 2.x runtime (Spine.AnimationState, Skeleton, Bone, Slot, Event, EventData, SkeletonExtensions): animation tracks kept by name with a fixed length, bones and slots that hold their values.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
	public delegate void EventDelegate(AnimationState state, int trackIndex, Event e);
	public delegate void CompleteDelegate(AnimationState state, int trackIndex, int loopCount);

	/// <summary>The animations playing on each track. There is no skeleton data here, so every animation
	/// lasts AnimationLength seconds of game time (times TimeScale); it raises an event named after itself halfway,
	/// and Complete at its end (and at the end of every loop).</summary>
	public class AnimationState
	{
		internal const float AnimationLength = 1f;

		sealed class Entry
		{
			internal string name;
			internal bool loop;
			internal float time;
			/// <summary>Time into the entry before it, at which this one starts.</summary>
			internal float startAt;
			internal readonly List<Entry> queue = new List<Entry>();
		}

		readonly List<Entry> tracks = new List<Entry>();

		public event EventDelegate Event;
		public event CompleteDelegate Complete;

		public float TimeScale { get; set; } = 1f;

		/// <summary>Plays the animation on the track at once, dropping what was queued there.</summary>
		public void SetAnimation(int trackIndex, string animationName, bool loop)
		{
			while (tracks.Count <= trackIndex) tracks.Add(null);
			tracks[trackIndex] = new Entry { name = animationName, loop = loop };
		}

		/// <summary>Queues the animation after the track's last one: delay seconds after that one starts,
		/// or, for a delay of 0 or less, when it ends (plus the delay).</summary>
		public void AddAnimation(int trackIndex, string animationName, bool loop, float delay)
		{
			while (tracks.Count <= trackIndex) tracks.Add(null);
			Entry current = tracks[trackIndex];
			if (current == null)
			{
				SetAnimation(trackIndex, animationName, loop);
				return;
			}
			float startAt = delay > 0f ? delay : Math.Max(0f, AnimationLength + delay);
			current.queue.Add(new Entry { name = animationName, loop = loop, startAt = startAt });
		}

		/// <summary>Stand-in hook (there is no event data here): raises Event as an animation's key would.</summary>
		public void RaiseEvent(int trackIndex, Spine.Event e)
		{
			if (Event != null) Event(this, trackIndex, e);
		}

		internal void Update(float deltaTime)
		{
			float dt = deltaTime * TimeScale;
			for (int i = 0; i < tracks.Count; i++)
			{
				Entry entry = tracks[i];
				if (entry == null) continue;
				float before = entry.time;
				entry.time += dt;
				// No event keys are loaded: each animation raises one event, named after itself, halfway through
				// (every loop for a looping one), as a placeholder skeleton's only key.
				float half = AnimationLength * 0.5f;
				int halvesBefore = (int)Math.Floor((before + half) / AnimationLength), halvesNow = (int)Math.Floor((entry.time + half) / AnimationLength);
				if (halvesNow > halvesBefore && (entry.loop || halvesBefore == 0))
					RaiseEvent(i, new Spine.Event(new EventData(entry.name)));
				if (tracks[i] != entry) continue;
				if (entry.loop)
				{
					int loopsBefore = (int)Math.Floor(before / AnimationLength), loopsNow = (int)Math.Floor(entry.time / AnimationLength);
					for (int n = loopsBefore + 1; n <= loopsNow && tracks[i] == entry; n++)
						if (Complete != null) Complete(this, i, n);
				}
				else if (before < AnimationLength && entry.time >= AnimationLength)
				{
					if (Complete != null) Complete(this, i, 1);
				}

				while (tracks[i] == entry && entry.queue.Count > 0 && entry.time >= entry.queue[0].startAt)
				{
					Entry next = entry.queue[0];
					entry.queue.RemoveAt(0);
					next.time = entry.time - next.startAt;
					next.queue.AddRange(entry.queue);
					tracks[i] = next;
					entry = next;
				}
			}
		}

		/// <summary>The names of the animations playing, track by track.</summary>
		public override string ToString()
		{
			List<string> names = new List<string>();
			foreach (Entry entry in tracks)
				if (entry != null) names.Add(entry.name);
			return names.Count == 0 ? "<none>" : string.Join(", ", names);
		}
	}

	public class Skeleton
	{
		/// <summary>The skeleton's alpha, which tints every slot.</summary>
		public float a = 1f;

		/// <summary>Filled by whoever builds the skeleton (there is no skeleton data here, so it starts empty).</summary>
		public List<Bone> Bones { get; } = new List<Bone>();
		public List<Slot> Slots { get; } = new List<Slot>();

		public SkeletonData Data { get; } = new SkeletonData();

		/// <summary>The bone of that name, or null.</summary>
		public Bone FindBone(string boneName)
		{
			foreach (Bone bone in Bones)
				if (bone.name == boneName) return bone;
			return null;
		}
	}

	/// <summary>No skeleton file is loaded here: like a placeholder, the data holds every animation asked of it.</summary>
	public class SkeletonData
	{
		public Animation FindAnimation(string animationName)
		{
			return string.IsNullOrEmpty(animationName) ? null : new Animation(animationName);
		}
	}

	public class Animation
	{
		public Animation(string name) { Name = name; }
		public string Name { get; private set; }
	}

	public class Bone
	{
		internal float worldX;
		public float worldY;

		internal readonly string name;

		/// <summary>Stand-in constructor (there is no skeleton data here): a bone of that name at that world position.</summary>
		public Bone(string name, float worldX = 0f, float worldY = 0f)
		{
			this.name = name;
			this.worldX = worldX;
			this.worldY = worldY;
		}

		public float WorldX { get { return worldX; } }
		public float WorldY { get { return worldY; } }
	}

	public class Slot
	{
		internal float r = 1f, g = 1f, b = 1f, a = 1f;

		/// <summary>The green of the slot's tint.</summary>
		public float G { get { return g; } }
	}

	public class EventData
	{
		public EventData(string name)
		{
			Name = name;
		}

		public string Name { get; private set; }
	}

	public class Event
	{
		public Event(EventData data)
		{
			Data = data;
		}

		public EventData Data { get; private set; }
	}

	public static class SkeletonExtensions
	{
		/// <summary>Tints the slot with the colour.</summary>
		public static void SetColor(this Slot slot, Color color)
		{
			slot.r = color.r;
			slot.g = color.g;
			slot.b = color.b;
			slot.a = color.a;
		}
	}
}
