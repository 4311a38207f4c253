/*
 * Drives a scripted GameSession through the event quest and multi quest flows, then checks three
 * things: the lines the client logged, the requests the fake server answered, and the user state
 * the server saved. Tests chain string commands through Do, answer dialogs with Answer, and check
 * logged lines with AssertSaw and Saw. ToMultiQuest must come before EnterMulti, because the entry
 * button that EnterMulti presses exists only once the multi quest hub is open. GameSession.Server
 * is reached statically, so Without puts each table back before the next step or test reads it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>J11b, J13, J20-J23, J37: event quests and multi quests.</summary>
	public class QuestEventMultiTests
	{
		/// <summary>From the lobby, past the tutorial, as a user of the level that opens multi quests (6), to the multi quest hub.</summary>
		static GameSession ToMultiQuest()
		{
			// The server row and the client's UserinfoManager are both given level 6 so the two
			// sides agree when the multi quest button checks the level.
			GameSession game = new GameSession().ToLobby();
			// Level 6 is 1150 exp: UserLevelMaster's NeedExp adds up level by level.
			game.ServerUser.Level = 6;
			game.ServerUser.Exp = 1150;
			// The commands run in the order given: the tutorial step first, then the level, then
			// the click, with the wait giving the request and scene load time to finish.
			return game.Do("call UserinfoManager.SetTutorialStep 4", "call UserinfoManager.UpdateUserLevel 6 1150", "call MultiQuestButton.OnClick", "wait 2");
		}

		/// <summary>Enters the open multi stage with the first NPC supporter and the current team.</summary>
		internal static GameSession EnterMulti(GameSession game)
		{
			// The steps depend on each other: the entry button opens the supporter panel, picking
			// NPC 1 opens BattleReadyPanel, and starting sends StartMultiStage. The long wait
			// covers the load into IngameScene, and the same session is returned so calls can
			// chain.
			return game.Do("call MultiQuestScrollItem.OnClickMultiEntryButton", "wait 1", "call MultiQuestSupporterSelectPanel.OnClickNpc1", "wait 1",
				"call BattleReadyPanel.OnBattleStartClick", "wait 15");
		}

		/// <summary>Runs the body while the server's rows of a table are set aside, as data where none is open now.</summary>
		static void Without(List<GameServer.Row> table, Predicate<GameServer.Row> which, Action body)
		{
			// The copy is taken before RemoveAll so the removed rows can be restored; for example,
			// removing the QuestType 3 maps leaves saved still holding them.
			List<GameServer.Row> saved = new List<GameServer.Row>(table);
			table.RemoveAll(which);
			try { body(); }
			finally
			{
				// Clearing and refilling in finally restores the original rows in their original
				// order, even when the body throws an assertion.
				table.Clear();
				table.AddRange(saved);
			}
		}

		[Fact]
		public void J11b_TheEventQuestButtonListsTheEventMapAndAStagePlaysToItsResult()
		{
			using (GameSession game = new GameSession().ToLobby())
			{
				game.Do("call UserinfoManager.SetTutorialStep 4", "call EventQuestButton.OnClick", "wait 2", "show");
				game.AssertSaw("/api/quest/GetEventMapList -> 200", "[scene] 3 QuestMainScene", "world_map_101/remainPeriod: あと");
				// Only the event map (101) may be listed, not the ordinary map world_map_1.
				Assert.False(game.Saw("world_map_1/"));
				Assert.Equal((int)ZZGameDefine.QuestMode.Event, Singleton<GlobalDataManager>.Instance.CurrentQuestCategory);
				game.Do("call QuestMainWorldItem@world_map_101.OnClick", "wait 1", "show");
				game.AssertSaw("sub_stage_1/stageNameLabel: Festival Gate", "sub_stage_2/stageNameLabel: Festival Night");

				game.EnterStage(101, 1).Fight(q => true);
				game.AssertSaw("/api/quest/startStage -> 200", "/api/quest/endStage -> 200", "[scene] 14 BattleResultScene");
				// Clearing stage 1 of event 101 records progress 1 on the server user.
				Assert.Equal(1, game.ServerUser.EventProgress[101]);
				game.Do("wait 3", "call BattleResultMainPanel.OnClickConfirmButton", "wait 2", "show");
				// The quest scene is logged twice, once on entry and once after the result confirm
				// brings the player back.
				Assert.Equal(2, game.Lines.Count(l => l.StartsWith("[scene] 3 QuestMainScene")));
				game.AssertSaw("world_map_101/remainPeriod");
				Assert.Empty(Engine.Errors);
			}
		}

		[Fact]
		public void J11b_NoEventOpenSaysSoAndAnOldMasterVersionGoesBackToTheTitle()
		{
			using (GameSession game = new GameSession().ToLobby())
			{
				game.Do("call UserinfoManager.SetTutorialStep 4");
				// Rows are hidden only for the click and its wait, so the event map request finds
				// no event and every later step sees the full table again.
				Without(GameSession.Server.Data.Maps, m => m.Int("QuestType") == 3, () => game.Do("call EventQuestButton.OnClick", "wait 2"));
				game.AssertSaw("[dialog] DefaultOk: 現在、開催中のイベントはありません");
				// The level index stays 2, so QuestMainScene (3) was never loaded.
				Assert.Equal(2, Application.loadedLevel);

				// With an old master version, the event map request still succeeds and the version
				// dialog comes after it.
				game.Answer("DefaultOk", "ok").Do("call UserinfoManager.SetMasterVersion old", "call EventQuestButton.OnClick", "wait 2");
				game.AssertSaw("/api/quest/GetEventMapList -> 200", "[dialog] DefaultOk: クライアントバージョンのアップデートが必要です");
				game.Answer("DefaultOk", "ok").Do("wait 2");
				// Answering the version dialog loads level 1.
				Assert.Equal(1, Application.loadedLevel);
			}
		}

		[Fact]
		public void J13_J20_TheMultiQuestButtonWantsTheLevelThenOpensTheHub()
		{
			using (GameSession game = new GameSession().ToLobby())
			{
				game.Do("call UserinfoManager.SetTutorialStep 4", "call MultiQuestButton.OnClick", "wait 1");
				game.AssertSaw("[dialog] DefaultOk: レベルが足りません");
				// The level check fails on the client, before any stage info request is sent.
				Assert.False(game.Saw("GetMultiStageInfo"));
			}
			using (GameSession game = ToMultiQuest())
			{
				game.Do("show");
				// A user with no run yet shows " - " for rank and 0 for best score, and the entry
				// cost shows as 6 sunstones.
				game.AssertSaw("/api/ranking/GetMultiStageInfo -> 200", "[scene] 20 MultiQuestScene", "titleLabel: Golem Raid", "rankLabel:  - ",
					"bestScoreLabel: 0点", "needSunstoneLabel: x6", "periodLabel: あと");
				Assert.Equal((int)ZZGameDefine.QuestMode.Multi, Singleton<GlobalDataManager>.Instance.CurrentQuestCategory);
			}
		}

		[Fact]
		public void J13_WithNoMultiStageOpenTheButtonSaysItIsOutOfPeriod()
		{
			using (GameSession game = new GameSession().ToLobby())
			{
				game.ServerUser.Level = 6;
				game.Do("call UserinfoManager.SetTutorialStep 4", "call UserinfoManager.UpdateUserLevel 6 1150");
				// A predicate that is always true hides every multi stage row, so the info request
				// succeeds but lists nothing open.
				Without(GameSession.Server.Data.MultiStages, s => true, () => game.Do("call MultiQuestButton.OnClick", "wait 2"));
				game.AssertSaw("/api/ranking/GetMultiStageInfo -> 200", "[dialog] DefaultOk: 期間中ではありません");
				Assert.Equal(2, Application.loadedLevel);
			}
		}

		[Fact]
		public void J21_TheRankingAndRewardDialogsListWhatTheServerHolds()
		{
			using (GameSession game = ToMultiQuest())
			{
				game.Do("call MultiQuestScrollItem.OnClickRankInfo", "wait 1", "show");
				game.AssertSaw("/api/ranking/GetMultiStageTopRanking -> 200", "MultiQuestRankingDlg(Clone)/grid/itemPrefab(Clone)/nickLabel: Taro", "scoreLabel: 5,200点");
				game.Answer("MultiQuestRankingDlg", "close");
				game.Do("call MultiQuestScrollItem.OnClickRewardInfo", "wait 1", "show");
				game.AssertSaw("/api/ranking/GetMultiStageScoreRewardList -> 200", "rankLabel: 3,000点", "rankLabel: 10,000点");
				game.Do("call MultiQuestRewardDlg.OnClickRankReward", "wait 1", "show");
				game.AssertSaw("/api/ranking/GetMultiStageRankingRewardList -> 200", "rankLabel: 4位以下", "countLabel: x10");
			}
		}

		[Fact]
		public void J22_AnNpcSupporterShowsItsInfoAndLeadsToTheTeamPick()
		{
			using (GameSession game = ToMultiQuest())
			{
				game.Do("call MultiQuestScrollItem.OnClickMultiEntryButton", "wait 1", "call MultiQuestSupporterSelectPanel.OnClickInfoNpc1", "wait 1", "show");
				game.AssertSaw("[dialog] NpcSupporterInfoDlg", "NpcSupporterInfoDlg(Clone)/nickLabel: ");
				game.Answer("NpcSupporterInfoDlg", "close").Do("call MultiQuestSupporterSelectPanel.OnClickNpc2", "wait 1", "show");
				// NPC_2_SUPPORT_CHARACTER_ID is 106, Fynn.
				game.AssertSaw("BattleReadyPanel/supporterNickLabel: Fynn");
				Assert.True(game.Find<BattleReadyPanel>().gameObject.activeInHierarchy);
			}
		}

		[Fact]
		public void J16_J22_TooFewSunstonesOfferTheRefillInsteadOfEntering()
		{
			using (GameSession game = ToMultiQuest())
			{
				game.ServerUser.Sunstone = 2;
				// The client is also set to 2, so the shortage is caught on the client and no
				// start request is sent.
				Singleton<UserinfoManager>.Instance.UpdateSunStoneWithTimestamp(2, 300);
				game.Do("call MultiQuestScrollItem.OnClickMultiEntryButton", "wait 1");
				game.AssertSaw("[dialog] DefaultYesNo: サンストーンが足りません");
				Assert.False(game.Find<MultiQuestSceneManager>().supporterPanel.gameObject.activeSelf);
				game.Answer("DefaultYesNo", "yes").Do("wait 0.5").Answer("MoonstoneYesNoDlg", "yes").Do("wait 1");
				game.AssertSaw("/api/shop/BuySunstone -> 200");
				// After the purchase the client and the server agree, with at least the 6 that
				// entry costs.
				Assert.Equal(game.ServerUser.Sunstone, Singleton<UserinfoManager>.Instance.SunStone);
				Assert.True(Singleton<UserinfoManager>.Instance.SunStone >= 6);
			}
			// The server counts fewer than the client thinks: the start is refused with 96, which offers the refill too.
			using (GameSession game = ToMultiQuest())
			{
				game.ServerUser.Sunstone = 2;
				// The client believes it has 6 while the server holds 2, so the client check
				// passes and only the server refuses.
				Singleton<UserinfoManager>.Instance.UpdateSunStoneWithTimestamp(6, 300);
				EnterMulti(game);
				game.AssertSaw("/api/quest/StartMultiStage -> 200", "[dialog] DefaultYesNo: サンストーンが足りません");
				Assert.Equal(20, Application.loadedLevel);
				game.Answer("DefaultYesNo", "yes").Do("wait 0.5").Answer("MoonstoneYesNoDlg", "yes").Do("wait 1");
				game.AssertSaw("/api/shop/BuySunstone -> 200");
				game.Do("call BattleReadyPanel.OnBattleStartClick", "wait 15");
				// After the purchase, the retry from the still-open BattleReadyPanel reaches
				// IngameScene (4).
				Assert.Equal(4, Application.loadedLevel);
			}
		}

		[Fact]
		public void J23_J37_AMultiBattleRacesTheRivalsWaveByWaveAndEndsWithTheRankingAndTheResult()
		{
			using (GameSession game = ToMultiQuest())
			{
				int sunstones = game.ServerUser.Sunstone;
				EnterMulti(game);
				game.AssertSaw("/api/quest/StartMultiStage -> 200", "[scene] 4 IngameScene");
				// Starting takes exactly the 6 sunstones shown as the entry cost.
				Assert.Equal(sunstones - 6, game.ServerUser.Sunstone);
				List<MULTI_QUEST_ENTRY_PLAYER_DATA> rivals = Singleton<BattleDataController>.Instance.GetMultiQuestEntryPlayerData();
				Assert.Equal(3, rivals.Count);

				// At the second wave's category pick the panel ranks the player among the rivals' first waves; the pick
				// hides it a second later.
				game.Fight(q => true, 300f, () => Singleton<StageEventManager>.Instance.GetCurrentWave() == 2);
				// Waiting 0.6 stays under the second after which the pick hides the panel.
				game.Do("wait 0.6", "show");
				foreach (MULTI_QUEST_ENTRY_PLAYER_DATA rival in rivals)
					game.AssertSaw("IngameMultiWaveRankingPanel(Clone)/grid/", "nickLabel: " + rival.Nickname, string.Format("scoreLabel: {0:N0}点", rival.GetWaveScore(1)));

				game.Fight(q => true, 600f, () => GameSession.OpenDialog("IngameMultiResultRankingPanel"));
				game.Do("wait 2", "show");
				int score = Singleton<BattleDataController>.Instance.MultiScore;
				// Only rivals with a strictly higher result score push the player down, so ties
				// keep the better rank; for example, rivals at 5200, 3000 and 800 with a score of
				// 4000 give rank 2.
				int rank = 1 + rivals.Count(r => r.GetResultScore() > score);
				game.AssertSaw("/api/quest/EndMultiStage -> 200", "IngameRank " + rank, "IngameMultiResultRankingPanel(Clone)/grid/" + rank + "/nickLabel: Alice",
					string.Format("grid/{0}/scoreLabel: {1:N0}点", rank, score));
				GameServer.MultiRecord record = game.ServerUser.Multi[1];
				Assert.Equal(score, record.BestScore);
				Assert.Equal(3, record.BestWave);
				Assert.Equal(2, record.ScorePerWave.Split('/').Length);

				game.Answer("IngameMultiResultRankingPanel", "ok").Do("wait 1");
				// The reward dialog is expected only for a top-three finish, and it must be
				// answered before the result scene loads.
				if (rank <= 3)
				{
					game.AssertSaw("[dialog] CommonRewardDlg");
					game.Answer("CommonRewardDlg", "ok");
				}
				game.Do("wait 5", "show");
				game.AssertSaw("[scene] 14 BattleResultScene", string.Format("multiTotalLabel: {0:N0}", score));
				game.Do("call BattleResultMainPanel.OnClickConfirmButton", "wait 3", "show");
				game.AssertSaw(string.Format("bestScoreLabel: {0:N0}点", score), "waveLabel: 3 WAVE");
				Assert.Equal(20, Application.loadedLevel);
				// The ranking now holds the player's own run, on the row kept for the player.
				game.Do("call MultiQuestScrollItem.OnClickRankInfo", "wait 1", "show");
				// The player's run appears on the itemMePrefab row rather than among the ordinary
				// item rows.
				game.AssertSaw("grid/itemMePrefab(Clone)/nickLabel: Alice");
				Assert.Empty(Engine.Errors);
			}
		}

		[Fact]
		public void J37_ALostMultiBattleOffersNoContinueAndSendsTheWavesReached()
		{
			using (GameSession game = ToMultiQuest())
			{
				// Answering every prompt with false loses the battle, and the fight stops when the
				// result ranking panel opens.
				EnterMulti(game).Fight(q => false, 600f, () => GameSession.OpenDialog("IngameMultiResultRankingPanel"));
				game.AssertSaw("/api/quest/EndMultiStage -> 200");
				// A lost multi battle must reach the end request without ever showing the continue
				// dialog.
				Assert.False(game.Saw("ContinueYesNoDlg"));
				GameServer.MultiRecord record = game.ServerUser.Multi[1];
				Assert.Equal(Singleton<BattleDataController>.Instance.MultiScore, record.BestScore);
				Assert.EndsWith("|0", record.ScorePerWave);
			}
		}
	}
}
