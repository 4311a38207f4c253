// Stand-in for the Unity player loop: frames in virtual time, the MonoBehaviour life cycle, coroutines, Invoke, destruction and scene loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace UnityEngine
{
	/// <summary>
	/// What the console player (and the tests) use to drive the engine stand-in: the scene table, frames,
	/// the data folder and the output of the run. Not part of Unity's own surface.
	/// </summary>
	public static class Engine
	{
		/// <summary>Game time that one frame advances, unscaled.</summary>
		public static float FrameTime = 1f / 30f;
		/// <summary>Every line the engine prints (Debug.Log, HTTP requests, scene loads, opened URLs).</summary>
		public static Action<string> Output = Console.WriteLine;
		/// <summary>Exceptions thrown by game code inside a frame, logged and kept as Unity does.</summary>
		public static readonly List<Exception> Errors = new List<Exception>();
		/// <summary>Where Resources.Load looks for the game's resource files.</summary>
		public static string ResourcesFolder = Path.Combine(AppContext.BaseDirectory, "Resources");
		/// <summary>
		/// The assemblies of the game's own scripts. A placeholder's field of one of their component classes takes the
		/// one live object of that class in the scene, as a scene's wiring would; widgets and engine classes never do.
		/// </summary>
		public static readonly HashSet<System.Reflection.Assembly> SceneScriptAssemblies = new HashSet<System.Reflection.Assembly>();
		public static bool QuitRequested { get; internal set; }
		/// <summary>Raised after each frame, for the player's own bookkeeping.</summary>
		public static event Action FrameEnded;
		public static int FrameCount { get; private set; }

		static string dataFolder;
		/// <summary>PlayerPrefs, the device id and persistentDataPath live here; a fresh folder is a new device.</summary>
		public static string DataFolder
		{
			get
			{
				if (dataFolder == null) DataFolder = Path.Combine(Path.GetTempPath(), "player-" + Guid.NewGuid().ToString("N"));
				return dataFolder;
			}
			set
			{
				dataFolder = Path.GetFullPath(value);
				Directory.CreateDirectory(dataFolder);
				PlayerPrefs.Reload();
			}
		}

		class SceneEntry { public string name; public Action build; }
		static readonly Dictionary<int, SceneEntry> scenes = new Dictionary<int, SceneEntry>();

		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		class InvokeEntry { public Behaviour target; public string method; public float due, repeat; public int frameAdded; }
		static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		class DestroyEntry { public Object target; public float due; }
		static readonly List<DestroyEntry> destroyQueue = new List<DestroyEntry>();
		static readonly List<WWW> pendingHttp = new List<WWW>();
		static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		internal static bool loading;
		static readonly List<MonoBehaviour> loadedBehaviours = new List<MonoBehaviour>();
		static AsyncOperation pendingLoad;
		static bool inEndOfFrame;

		internal static float time, unscaledTime, deltaTime, timeScale = 1f;

		// ---- the scene table -------------------------------------------------------------------

		/// <summary>Registers a scene: its build index, its name and what builds its objects.</summary>
		public static void RegisterScene(int index, string name, Action build)
		{
			scenes[index] = new SceneEntry { name = name, build = build };
		}

		/// <summary>A scene object that no file describes: a placeholder carrying the given components.</summary>
		public static GameObject CreateSceneObject(string name, Transform parent, params Type[] components)
		{
			GameObject go = new GameObject(name) { isPlaceholder = true };
			if (parent != null) go.transform.parent = parent;
			foreach (Type t in components) go.AddComponent(t);
			return go;
		}

		/// <summary>A prefab that no file describes, for a scene's prefab fields: a placeholder asset carrying the given components.</summary>
		public static GameObject CreatePrefab(string name, params Type[] components)
		{
			GameObject go = new GameObject(name, true) { isPlaceholder = true };
			foreach (Type t in components) go.AddComponent(t);
			return go;
		}

		/// <summary>A scene's animation event: when the named clip plays, the function is sent to the animated object at that time.</summary>
		public static void AddAnimationEvent(Animation animation, string clip, float time, string function)
		{
			AddClipEvent(animation.clips, clip, time, function);
		}

		/// <summary>
		/// A scene's animator event: when the state of that name is entered (by its trigger, or "" when the object is
		/// switched on), the function is sent to the animated object at that time.
		/// </summary>
		public static void AddAnimatorEvent(Animator animator, string state, float time, string function)
		{
			AddClipEvent(animator.clips, state, time, function);
		}

		static void AddClipEvent(Dictionary<string, AnimationClip> clips, string name, float time, string function)
		{
			if (!clips.TryGetValue(name, out AnimationClip clip)) clips[name] = clip = new AnimationClip { name = name };
			clip.events.Add((time, function));
		}

		public static IEnumerable<string> SceneNames { get { return scenes.OrderBy(s => s.Key).Select(s => s.Key + " " + s.Value.name); } }

		internal static int SceneIndexOf(string name)
		{
			foreach (KeyValuePair<int, SceneEntry> s in scenes)
				if (s.Value.name == name) return s.Key;
			throw new ArgumentException("Scene '" + name + "' couldn't be loaded because it is not in the scene table.");
		}

		internal static AsyncOperation RequestLoad(int index)
		{
			if (!scenes.ContainsKey(index)) throw new ArgumentException("Scene " + index + " is not in the scene table.");
			pendingLoad = new AsyncOperation { sceneIndex = index };
			return pendingLoad;
		}

		/// <summary>Loads a scene now: used to start the player with scene 0 or another.</summary>
		public static void LoadSceneNow(int index)
		{
			RequestLoad(index);
			ProcessPendingLoad();
		}

		static void ProcessPendingLoad()
		{
			AsyncOperation op = pendingLoad;
			if (op == null || !op.allowSceneActivation) return;
			pendingLoad = null;
			SceneEntry entry = scenes[op.sceneIndex];
			foreach (GameObject go in objects.ToArray())
				if (Object.Alive(go) && go.transform.parentRef == null && !go.keptOnLoad) DestroyNow(go);
			foreach (Coroutine c in coroutines) if (!Object.Alive(c.owner)) c.done = true;
			Application.loadedLevel = op.sceneIndex;
			Application.loadedLevelName = entry.name;
			Output("[scene] " + op.sceneIndex + " " + entry.name);
			loading = true;
			try
			{
				Guard(entry.build);
				Placeholders.FillQueued();
			}
			finally { loading = false; }
			foreach (MonoBehaviour mb in loadedBehaviours.ToArray())
				if (Object.Alive(mb) && !mb.awoken && mb.gameObject.activeInHierarchy) Awaken(mb);
			loadedBehaviours.Clear();
			op.isDone = true;
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (Object.Alive(mb) && mb.awoken && mb.gameObject.activeInHierarchy)
					Messages.CallDeclared(mb, "OnLevelWasLoaded", op.sceneIndex);
		}

		// ---- frames ----------------------------------------------------------------------------

		/// <summary>
		/// Runs frames until that much unscaled game time has passed, or the game quits; beforeFrame, given the frame's
		/// number and their count, injects the input of each frame.
		/// </summary>
		public static void Run(float seconds, Action<int, int> beforeFrame = null)
		{
			int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
			for (int i = 0; i < frames && !QuitRequested; i++)
			{
				beforeFrame?.Invoke(i, frames);
				Step();
			}
		}

		/// <summary>
		/// The application goes to the background for that much time and comes back: OnApplicationPause(true), the
		/// real-time clock moves on while no frame runs, then OnApplicationPause(false).
		/// </summary>
		public static void Pause(float seconds)
		{
			SendPause(true);
			unscaledTime += seconds;
			SendPause(false);
		}

		static void SendPause(bool paused)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (Object.Alive(mb) && mb.awoken && mb.gameObject.activeInHierarchy) Messages.CallDeclared(mb, "OnApplicationPause", paused);
		}

		/// <summary>One frame; it waits first for HTTP requests in flight, so runs repeat.</summary>
		public static void Step()
		{
			WaitForHttp();
			FrameCount++;
			unscaledTime += FrameTime;
			deltaTime = FrameTime * timeScale;
			time += deltaTime;

			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (mb.started || !mb.awoken || !mb.isActiveAndEnabled) continue;
				mb.started = true;
				object r = Messages.CallDeclared(mb, "Start", null);
				if (r is IEnumerator e) StartCoroutine(mb, e, null);
			}
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.started && mb.isActiveAndEnabled) Messages.CallDeclared(mb, "Update", null);
			Physics.Step(deltaTime, touching);
			RunInvokes();
			RunCoroutines(false);
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.started && mb.isActiveAndEnabled) Messages.CallDeclared(mb, "LateUpdate", null);
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.started && mb.isActiveAndEnabled) Messages.CallDeclared(mb, "OnGUI", null);
			inEndOfFrame = true;
			RunCoroutines(true);
			inEndOfFrame = false;
			foreach (DestroyEntry d in destroyQueue.ToArray())
				if (d.due <= time)
				{
					destroyQueue.Remove(d);
					DestroyNow(d.target);
				}
			if (pendingLoad != null) pendingLoad.progress = pendingLoad.allowSceneActivation ? 1f : 0.9f;
			ProcessPendingLoad();
			Input.EndFrame();
			GUI.EndFrame();
			FrameEnded?.Invoke();
		}

		static void WaitForHttp()
		{
			WWW[] requests;
			lock (pendingHttp)
			{
				requests = pendingHttp.ToArray();
				pendingHttp.Clear();
			}
			if (requests.Length == 0) return;
			Task.WaitAll(requests.Select(r => r.task).ToArray(), TimeSpan.FromSeconds(120));
			foreach (WWW r in requests) r.Deliver();
		}

		internal static void AddHttp(WWW request) { lock (pendingHttp) pendingHttp.Add(request); }

		// ---- objects and the life cycle ----------------------------------------------------------

		internal static void Register(GameObject go) { objects.Add(go); }

		internal static GameObject[] SnapshotObjects() { return objects.Where(Object.Alive).ToArray(); }

		/// <summary>The live components of a type on active objects, in the order their objects were made.</summary>
		public static List<Component> LiveComponents(Type type, bool activeOnly = true)
		{
			List<Component> found = new List<Component>();
			foreach (GameObject go in SnapshotObjects())
				if (!activeOnly || go.activeInHierarchy)
					foreach (Component c in go.components)
						if (Object.Alive(c) && type.IsInstanceOfType(c)) found.Add(c);
			return found;
		}

		/// <summary>The class of that simple or full name among the loaded assemblies, or null.</summary>
		public static Type FindType(string name) { return TypeNames.Find(name, typeof(object)); }

		internal static void ComponentAdded(Component c)
		{
			if (!(c is MonoBehaviour mb)) return;
			behaviours.Add(mb);
			if (loading) loadedBehaviours.Add(mb);
			else if (mb.gameObject.activeInHierarchy) Awaken(mb);
		}

		static void Awaken(MonoBehaviour mb)
		{
			mb.awoken = true;
			Messages.CallDeclared(mb, "Awake", null);
			if (mb.isActiveAndEnabled) Messages.CallDeclared(mb, "OnEnable", null);
		}

		internal static void HierarchyActivationChanged(GameObject go, bool active)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (active && c is Animator animator && animator.clips.ContainsKey("")) animator.Play("");
				if (!(c is MonoBehaviour mb) || !Object.Alive(mb)) continue;
				if (active)
				{
					if (!mb.awoken) { if (!loading) Awaken(mb); }
					else if (mb.enabled) Messages.CallDeclared(mb, "OnEnable", null);
				}
				else
				{
					if (mb.awoken && mb.enabled) Messages.CallDeclared(mb, "OnDisable", null);
					StopCoroutines(mb, co => true);
				}
			}
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.activeSelf) HierarchyActivationChanged(child.gameObject, active);
		}

		internal static void BehaviourEnabledChanged(MonoBehaviour mb, bool enabled)
		{
			if (!mb.awoken || !mb.gameObject.activeInHierarchy) return;
			Messages.CallDeclared(mb, enabled ? "OnEnable" : "OnDisable", null);
		}

		internal static void MoveBetweenSceneAndAsset(Transform t, bool toAsset)
		{
			foreach (Transform d in t.SelfAndDescendants())
			{
				GameObject go = d.gameObject;
				go.isAsset = toAsset;
				if (toAsset) objects.Remove(go);
				else
				{
					objects.Add(go);
					foreach (Component c in go.components.ToArray()) ComponentAdded(c);
				}
			}
		}

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			destroyQueue.Add(new DestroyEntry { target = obj, due = time + delay });
		}

		internal static void DestroyNow(Object obj)
		{
			if (!Object.Alive(obj)) return;
			if (obj is GameObject go)
			{
				go.transform.parentRef?.children.Remove(go.transform);
				go.transform.parentRef = null;
				DestroyTree(go);
			}
			else if (obj is Transform)
				Debug.LogError("Can't destroy Transform component of '" + obj.name + "'.");
			else if (obj is Component c)
			{
				DestroyComponent(c);
				c.gameObjectRef.components.Remove(c);
			}
			else obj.destroyed = true;
		}

		static void DestroyTree(GameObject go)
		{
			foreach (Transform child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
			foreach (Component c in go.components.ToArray()) DestroyComponent(c);
			go.destroyed = true;
			objects.Remove(go);
		}

		static void DestroyComponent(Component c)
		{
			if (c is MonoBehaviour mb && mb.awoken)
			{
				if (mb.isActiveAndEnabled) Messages.CallDeclared(mb, "OnDisable", null);
				Messages.CallDeclared(mb, "OnDestroy", null);
			}
			c.destroyed = true;
			if (c is MonoBehaviour b)
			{
				behaviours.Remove(b);
				StopCoroutines(b, co => true);
				CancelInvokes(b);
			}
		}

		/// <summary>Destroys every object, stops every coroutine and resets time and input: a fresh player.</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray())
				if (Object.Alive(go) && go.transform.parentRef == null) DestroyNow(go);
			objects.Clear();
			behaviours.Clear();
			coroutines.Clear();
			invokes.Clear();
			destroyQueue.Clear();
			touching.Clear();
			pendingLoad = null;
			time = unscaledTime = deltaTime = 0f;
			timeScale = 1f;
			FrameCount = 0;
			QuitRequested = false;
			Errors.Clear();
			Resources.ClearCache();
			Caching.CleanCache();
		}

		// ---- coroutines and Invoke ---------------------------------------------------------------

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { owner = owner, root = routine, methodName = methodName };
			co.stack.Push(routine);
			coroutines.Add(co);
			Advance(co);
			return co;
		}

		static void Advance(Coroutine co)
		{
			co.waitFor = null;
			while (!co.done)
			{
				if (co.stack.Count == 0) { co.done = true; break; }
				IEnumerator top = co.stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception ex)
				{
					Messages.LogException(ex);
					co.done = true;
					break;
				}
				if (!moved) { co.stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
				if (y is Coroutine other && other.done) continue;
				co.waitFor = y ?? FrameMarker.Instance;
				co.resumeAt = y is WaitForSeconds w ? time + w.seconds : 0f;
				co.yieldFrame = FrameCount;
				co.yieldedAtEnd = inEndOfFrame;
				break;
			}
			if (co.done) coroutines.Remove(co);
		}

		sealed class FrameMarker { public static readonly FrameMarker Instance = new FrameMarker(); }

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done) continue;
				if (!Object.Alive(co.owner)) { co.done = true; coroutines.Remove(co); continue; }
				object w = co.waitFor;
				bool ready;
				if (w is WaitForEndOfFrame) ready = endOfFrame && !(co.yieldFrame == FrameCount && co.yieldedAtEnd);
				else if (endOfFrame) ready = false;
				else if (w is WaitForSeconds) ready = time >= co.resumeAt;
				else if (w is WWW www) ready = www.isDone;
				else if (w is AsyncOperation op) ready = op.isDone;
				else if (w is Coroutine other) ready = other.done;
				else ready = co.yieldFrame < FrameCount;
				if (ready) Advance(co);
			}
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			foreach (Coroutine co in coroutines.ToArray())
				if (co.owner == (object)owner && which(co))
				{
					co.done = true;
					coroutines.Remove(co);
				}
		}

		internal static void AddInvoke(Behaviour target, string method, float delay, float repeat)
		{
			invokes.Add(new InvokeEntry { target = target, method = method, due = time + delay, repeat = repeat, frameAdded = FrameCount });
		}

		internal static void CancelInvokes(Behaviour target) { invokes.RemoveAll(i => i.target == (object)target); }

		/// <summary>The target's pending invokes come factor times as late from now (an animator's speed changed).</summary>
		internal static void RescaleInvokes(Behaviour target, float factor)
		{
			foreach (InvokeEntry i in invokes)
				if (i.target == (object)target && i.due > time) i.due = time + (i.due - time) * factor;
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry inv in invokes.OrderBy(i => i.due).ToArray())
			{
				if (!invokes.Contains(inv) || inv.due > time || inv.frameAdded >= FrameCount) continue;
				if (!Object.Alive(inv.target)) { invokes.Remove(inv); continue; }
				if (inv.repeat > 0f) inv.due += inv.repeat;
				else invokes.Remove(inv);
				if (inv.target is MonoBehaviour mb) Messages.Invoke(mb, inv.method, null, false);
				else inv.target.gameObject.SendMessage(inv.method, SendMessageOptions.DontRequireReceiver);
			}
		}

		/// <summary>Runs game code as the engine does: an exception is logged and the frame goes on.</summary>
		internal static void Guard(Action action)
		{
			try { action(); }
			catch (Exception ex) { Messages.LogException(ex); }
		}
	}

	public sealed class AsyncOperation : YieldInstruction
	{
		internal int sceneIndex;
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
		public bool allowSceneActivation { get; set; } = true;
	}
}
