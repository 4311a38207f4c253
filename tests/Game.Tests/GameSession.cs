using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Player;
using UnityEngine;
using Xunit;

// The engine stand-in is one global player, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>
	/// One run of the game as the console player joins it: a fresh device (data folder), the scene table,
	/// scene 0, and typed commands, against the one server stand-in the tests share.
	/// </summary>
	public sealed class GameSession : IDisposable
	{
		static GameServer.Server server;
		public static readonly string Root = GameServer.Server.FindRepositoryRoot();

		public readonly List<string> Lines = new List<string>();
		readonly PlayerHost host;
		readonly string dataFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

		public static GameServer.Server Server { get { return server; } }

		/// <summary>serverData: a data folder for the server stand-in (default: its own); scene: a scene name to start in.</summary>
		public GameSession(string serverData = null, string scene = null)
		{
			UseServer(serverData ?? GameServer.Server.DefaultDataDir(Root));
			Engine.Reset();
			Engine.Output = Lines.Add;
			host = new PlayerHost(new PlayerOptions { NoServer = true, DataFolder = dataFolder, Scene = scene });
			host.Start();
		}

		static void UseServer(string dataDir)
		{
			if (server != null && server.DataDir == dataDir) return;
			server?.Stop();
			server = new GameServer.Server(dataDir, GameServer.Server.NetworkPort(Root)) { Random = new System.Random(7) };
			server.Start();
		}

		public GameSession Do(params string[] commands)
		{
			foreach (string c in commands) host.Execute(c);
			return this;
		}

		public bool Saw(string fragment) { return Lines.Any(l => l.Contains(fragment)); }

		public void AssertSaw(params string[] fragments)
		{
			foreach (string f in fragments)
				Assert.True(Saw(f), "expected a line holding \"" + f + "\" in:\n" + string.Join("\n", Lines.TakeLast(60)));
		}

		public T Find<T>() where T : Component { return (T)PlayerHost.Target(typeof(T).Name); }

		public void Dispose()
		{
			host.Dispose();
			Engine.Reset();
			Engine.Output = Console.WriteLine;
			try { Directory.Delete(dataFolder, true); } catch (IOException) { }
		}

		/// <summary>From the start to the title, as a new user: the opening is skipped and the login refused.</summary>
		public GameSession ToTitle()
		{
			return Do("wait 1", "call OpeningMainPanel.OnClickSkip", "wait 2");
		}

		/// <summary>Registers a new user on the title and logs in.</summary>
		public GameSession Register(string name = "Alice")
		{
			return ToTitle().Do("set RegistAccountDlg.privacyToggle.value true", "set RegistAccountDlg.inputID.value " + name,
				"call RegistAccountDlg.OnClickConfirm", "wait 2");
		}

		/// <summary>From the title through the notice and the data loading to the lobby.</summary>
		public GameSession ToLobby(string name = "Alice")
		{
			return Register(name).Do("call EntranceMainPanel.OnClickStartButton", "wait 0.5", "call WebViewUI.OnClose", "wait 10");
		}
	}
}
