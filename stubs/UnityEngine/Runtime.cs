// Stand-in for the Unity engine's internals: messages by name, class lookup by name, placeholders for unwritten scenes and prefabs, and Instantiate's copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>Calls a behaviour's method by name, whatever its access, as the engine's messages do.</summary>
	static class Messages
	{
		static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();

		static MethodInfo[] Methods(Type type, string name)
		{
			if (cache.TryGetValue((type, name), out MethodInfo[] found)) return found;
			List<MethodInfo> list = new List<MethodInfo>();
			HashSet<MethodInfo> overridden = new HashSet<MethodInfo>();
			for (Type t = type; t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || m.IsGenericMethodDefinition || m.GetParameters().Length > 1) continue;
					MethodInfo baseDef = m.GetBaseDefinition();
					if (overridden.Contains(baseDef)) continue;
					overridden.Add(baseDef);
					list.Add(m);
				}
			return cache[(type, name)] = list.ToArray();
		}

		static MethodInfo Pick(MethodInfo[] methods, object value)
		{
			MethodInfo none = methods.FirstOrDefault(m => m.GetParameters().Length == 0);
			MethodInfo one = methods.FirstOrDefault(m =>
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length != 1) return false;
				return value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value);
			});
			return value != null ? one ?? none : none ?? one;
		}

		internal static bool Declares(Type type, string name) { return Methods(type, name).Length > 0; }

		/// <summary>Calls the method if the behaviour declares it; the result, or null.</summary>
		internal static object CallDeclared(MonoBehaviour mb, string name, object value)
		{
			MethodInfo m = Pick(Methods(mb.GetType(), name), value);
			return m == null ? null : Run(mb, m, value);
		}

		internal static object Invoke(MonoBehaviour mb, string name, object value, bool quiet)
		{
			MethodInfo m = Pick(Methods(mb.GetType(), name), value);
			if (m == null)
			{
				if (!quiet) Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + name + " couldn't be called.");
				return null;
			}
			return Run(mb, m, value);
		}

		internal static bool Send(GameObject go, string name, object value)
		{
			if (!Object.Alive(go)) return false;
			bool received = false;
			foreach (Component c in go.components.ToArray())
			{
				if (!(c is MonoBehaviour mb) || !Object.Alive(mb)) continue;
				MethodInfo m = Pick(Methods(mb.GetType(), name), value);
				if (m == null) continue;
				received = true;
				Run(mb, m, value);
			}
			return received;
		}

		static object Run(MonoBehaviour mb, MethodInfo m, object value)
		{
			ParameterInfo[] ps = m.GetParameters();
			object[] args = ps.Length == 0 ? null : new[] { value ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
			try { return m.Invoke(mb, args); }
			catch (TargetInvocationException ex) { LogException(ex.InnerException ?? ex); }
			return null;
		}

		internal static void LogException(Exception ex)
		{
			while (ex is TargetInvocationException && ex.InnerException != null) ex = ex.InnerException;
			Engine.Errors.Add(ex);
			string[] frames = (ex.StackTrace ?? "").Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0).ToArray();
			string where = frames.FirstOrDefault(l => l.Contains("/src/"))
				?? frames.FirstOrDefault(l => l.Contains(" in ")) ?? frames.FirstOrDefault() ?? "";
			Engine.Output("[exception] " + ex.GetType().Name + ": " + ex.Message + " " + where);
		}
	}

	/// <summary>Classes by simple name across the loaded assemblies (the game's, the plug-ins', the engine's).</summary>
	static class TypeNames
	{
		static Dictionary<string, List<Type>> byName;
		static int assemblyCount;

		internal static bool IsNamed(Type t, string name) { return t.Name == name || t.FullName == name; }

		internal static Type Find(string name, Type baseType, bool ignoreCase = false)
		{
			if (byName == null || AppDomain.CurrentDomain.GetAssemblies().Length != assemblyCount)
			{
				assemblyCount = AppDomain.CurrentDomain.GetAssemblies().Length;
				byName = new Dictionary<string, List<Type>>(StringComparer.OrdinalIgnoreCase);
				foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
				{
					Type[] types;
					try { types = a.GetTypes(); }
					catch (ReflectionTypeLoadException ex) { types = ex.Types.Where(t => t != null).ToArray(); }
					foreach (Type t in types)
					{
						if (!byName.TryGetValue(t.Name, out List<Type> list)) byName[t.Name] = list = new List<Type>();
						list.Add(t);
						if (t.FullName != t.Name && t.FullName != null)
						{
							if (!byName.TryGetValue(t.FullName, out list)) byName[t.FullName] = list = new List<Type>();
							list.Add(t);
						}
					}
				}
			}
			if (!byName.TryGetValue(name, out List<Type> found)) return null;
			return found.FirstOrDefault(t => baseType.IsAssignableFrom(t) && !t.IsAbstract && (ignoreCase || IsNamed(t, name)));
		}
	}

	/// <summary>
	/// The stand-in for scenes and prefabs, which are not written: fills a placeholder's serialized fields
	/// as Unity's serializer would fill a scene object.
	/// </summary>
	static class Placeholders
	{
		const int MaxDepth = 3;
		static readonly List<Component> queued = new List<Component>();
		static readonly Dictionary<GameObject, HashSet<Type>> chains = new Dictionary<GameObject, HashSet<Type>>();
		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

		internal static void Fill(Component c)
		{
			if (Engine.loading) queued.Add(c);
			else FillNow(c);
		}

		internal static void FillQueued()
		{
			while (queued.Count > 0)
			{
				Component c = queued[0];
				queued.RemoveAt(0);
				if (Object.Alive(c)) FillNow(c);
			}
		}

		/// <summary>A placeholder under the parent; without a parent (a ScriptableObject's field), a placeholder asset.</summary>
		internal static GameObject NewChild(GameObject parent, string name)
		{
			if (parent == null) return new GameObject(name, true) { isPlaceholder = true, placeholderDepth = 1 };
			GameObject go = new GameObject(name, parent.isAsset) { isPlaceholder = true, placeholderDepth = parent.placeholderDepth + 1, isFieldChild = true };
			go.transform.parent = parent.transform;
			go.layer = parent.layer;
			return go;
		}

		/// <summary>A settings asset's null fields, filled as a prefab's would be.</summary>
		internal static void FillScriptable(ScriptableObject so)
		{
			FillFields(so, null, new HashSet<Type> { so.GetType() });
		}

		static HashSet<Type> Chain(GameObject go)
		{
			return chains.TryGetValue(go, out HashSet<Type> set) ? set : new HashSet<Type>();
		}

		static void FillNow(Component c)
		{
			HashSet<Type> chain = new HashSet<Type>(Chain(c.gameObject)) { c.GetType() };
			FillFields(c, c.gameObject, chain);
		}

		/// <summary>Public, or [SerializeField]; not static, readonly or [NonSerialized]; base classes' too.</summary>
		internal static FieldInfo[] SerializedFields(Type type)
		{
			if (fieldCache.TryGetValue(type, out FieldInfo[] found)) return found;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object) && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly
						&& !typeof(Delegate).IsAssignableFrom(f.FieldType))
						list.Add(f);
			return fieldCache[type] = list.ToArray();
		}

		internal static bool IsSerializableClass(Type t)
		{
			return t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(t)
				&& !typeof(Delegate).IsAssignableFrom(t) && !typeof(IEnumerable).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null;
		}

		static void FillFields(object target, GameObject owner, HashSet<Type> chain)
		{
			foreach (FieldInfo f in SerializedFields(target.GetType()))
			{
				Type ft = f.FieldType;
				if (ft.IsValueType || f.GetValue(target) != null) continue;
				object value = null;
				if (ft == typeof(string)) value = "";
				else if (ft.IsArray) value = Array.CreateInstance(ft.GetElementType(), 0);
				else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) value = Activator.CreateInstance(ft);
				else if (ft == typeof(GameObject))
				{
					// Unity leaves an unassigned GameObject field null; here it gets a placeholder
					// child, until the owner is MaxDepth (3) levels deep.
					if (owner == null || owner.placeholderDepth < MaxDepth) value = NewChild(owner, f.Name);
				}
				else if (typeof(Component).IsAssignableFrom(ft)) value = ComponentFor(ft, f.Name, owner, chain);
				else if (IsSerializableClass(ft) && !chain.Contains(ft))
				{
					value = Activator.CreateInstance(ft);
					FillFields(value, owner, new HashSet<Type>(chain) { ft });
				}
				if (value != null) f.SetValue(target, value);
			}
		}

		static Component ComponentFor(Type type, string fieldName, GameObject owner, HashSet<Type> chain)
		{
			// Unity never wires an unassigned field. Here a scene object's field takes the one
			// live scene component of its type, but only if exactly one exists.
			if (owner != null && !owner.isAsset && Engine.SceneScriptAssemblies.Contains(type.Assembly))
			{
				Component only = null;
				int count = 0;
				foreach (GameObject go in Engine.SnapshotObjects())
					if (!go.isFieldChild)
					foreach (Component c in go.components)
						if (Object.Alive(c) && type.IsInstanceOfType(c) && count++ == 0) only = c;
				if (count == 1) return only;
			}
			if ((owner != null && owner.placeholderDepth >= MaxDepth) || type.IsAbstract || chain.Contains(type)) return null;
			GameObject child = NewChild(owner, fieldName);
			if (type == typeof(Transform)) return child.transform;
			chains[child] = new HashSet<Type>(chain) { type };
			return child.AddComponent(type);
		}
	}

	/// <summary>Instantiate's copy: the hierarchy, each component's serialized fields, references inside the copy remapped.</summary>
	static class Cloner
	{
		internal static GameObject CloneHierarchy(GameObject original, Transform parent)
		{
			Dictionary<object, object> map = new Dictionary<object, object>();
			List<(Component from, Component to)> pairs = new List<(Component, Component)>();
			GameObject root = CopyObjects(original, null, map, pairs);
			root.name = original.name + "(Clone)";
			foreach ((Component from, Component to) in pairs)
			{
				// The engine's own components keep their state in plain fields (a collider's box, a renderer's
				// material): copied as the serializer would copy their properties.
				for (Type t = from.GetType(); t != typeof(Component) && t.Assembly == typeof(Object).Assembly; t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (!f.IsInitOnly) f.SetValue(to, f.GetValue(from));
				foreach (FieldInfo f in Placeholders.SerializedFields(from.GetType()))
					if (IsCopied(f.FieldType)) f.SetValue(to, Copy(f.GetValue(from), map, 0));
				if (from is Behaviour bf && to is Behaviour bt && !bf.enabled) bt.enabledSilently = false;
			}
			if (parent != null) root.transform.parent = parent;
			foreach ((Component from, Component to) in pairs) Engine.ComponentAdded(to);
			return root;
		}

		static GameObject CopyObjects(GameObject src, Transform parent, Dictionary<object, object> map, List<(Component, Component)> pairs)
		{
			GameObject go = new GameObject(src.name, false)
			{
				isPlaceholder = src.isPlaceholder, placeholderDepth = src.placeholderDepth, activeSelfFlag = src.activeSelf,
				tag = src.tag, layer = src.layer
			};
			Transform t = go.transform;
			t.localPosition = src.transform.localPosition;
			t.localRotation = src.transform.localRotation;
			t.localScale = src.transform.localScale;
			if (parent != null)
			{
				t.parentRef = parent;
				parent.children.Add(t);
			}
			map[src] = go;
			map[src.transform] = t;
			foreach (Component c in src.components)
			{
				if (c is Transform || !Object.Alive(c)) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.gameObjectRef = go;
				go.components.Add(copy);
				map[c] = copy;
				pairs.Add((c, copy));
			}
			foreach (Transform child in src.transform.children) CopyObjects(child.gameObject, t, map, pairs);
			return go;
		}

		static bool IsCopied(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return IsCopied(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsCopied(t.GetGenericArguments()[0]);
			return Placeholders.IsSerializableClass(t);
		}

		static object Copy(object value, Dictionary<object, object> map, int depth)
		{
			if (value == null) return null;
			if (value is Object o) return map.TryGetValue(o, out object mapped) ? mapped : o;
			Type t = value.GetType();
			if (t.IsValueType || value is string || depth > 7) return value;
			if (value is Array a)
			{
				Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(Copy(a.GetValue(i), map, depth + 1), i);
				return copy;
			}
			if (value is IList list && t.IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(t);
				foreach (object item in list) copy.Add(Copy(item, map, depth + 1));
				return copy;
			}
			object obj = Activator.CreateInstance(t);
			foreach (FieldInfo f in Placeholders.SerializedFields(t))
				if (IsCopied(f.FieldType)) f.SetValue(obj, Copy(f.GetValue(value), map, depth + 1));
			return obj;
		}

		/// <summary>The copy's component that stands where the original's stood on the copied object.</summary>
		internal static Component Counterpart(Component original, GameObject copy)
		{
			return copy.components[original.gameObject.components.IndexOf(original)];
		}
	}
}
