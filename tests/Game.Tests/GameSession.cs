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
			// The game's data managers live for the process, and the card list's holds the user of the session before:
			// a new player process starts without them.
			typeof(ZZDefinition.ZZGlobalSingletonData<ZZDP_Game>).GetField("instance_", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, null);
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

		/// <summary>The server's record of the logged-in user.</summary>
		public GameServer.User ServerUser { get { return server.FindUserByToken(Singleton<UserinfoManager>.Instance.Token); } }

		/// <summary>From the lobby, past the tutorial, to the single-quest map list.</summary>
		public GameSession ToQuestMain(string name = "Alice")
		{
			return ToLobby(name).Do("call UserinfoManager.SetTutorialStep 4", "call QuestButton.OnClick", "wait 2");
		}

		/// <summary>Picks the map and the stage, the first supporter and the current team, and starts.</summary>
		public GameSession EnterStage(int map = 1, int stage = 1)
		{
			return Do("call QuestMainWorldItem@world_map_" + map + ".OnClick", "wait 1", "call QuestSubStageScrollItem@sub_stage_" + stage + ".OnClick", "wait 1",
				"call SupporterScrollItem#1.OnClick", "wait 1", "call BattleReadyPanel.OnBattleStartClick", "wait 15");
		}

		/// <summary>
		/// Plays the battle as a player would: skips the story, picks the left category and answers each question when
		/// it has been read, by the policy (true: the right answer, false: the wrong one, null: let the time run out).
		/// Stops when the scene changes, a dialog stops the game, or the time is up.
		/// </summary>
		public GameSession Fight(Func<ZZData_Quiz, bool?> policy, float seconds = 300f, Func<bool> until = null)
		{
			float end = Time.time + seconds;
			while (Time.time < end && Application.loadedLevel == 4 && (until == null || !until()))
			{
				Do("wait 0.25");
				ZZScene_Stage stage = Engine.LiveComponents(typeof(ZZScene_Stage)).FirstOrDefault() as ZZScene_Stage;
				if (stage == null || OpenDialog("ContinueYesNoDlg")) break;
				if (stage.IsGameOver()) continue;
				if (Engine.LiveComponents(typeof(StoryTalkBox)).Count > 0) { Do("call StoryTalkBox.OnSkip"); continue; }
				if (stage.IsSelectQuizCategoryMode()) { Do("wait 0.5", "call ZZScene_Stage.OnClickQuizSelect 0"); continue; }
				ZZData_Quiz quiz = CurrentQuiz(stage);
				if (!stage.IsShowQuizING() || quiz == null || !Singleton<GameManager>.Instance.bottomUIManager.IsQuizTextAnimationComplete()) continue;
				bool? right = policy(quiz);
				if (right == null) continue;
				if (quiz.convertAnswerFor4in1 > 0)
					Do("call ZZScene_Stage.OnClickAnswer" + (right.Value ? quiz.convertAnswerFor4in1 : quiz.convertAnswerFor4in1 % 4 + 1));
				else
					Do((quiz.Answer == 1) == right.Value ? "call ZZScene_Stage.OnClickCorrect" : "call ZZScene_Stage.OnClickIncorrect");
			}
			return this;
		}

		public static bool OpenDialog(string name)
		{
			return Engine.LiveComponents(typeof(DialogBase)).Any(d => ((DialogBase)d).DlgName == name);
		}

		public static ZZData_Quiz CurrentQuiz(ZZScene_Stage stage)
		{
			return (ZZData_Quiz)typeof(ZZScene_Stage).GetField("currentQuiz", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(stage);
		}

		/// <summary>Answers the top dialog of that class with a button name, as its button would.</summary>
		public GameSession Answer(string dialogName, string button)
		{
			DialogBase dialog = Engine.LiveComponents(typeof(DialogBase)).Cast<DialogBase>().Last(d => d.DlgName == dialogName);
			dialog.OnButtonClick(button);
			dialog.Close(false);
			return this;
		}

		/// <summary>From the title through the notice and the data loading to the lobby.</summary>
		public GameSession ToLobby(string name = "Alice")
		{
			return Register(name).Do("call EntranceMainPanel.OnClickStartButton", "wait 0.5", "call WebViewUI.OnClose", "wait 10");
		}
	}
}
