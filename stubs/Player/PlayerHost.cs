// Stand-in for the Unity player: starts the server stand-in and the first scene, and turns typed commands into touches and the passing of time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

namespace Player
{
	public class PlayerOptions
	{
		public string Script;
		public string DataFolder;
		public bool NoServer;
		public string ServerData;
		public string Scene;

		public static PlayerOptions Parse(string[] args)
		{
			PlayerOptions o = new PlayerOptions();
			for (int i = 0; i < args.Length; i++)
			{
				switch (args[i])
				{
				case "--data": o.DataFolder = args[++i]; break;
				case "--no-server": o.NoServer = true; break;
				case "--server-data": o.ServerData = args[++i]; break;
				case "--scene": o.Scene = args[++i]; break;
				default: o.Script = args[i]; break;
				}
			}
			return o;
		}
	}

	public class PlayerHost : IDisposable
	{
		readonly PlayerOptions options;
		GameServer.Server server;
		readonly HashSet<DialogBase> reportedDialogs = new HashSet<DialogBase>();

		public bool Finished { get { return Engine.QuitRequested; } }

		public PlayerHost(PlayerOptions options) { this.options = options; }

		public void Start()
		{
			if (!options.NoServer)
			{
				string root = GameServer.Server.FindRepositoryRoot();
				server = new GameServer.Server(options.ServerData ?? GameServer.Server.DefaultDataDir(root), GameServer.Server.NetworkPort(root));
				server.Start();
				Engine.Output("[server] " + server.BaseUrl);
			}
			if (options.DataFolder != null) Engine.DataFolder = options.DataFolder;
			SceneTable.Register();
			Engine.FrameEnded += ReportNewDialogs;
			int first = 0;
			if (options.Scene != null)
			{
				KeyValuePair<int, string> found = SceneTable.Names.FirstOrDefault(s => s.Value == options.Scene);
				if (found.Value == null) throw new ArgumentException("No scene named " + options.Scene + " in the scene table.");
				first = found.Key;
			}
			// Without --scene this loads scene 0, as a Unity player starts with the first scene of
			// its build settings; --scene can start a run at any scene the scene table names,
			// which a Unity player cannot do.
			Engine.LoadSceneNow(first);
		}

		public void Dispose()
		{
			Engine.FrameEnded -= ReportNewDialogs;
			server?.Stop();
		}

