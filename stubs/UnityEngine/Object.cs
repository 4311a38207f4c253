// Stand-in for the Unity engine's Object: names, the destroyed-is-null rule, Instantiate, Destroy, DontDestroyOnLoad, FindObjectOfType.
using System;

namespace UnityEngine
{
	public enum HideFlags { None = 0, DontSave = 52 }

	public class Object
	{
		string objectName = "";
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }
		public HideFlags hideFlags { get; set; }

		internal static bool Alive(Object o) { return (object)o != null && !o.destroyed; }

		public static implicit operator bool(Object o) { return Alive(o); }
		public static bool operator ==(Object a, Object b)
		{
			bool aliveA = Alive(a), aliveB = Alive(b);
			if (!aliveA || !aliveB) return aliveA == aliveB;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }

		/// <summary>
		/// Uses the short type name, "Cube (GameObject)", where Unity prints the full one, "Cube
		/// (UnityEngine.GameObject)".
		/// </summary>
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		/// <summary>A GameObject (or a component's GameObject) is copied with its whole hierarchy and components.</summary>
		public static Object Instantiate(Object original)
		{
			if (!Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			if (original is GameObject go) return Cloner.CloneHierarchy(go, null);
			if (original is Component c)
			{
				GameObject copy = Cloner.CloneHierarchy(c.gameObject, null);
				return Cloner.Counterpart(c, copy);
			}
			Object clone = (Object)original.MemberwiseClone();
			clone.name = original.name + "(Clone)";
			return clone;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object clone = Instantiate(original);
			Transform t = clone is GameObject g ? g.transform : (clone as Component)?.transform;
			if (t != null)
			{
				t.position = position;
				t.rotation = rotation;
			}
			return clone;
		}

		/// <summary>Destroyed at the end of the frame.</summary>
		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float delay)
		{
			if (!Alive(obj)) return;
			Engine.ScheduleDestroy(obj, delay);
		}
		public static void DestroyObject(Object obj) { Destroy(obj, 0f); }
		public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.keptOnLoad = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (GameObject go in Engine.SnapshotObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (type == typeof(GameObject)) return go;
				foreach (Component c in go.components)
					if (Alive(c) && type.IsInstanceOfType(c)) return c;
			}
			return null;
		}
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HeaderAttribute : Attribute
	{
		public readonly string header;
		public HeaderAttribute(string header) { this.header = header; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		/// <summary>
		/// The menu name is dropped here; Unity's attribute keeps it in componentMenu.
		/// </summary>
		public AddComponentMenu(string menuName) { }
	}
}
