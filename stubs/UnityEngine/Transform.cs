// Stand-in for the Unity engine's Transform: parent and children, FindChild, local and world position, rotation and scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform parentRef;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 localPos = Vector3.zero;
		Quaternion localRot = Quaternion.identity;
		Vector3 localScl = Vector3.one;

		internal Transform() { }

		public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
		public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
		public Vector3 localScale { get { return localScl; } set { localScl = value; } }
		public Vector3 localEulerAngles { get { return localRot.eulerAngles; } set { localRot = Quaternion.Euler(value); } }

		/// <summary>
		/// lossyScale is internal in this stub, while Unity's Transform.lossyScale is public.
		/// </summary>
		internal Vector3 lossyScale
		{
			get { return parentRef == null ? localScl : Vector3.Scale(parentRef.lossyScale, localScl); }
		}

		public Vector3 position
		{
			get { return parentRef == null ? localPos : parentRef.TransformPoint(localPos); }
			set { localPos = parentRef == null ? value : parentRef.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentRef == null ? localRot : parentRef.rotation * localRot; }
			set { localRot = parentRef == null ? value : Quaternion.Inverse(parentRef.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		/// <summary>
		/// up has only a getter here, whereas Unity's Transform.up can also be set.
		/// </summary>
		public Vector3 up { get { return rotation * Vector3.up; } }

		public void Translate(Vector3 translation) { position += rotation * translation; }

		/// <summary>
		/// TransformPoint is internal in this stub but public in Unity.
		/// </summary>
		internal Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 s = lossyScale, local = Quaternion.Inverse(rotation) * (p - position);
			return new Vector3(s.x == 0 ? 0 : local.x / s.x, s.y == 0 ? 0 : local.y / s.y, s.z == 0 ? 0 : local.z / s.z);
		}

		/// <summary>Setting the parent keeps the world position, rotation and scale, as Unity 4 does.</summary>
		public Transform parent
		{
			get { return parentRef; }
			set
			{
				if (parentRef == value) return;
				for (Transform t = value; t != null; t = t.parentRef)
					if (t == this) return;
				Vector3 pos = position, scale = lossyScale;
				Quaternion rot = rotation;
				bool wasActive = gameObject.activeInHierarchy;
				parentRef?.children.Remove(this);
				parentRef = value;
				value?.children.Add(this);
				position = pos;
				rotation = rot;
				Vector3 ps = value == null ? Vector3.one : value.lossyScale;
				localScl = new Vector3(ps.x == 0 ? 0 : scale.x / ps.x, ps.y == 0 ? 0 : scale.y / ps.y, ps.z == 0 ? 0 : scale.z / ps.z);
				if (value != null && value.gameObject.isAsset != gameObject.isAsset) Engine.MoveBetweenSceneAndAsset(this, value.gameObject.isAsset);
				bool isActive = gameObject.activeInHierarchy;
				if (wasActive != isActive && !gameObject.isAsset) Engine.HierarchyActivationChanged(gameObject, isActive);
			}
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while (t.parentRef != null) t = t.parentRef;
				return t;
			}
		}

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		/// <summary>A child by name, or by a path of names joined with '/'. A placeholder gains a missing child.</summary>
		public Transform FindChild(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in t.children)
					if (c.name == part) { next = c; break; }
				if (next == null && t.gameObject.isPlaceholder) next = Placeholders.NewChild(t.gameObject, part).transform;
				if (next == null) return null;
				t = next;
			}
			return t;
		}

		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		internal IEnumerable<Transform> SelfAndDescendants()
		{
			yield return this;
			foreach (Transform c in children.ToArray())
				foreach (Transform d in c.SelfAndDescendants())
					yield return d;
		}
	}
}