		/// <summary>One typed command: wait, pause, touch, call, set, press, show, scene or quit. Blank lines and # comments do nothing.</summary>
		public void Execute(string line)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) return;
			Engine.Output("> " + line);
			List<string> words = Split(line);
			try
			{
				switch (words[0])
				{
				case "wait":
					Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
					break;
				case "pause":
					Engine.Pause(float.Parse(words[1], CultureInfo.InvariantCulture));
					break;
				case "touch":
					Hold(words.Skip(1).Select(w => float.Parse(w, CultureInfo.InvariantCulture)).ToArray());
					break;
				case "call":
					Call(words[1], words.Skip(2).ToList());
					break;
				case "set":
					Set(words[1], line.Substring(line.IndexOf(words[1], 4, StringComparison.Ordinal) + words[1].Length).Trim().Trim('"'));
					break;
				case "press":
					GUI.InjectPress(string.Join(" ", words.Skip(1)));
					break;
				case "show":
					Show(words.Count > 1 ? words[1] : null);
					break;
				case "scene":
					Engine.Output("[scene] " + Application.loadedLevel + " " + Application.loadedLevelName
						+ string.Format(CultureInfo.InvariantCulture, " (game time {0:F2} s, time scale {1})", Time.time, Time.timeScale));
					break;
				case "quit":
					Application.Quit();
					break;
				default:
					Engine.Output("[player] unknown command: " + words[0]);
					break;
				}
			}
			catch (Exception ex)
			{
				while (ex is TargetInvocationException && ex.InnerException != null) ex = ex.InnerException;
				Engine.Output("[player] " + ex.GetType().Name + ": " + ex.Message);
			}
			ReportNewDialogs();
		}

		/// <summary>X Y SECONDS: a finger held at that screen point (pixels, from the bottom left) for that much game time.</summary>
		static void Hold(float[] args)
		{
			// One finger stays at one fixed point: it begins on the first frame, ends on the last
			// and is stationary in between. No moved phase is ever injected, unlike a real touch
			// screen read through Unity's Input.
			Engine.Run(args[2], (i, frames) => Input.InjectTouch(new Vector2(args[0], args[1]),
				i == 0 ? TouchPhase.Began : i == frames - 1 ? TouchPhase.Ended : TouchPhase.Stationary));
		}

		static List<string> Split(string line)
		{
			List<string> words = new List<string>();
			StringBuilder word = new StringBuilder();
			bool quoted = false, any = false;
			foreach (char c in line)
			{
				if (c == '"') { quoted = !quoted; any = true; }
				else if (char.IsWhiteSpace(c) && !quoted)
				{
					if (any) words.Add(word.ToString());
					word.Clear();
					any = false;
				}
				else { word.Append(c); any = true; }
			}
			if (any) words.Add(word.ToString());
			return words;
		}

		/// <summary>
		/// TYPE, TYPE#N or TYPE@OBJECT: the N-th (from 1) live, active component of that class, or the one on the
		/// object of that name.
		/// </summary>
		public static Component Target(string spec)
		{
			string typeName = spec, objectName = null;
			int n = 1;
			int hash = spec.IndexOf('#'), at = spec.IndexOf('@');
			if (hash >= 0)
			{
				typeName = spec.Substring(0, hash);
				n = int.Parse(spec.Substring(hash + 1), CultureInfo.InvariantCulture);
			}
			else if (at >= 0)
			{
				typeName = spec.Substring(0, at);
				objectName = spec.Substring(at + 1);
			}
			Type type = Engine.FindType(typeName);
			if (type == null) throw new ArgumentException("no class named " + typeName);
			List<Component> found = Engine.LiveComponents(type);
			if (objectName != null) found = found.Where(c => c.name == objectName).ToList();
			if (found.Count < n) throw new ArgumentException("no live, active " + spec);
			return found[n - 1];
		}

		void Call(string spec, List<string> args)
		{
			int dot = spec.LastIndexOf('.');
			Component target = Target(spec.Substring(0, dot));
			string name = spec.Substring(dot + 1);
			foreach (MethodInfo m in Methods(target.GetType(), name))
			{
				ParameterInfo[] ps = m.GetParameters();
				if (args.Count > ps.Length || args.Count < ps.Count(p => !p.IsOptional)) continue;
				object[] values = new object[ps.Length];
				for (int i = 0; i < ps.Length; i++)
					values[i] = i < args.Count ? Argument(args[i], ps[i].ParameterType) : ps[i].DefaultValue;
				object result = m.Invoke(target, values);
				if (result is IEnumerator routine && target is MonoBehaviour mb) mb.StartCoroutine(routine);
				else if (m.ReturnType != typeof(void)) Engine.Output("[player] = " + Format(result));
				return;
			}
			throw new ArgumentException(target.GetType().Name + " has no method " + name + " taking " + args.Count + " arguments");
		}

		/// <summary>A call's argument; where the method wants a GameObject, a Transform or a component, the live, active scene object of that name or path.</summary>
		static object Argument(string text, Type type)
		{
			if (text == "null" || (type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type))) return Convert(text, type);
			GameObject go = GameObject.Find(text);
			if (go == null) throw new ArgumentException("no live, active object named " + text);
			return type == typeof(GameObject) ? (object)go : go.GetComponent(type) ?? throw new ArgumentException(text + " has no " + type.Name);
		}

		static IEnumerable<MethodInfo> Methods(Type type, string name)
		{
			for (Type t = type; t != null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && !m.IsGenericMethodDefinition) yield return m;
		}

		/// <summary>TYPE[#N].MEMBER[.MEMBER]: sets the last member, writing changed structs back along the path.</summary>
		void Set(string spec, string text)
		{
			int dot = spec.IndexOf('.', Math.Max(0, spec.IndexOf('@')));
			SetPath(Target(spec.Substring(0, dot)), spec.Substring(dot + 1).Split('.'), 0, text);
		}

		static void SetPath(object owner, string[] parts, int index, string text)
		{
			Type type = owner.GetType();
			Type memberType = MemberType(type, parts[index]);
			if (index == parts.Length - 1)
			{
				SetMember(owner, parts[index], Convert(text, memberType));
				return;
			}
			object child = GetMember(owner, parts[index]);
			if (child == null) throw new ArgumentException(parts[index] + " is null");
			SetPath(child, parts, index + 1, text);
			if (memberType.IsValueType) SetMember(owner, parts[index], child);
		}

		const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		static MemberInfo Member(Type type, string name)
		{
			for (Type t = type; t != null; t = t.BaseType)
			{
				PropertyInfo p = t.GetProperty(name, Any | BindingFlags.DeclaredOnly);
				if (p != null) return p;
				FieldInfo f = t.GetField(name, Any | BindingFlags.DeclaredOnly);
				if (f != null) return f;
			}
			throw new ArgumentException(type.Name + " has no member " + name);
		}

		static Type MemberType(Type type, string name)
		{
			MemberInfo m = Member(type, name);
			return m is PropertyInfo p ? p.PropertyType : ((FieldInfo)m).FieldType;
		}

		static object GetMember(object owner, string name)
		{
			MemberInfo m = Member(owner.GetType(), name);
			return m is PropertyInfo p ? p.GetValue(owner) : ((FieldInfo)m).GetValue(owner);
		}

		static void SetMember(object owner, string name, object value)
		{
			MemberInfo m = Member(owner.GetType(), name);
			if (m is PropertyInfo p) p.SetValue(owner, value);
			else ((FieldInfo)m).SetValue(owner, value);
		}

		static object Convert(string text, Type type)
		{
			if (type == typeof(string)) return text;
			if (type.IsEnum) return Enum.Parse(type, text, true);
			if (type == typeof(bool)) return text == "1" || text.Equals("true", StringComparison.OrdinalIgnoreCase);
			if (typeof(UnityEngine.Object).IsAssignableFrom(type) || type == typeof(object))
				return text == "null" ? null : (object)text;
			return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
		}

		/// <summary>No class: the text of every live label. A class: that component's fields and properties.</summary>
		void Show(string spec)
		{
			if (spec == null)
			{
				foreach (Component c in Engine.LiveComponents(typeof(UILabel)))
				{
					string text = ((UILabel)c).text;
					if (!string.IsNullOrEmpty(text)) Engine.Output("[label] " + PathOf(c.transform) + ": " + text.Replace("\n", "\\n"));
				}
				return;
			}
			Component target = Target(spec);
			Engine.Output("[show] " + PathOf(target.transform) + " " + target.GetType().Name);
			Engine.Output("  position = " + target.transform.position + ", rotation = " + target.transform.eulerAngles);
			for (Type t = target.GetType(); t != null && t.Assembly != typeof(Component).Assembly; t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(Any | BindingFlags.DeclaredOnly))
					if (!f.Name.Contains("<")) Engine.Output("  " + f.Name + " = " + Format(f.GetValue(target)));
				foreach (PropertyInfo p in t.GetProperties(Any | BindingFlags.DeclaredOnly))
					if (p.GetIndexParameters().Length == 0 && p.GetMethod != null)
					{
						object value;
						try { value = p.GetValue(target); }
						catch (TargetInvocationException) { continue; }
						Engine.Output("  " + p.Name + " = " + Format(value));
					}
			}
		}

		static string PathOf(Transform t)
		{
			string path = t.name;
			for (Transform p = t.parent; p != null; p = p.parent) path = p.name + "/" + path;
			return path;
		}

		static string Format(object value)
		{
			if (value == null) return "null";
			if (value is UnityEngine.Object o) return o ? o.name : "null (destroyed)";
			if (value is string s) return "\"" + s.Replace("\n", "\\n") + "\"";
			if (value is IEnumerable list)
			{
				List<string> items = list.Cast<object>().Take(10).Select(Format).ToList();
				int count = list.Cast<object>().Count();
				return "[" + count + "] " + string.Join(", ", items) + (count > 10 ? ", ..." : "");
			}
			return System.Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		/// <summary>Prints each dialog the first time it is seen open.</summary>
		void ReportNewDialogs()
		{
			foreach (Component c in Engine.LiveComponents(typeof(DialogBase)))
			{
				DialogBase dlg = (DialogBase)c;
				if (string.IsNullOrEmpty(dlg.DlgName) || !reportedDialogs.Add(dlg)) continue;
				string comment = (string)typeof(DialogBase).GetField("comment_", Any).GetValue(dlg);
				Engine.Output("[dialog] " + dlg.DlgName + (string.IsNullOrEmpty(comment) ? "" : ": " + comment.Replace("\n", "\\n")));
			}
			reportedDialogs.RemoveWhere(d => !d);
		}
	}
}
