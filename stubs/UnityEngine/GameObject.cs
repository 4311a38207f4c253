// Stand-in for the Unity engine's GameObject: active state through the hierarchy, components, Find, SendMessage.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfFlag = true;
		/// <summary>A prefab or other asset: not part of the scene, no life cycle.</summary>
		internal bool isAsset;
		/// <summary>Built for a scene or a resource without a file: see Placeholders.</summary>
		internal bool isPlaceholder;
		internal int placeholderDepth;
		/// <summary>Made by the placeholder rule (a field or a missing child): never taken as "the one live object" of its type.</summary>
		internal bool isFieldChild;
		internal bool keptOnLoad;
		Transform transformComponent;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }

		internal GameObject(string name, bool asset)
		{
			this.name = name;
			isAsset = asset;
			transformComponent = new Transform();
			transformComponent.gameObjectRef = this;
			components.Add(transformComponent);
			if (!asset) Engine.Register(this);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return transformComponent; } }
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }

		public bool activeSelf { get { return activeSelfFlag; } }
		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = transformComponent; t != null; t = t.parentRef)
					if (!t.gameObjectRef.activeSelfFlag) return false;
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (activeSelfFlag == value) return;
			bool parentActive = transformComponent.parentRef == null || transformComponent.parentRef.gameObjectRef.activeInHierarchy;
			activeSelfFlag = value;
			if (parentActive && !isAsset) Engine.HierarchyActivationChanged(this, value);
		}

		public Collider collider { get { return GetComponent<Collider>(); } }
		public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (Alive(c) && type.IsInstanceOfType(c)) return c;
			// On a placeholder object this adds and returns any concrete component type it lacks,
			// so the call only gives null for abstract, interface or non-component types; Unity's
			// GetComponent never adds a component and gives null when none is found.
			if (isPlaceholder && !type.IsAbstract && !type.IsInterface && typeof(Component).IsAssignableFrom(type))
				return AddComponent(type);
			return null;
		}

		/// <summary>By class name, among the classes the loaded assemblies hold; a placeholder gains a missing one.</summary>
		public Component GetComponent(string type)
		{
			foreach (Component c in components)
				if (Alive(c) && TypeNames.IsNamed(c.GetType(), type)) return c;
			// A placeholder also gains a component whose class the name resolves to, where Unity's
			// GetComponent(string) only looks and gives null.
			Type named = isPlaceholder ? TypeNames.Find(type, typeof(Component)) : null;
			return named != null ? AddComponent(named) : null;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(string className)
		{
			Type type = TypeNames.Find(className, typeof(Component));
			if (type == null) throw new ArgumentException("AddComponent: no component class named " + className);
			return AddComponent(type);
		}

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true).Cast<RequireComponent>())
				if (GetComponent(req.m_Type0) == null && !req.m_Type0.IsAbstract) AddComponent(req.m_Type0);
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObjectRef = this;
			components.Add(c);
			if (isPlaceholder) Placeholders.Fill(c);
			// A collider added to a placeholder is resized to a cube of side
			// Collider.PlaceholderSize, which Unity's AddComponent does not do.
			if (isPlaceholder && c is Collider box) box.size = Vector3.one * Collider.PlaceholderSize;
			// Trigger messages need a collider: a placeholder whose script handles them stands in for a prefab that had one.
			if (isPlaceholder && c is MonoBehaviour && Messages.Declares(type, "OnTriggerEnter") && GetComponent(typeof(Collider)) == null)
				AddComponent(typeof(Collider));
			if (!isAsset) Engine.ComponentAdded(c);
			return c;
		}

		public static GameObject Find(string name)
		{
			string[] path = name.TrimStart('/').Split('/');
			foreach (GameObject go in Engine.SnapshotObjects())
			{
				if (!go.activeInHierarchy || go.name != path[path.Length - 1]) continue;
				Transform t = go.transform;
				bool match = true;
				for (int i = path.Length - 2; i >= 0 && match; i--)
				{
					t = t.parentRef;
					match = t != null && t.name == path[i];
				}
				if (match && (!name.StartsWith("/") || t.parentRef == null)) return go;
			}
			return null;
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Messages.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

	}
}
