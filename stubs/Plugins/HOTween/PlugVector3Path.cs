// Stand-in for HOTween 1.x's plug-ins (ABSTweenPlugin, PlugVector3Path): a Vector3 member moves along a curve through the given points at an even speed, optionally turning its transform along the way.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Holoville.HOTween.Plugins
{
	/// <summary>A tween of one member done a plug-in's own way.</summary>
	public abstract class ABSTweenPlugin
	{
		internal abstract void Startup(Vector3 startValue);
		internal abstract Vector3 Evaluate(float amount, Transform transform, string memberName);
	}

	public class PlugVector3Path : ABSTweenPlugin
	{
		const int SamplesPerSegment = 16;

		readonly Vector3[] given;
		readonly bool isRelative;
		bool orientToPath;
		bool is2D;
		Vector3[] points;
		readonly List<float> sampleParams = new List<float>();
		readonly List<float> sampleLengths = new List<float>();

		/// <summary>A path through the points (relative: offsets from the member's value when the tween starts).</summary>
		public PlugVector3Path(Vector3[] p_path, bool p_isRelative, PathType p_type = PathType.Curved)
		{
			given = p_path != null ? (Vector3[])p_path.Clone() : new Vector3[0];
			isRelative = p_isRelative;
		}

		/// <summary>Turns the tweened transform to face along the path.</summary>
		public PlugVector3Path OrientToPath()
		{
			orientToPath = true;
			return this;
		}

		/// <summary>With OrientToPath: turn only about z, pointing the transform's x axis along the path.</summary>
		public PlugVector3Path Is2D(bool p_is2D)
		{
			is2D = p_is2D;
			return this;
		}

		internal override void Startup(Vector3 startValue)
		{
			points = new Vector3[given.Length == 0 ? 1 : given.Length];
			if (given.Length == 0) points[0] = startValue;
			for (int i = 0; i < given.Length; i++) points[i] = isRelative ? startValue + given[i] : given[i];

			sampleParams.Clear();
			sampleLengths.Clear();
			sampleParams.Add(0f);
			sampleLengths.Add(0f);
			int segments = points.Length - 1;
			Vector3 previous = points[0];
			float length = 0f;
			for (int i = 1; i <= segments * SamplesPerSegment; i++)
			{
				float u = (float)i / SamplesPerSegment;
				Vector3 p = PointAt(u);
				length += (p - previous).magnitude;
				previous = p;
				sampleParams.Add(u);
				sampleLengths.Add(length);
			}
		}

		internal override Vector3 Evaluate(float amount, Transform transform, string memberName)
		{
			float fraction = Math.Max(0f, Math.Min(1f, amount));
			Vector3 position = PointAt(ParamAt(fraction));
			if (orientToPath && transform != null)
			{
				Vector3 direction = fraction < 0.999f
					? PointAt(ParamAt(fraction + 0.001f)) - position
					: position - PointAt(ParamAt(fraction - 0.001f));
				if (direction.sqrMagnitude > 1e-12f)
				{
					Quaternion facing;
					if (is2D)
					{
						facing = Quaternion.Euler(0f, 0f, (float)(Math.Atan2(direction.y, direction.x) * 180.0 / Math.PI));
					}
					else
					{
						double flat = Math.Sqrt(direction.x * direction.x + direction.z * direction.z);
						facing = Quaternion.Euler((float)(-Math.Atan2(direction.y, flat) * 180.0 / Math.PI),
							(float)(Math.Atan2(direction.x, direction.z) * 180.0 / Math.PI), 0f);
					}
					if (memberName == "localPosition") transform.localRotation = facing;
					else transform.rotation = facing;
				}
			}
			return position;
		}

		/// <summary>The curve parameter (segment index plus fraction) at that fraction of the path's length.</summary>
		float ParamAt(float fraction)
		{
			float total = sampleLengths[sampleLengths.Count - 1];
			if (total <= 0f) return fraction * (points.Length - 1);
			float wanted = fraction * total;
			for (int i = 1; i < sampleLengths.Count; i++)
			{
				if (sampleLengths[i] < wanted) continue;
				float span = sampleLengths[i] - sampleLengths[i - 1];
				float k = span > 0f ? (wanted - sampleLengths[i - 1]) / span : 0f;
				return sampleParams[i - 1] + (sampleParams[i] - sampleParams[i - 1]) * k;
			}
			return sampleParams[sampleParams.Count - 1];
		}

		/// <summary>A Catmull-Rom curve through the points, the end points doubled.</summary>
		Vector3 PointAt(float u)
		{
			int last = points.Length - 1;
			if (last <= 0) return points[0];
			if (u <= 0f) return points[0];
			if (u >= last) return points[last];
			int i = (int)Math.Floor(u);
			float t = u - i;
			Vector3 p0 = points[Math.Max(i - 1, 0)], p1 = points[i], p2 = points[i + 1], p3 = points[Math.Min(i + 2, last)];
			float t2 = t * t, t3 = t2 * t;
			return 0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (3f * p1 - p0 - 3f * p2 + p3) * t3);
		}
	}
}
