/*
 * Checks the start of the game up to the lobby. Each test runs a GameSession, either from the
 * start or advanced first by ToTitle, Register or ToLobby, then drives it with text commands and
 * checks the logged lines and the client's singletons. The maintenance test edits a private copy
 * of the server data made by CopyServerData and deletes it in a finally block, so a failing assert
 * still removes the folder.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>J1-J8: from the start to the lobby.</summary>
	public class BootTests
	{
		[Fact]
		public void J1_StartLoadsTheCoreSceneThenTheOpening()
		{
			using (GameSession game = new GameSession())
			{
				game.Do("wait 1");
				// The core scene loads first, the analytics session starts, then the opening movie
				// plays.
				game.AssertSaw("[scene] 0 CoreScene", "[igaworks] startSession", "[scene] 23 OpeningMovie");
				// A new user starts on tutorial step 1.
				Assert.Equal(1, Singleton<UserinfoManager>.Instance.GetTutorialStep());
			}
		}

		[Fact]
		public void J2_OpeningWaitsForANewUserAndMovesOnByItselfOtherwise()
		{
			using (GameSession game = new GameSession())
			{
				game.Do("wait 3");
				// For a new user the opening still waits after three seconds; only the skip button
				// moves it on.
				Assert.False(game.Saw("[scene] 1 Entrance"));
				game.Do("call OpeningMainPanel.OnClickSkip", "wait 1");
				game.AssertSaw("[scene] 1 Entrance");
			}
			using (GameSession game = new GameSession())
			{
				// Once the tutorial step is 4, the opening moves to the entrance within 1.5
				// seconds without a click.
				game.Do("call UserinfoManager.SetTutorialStep 4", "wait 1.5");
				game.AssertSaw("[scene] 1 Entrance");
			}
		}

		[Fact]
		public void J3_TitleChecksMaintenanceAndVersionThenRefusesAnUnknownDevice()
		{
			using (GameSession game = new GameSession().ToTitle())
			{
				// The title fetches the maintenance and server lists, then checks the device; an
				// unknown device gets the registration dialog.
				game.AssertSaw("maintenance.csv", "serverlist.csv", "/api/user/CheckRegistedDevice -> 200", "[dialog] RegistAccountDlg");
			}
		}

		[Fact]
		public void J3_ActiveMaintenanceOrAMissingVersionStopsAtTheTitle()
		{
			string copy = CopyServerData();
			try
			{
				// The window reaches from long past to far future, so maintenance is active
				// whenever the test runs.
				File.WriteAllText(Path.Combine(copy, "maintenance.csv"), "FromDate,ToDate,Description\n2000-01-01 00:00:00,2999-01-01 00:00:00,Servers are being upgraded\n");
				using (GameSession game = new GameSession(copy).ToTitle())
				{
					game.AssertSaw("[dialog] DefaultOk: メンテナンス中", "Servers are being upgraded");
					Assert.False(game.Saw("CheckRegistedDevice"));
				}
				// An empty maintenance list clears the first stop, so the second session can only
				// be stopped by the version.
				File.WriteAllText(Path.Combine(copy, "maintenance.csv"), "FromDate,ToDate,Description\n");
				// Lists only client version 0.9.0, which the test expects not to match the
				// client's.
				File.WriteAllText(Path.Combine(copy, "serverlist.csv"), "ClientVer,App,Login,Notice\n0.9.0,{base},{base},{base}/notice.html\n");
				using (GameSession game = new GameSession(copy).ToTitle())
				{
					game.AssertSaw("[dialog] DefaultOk: クライアントのバージョンが違います");
					Assert.False(game.Saw("CheckRegistedDevice"));
				}
			}
			finally { Directory.Delete(copy, true); }
		}

		[Fact]
		public void J4_RegistrationChecksTheNameThenRegistersAndLogsIn()
		{
			using (GameSession game = new GameSession().ToTitle())
			{
				// Confirm checks run in turn: the terms toggle, an empty nickname, a name under
				// two characters, then a banned word.
				game.Do("call RegistAccountDlg.OnClickConfirm");
				game.AssertSaw("[dialog] DefaultOk: 利用規約に同意をチェックしてください");
				game.Do("set RegistAccountDlg.privacyToggle.value true", "call RegistAccountDlg.OnClickConfirm");
				game.AssertSaw("[dialog] DefaultOk: ニックネームを入力してください");
				game.Do("set RegistAccountDlg.inputID.value A", "call RegistAccountDlg.OnClickConfirm");
				game.AssertSaw("[dialog] DefaultOk: 2文字以上入力してください");
				game.Do("set RegistAccountDlg.inputID.value myidiotname", "call RegistAccountDlg.OnClickConfirm");
				game.AssertSaw("対象文字 : idiot");
				// None of the rejected names may reach the server.
				Assert.False(game.Saw("AddNewUser"));

				game.Do("set RegistAccountDlg.inputID.value Alice", "call RegistAccountDlg.OnClickConfirm", "wait 2");
				game.AssertSaw("/api/user/AddNewUser -> 200");
				Assert.False(string.IsNullOrEmpty(Singleton<UserinfoManager>.Instance.Token));
				// The server's user found by the client's new token must carry the registered
				// name.
				Assert.Equal("Alice", GameSession.Server.FindUserByToken(Singleton<UserinfoManager>.Instance.Token).NickName);
			}
		}

		[Fact]
		public void J6_DataLoadingParsesEveryTableAndReachesTheLobby()
		{
			using (GameSession game = new GameSession().ToLobby())
			{
				game.AssertSaw("/api/user/GetInfos -> 200", "_AssetBundleInfo_android", "QuizBossNormal.csv", "/api/friend/GetSupporterList -> 200", "[scene] 2 MainScene");
				// Exactly 25 master data tables are fetched.
				Assert.Equal(25, game.Lines.Count(l => l.StartsWith("[http] GET") && l.Contains("/master/")));
				ZZDataContainer data = ZZDataContainer.Instance;
				Assert.NotEmpty(data.characterList);
				Assert.NotEmpty(data.questStageList);
				Assert.NotEmpty(data.userLevelList);
				Assert.NotEmpty(Singleton<QuizDataManager>.Instance.GetQuizCategory());
				// A new user holds five cards.
				Assert.Equal(5, Singleton<UserinfoManager>.Instance.HasCards.Count);
				Assert.Empty(Engine.Errors);
			}
		}

		[Fact]
		public void J7_TheLoadingMiniGameAsksAndScoresQuizzes()
		{
			using (GameSession game = new GameSession().Register())
			{
				game.Do("call EntranceMainPanel.OnClickStartButton", "call WebViewUI.OnClose", "wait 3.4",
					"call MiniGameQuiz.OnQuizStart", "wait 1.8");
				MiniGameQuiz quiz = game.Find<MiniGameQuiz>();
				// Ten or more bundles to download: the mini game runs in the tip's place.
				Assert.Null(GameObject.Find("TipManager"));
				Assert.True(quiz.IsQuizSelect());
				string asked = quiz.quizLabel.text;
				// The quiz is looked up by its shown text, so the test picks the right answer
				// whichever was drawn.
				int answer = ZZDataContainer.Instance.quizListForMiniGame.First(q => q.Quiz == asked).Answer;
				game.Do(answer == 1 ? "call MiniGameQuiz.OnClickO" : "call MiniGameQuiz.OnClickX");
				// One right answer sets the correct-count label to 1 and closes the choice.
				Assert.Equal("1", quiz.correctLabel.text);
				Assert.False(quiz.IsQuizSelect());
			}
		}

		[Fact]
		public void J8_LobbyShowsTheUserAndRefreshesFromTheServer()
		{
			using (GameSession game = new GameSession().ToLobby("Bob"))
			{
				game.Do("show");
				// A new user shows level 1, 5,000 gold with its thousands separator, and 10
				// moonstones.
				game.AssertSaw("lvLabel: 1", "goldLabel: 5,000", "moonStoneLabel: 10");
				Assert.Equal("Bob", Singleton<UserinfoManager>.Instance.NickName);

				// Past the tutorial, the lobby refreshes the supporters and the news.
				game.Do("call UserinfoManager.SetTutorialStep 4", "call SceneManager.LoadScene MAIN_LOBBY_SCENE", "wait 2");
				game.AssertSaw("/api/user/GetUserNewInfo -> 200");
			}
		}

		/// <summary>
		/// Copies every file under the default server data folder into a new temporary folder named
		/// by a GUID, keeping relative paths, so a test can rewrite files without touching the
		/// shared data.
		/// </summary>
		static string CopyServerData()
		{
			string from = GameServer.Server.DefaultDataDir(GameSession.Root);
			string to = Path.Combine(Path.GetTempPath(), "server-data-" + System.Guid.NewGuid().ToString("N"));
			foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
			{
				string target = Path.Combine(to, Path.GetRelativePath(from, file));
				// Creates each file's nested folders before copying, since File.Copy does not
				// create them.
				Directory.CreateDirectory(Path.GetDirectoryName(target));
				File.Copy(file, target);
			}
			return to;
		}
	}
}
