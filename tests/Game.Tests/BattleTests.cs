using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>J11a, J14-J19, J24-J31, J35, J36, J38-J40: single quests and the battle.</summary>
	public class BattleTests
	{
		[Fact]
		public void J11a_J14_J15_TheQuestButtonListsTheMapsAndAMapItsOpenStages()
		{
			using (GameSession game = new GameSession().ToQuestMain())
			{
				// show prints the UI labels as path: text, which AssertSaw then matches.
				game.Do("show");
				game.AssertSaw("[scene] 3 QuestMainScene", "world_map_1/titleLabel: Green Meadow", "world_map_2/worldNumberLabel: 入場レベル.2");
				Assert.False(game.Saw("atlas sprite icon not found"));
				Assert.Equal((int)ZZGameDefine.QuestMode.Single, Singleton<GlobalDataManager>.Instance.CurrentQuestCategory);
				game.Do("call QuestMainWorldItem@world_map_1.OnClick", "wait 1", "show");
				game.AssertSaw("sub_stage_1/stageNameLabel: Meadow Gate");
				// A fresh user has only the first stage open, so no second stage row is listed.
				Assert.False(game.Saw("sub_stage_2/"));
			}
		}

		[Fact]
		public void J17_J18_J19_J24_ASupporterAndATeamStartTheStageAndLoadTheBattle()
		{
			using (GameSession game = new GameSession().ToQuestMain())
			{
				// Taken before entering so the cost can be checked on both the server and the
				// client.
				int sunstones = game.ServerUser.Sunstone;
				game.EnterStage();
				game.AssertSaw("/api/quest/startStage -> 200", "[scene] 13 BattleLoadingScene", "[scene] 4 IngameScene");
				Assert.NotNull(Singleton<GlobalDataManager>.Instance.SupporterForBattle);
				// Starting a stage costs three sunstones, and the client's count must follow the
				// server's.
				Assert.Equal(sunstones - 3, game.ServerUser.Sunstone);
				Assert.Equal(sunstones - 3, Singleton<UserinfoManager>.Instance.SunStone);
				Assert.Empty(Engine.Errors);
			}
		}

		[Fact]
		public void J18_SwipingToAnotherTeamSavesItBeforeTheStageStarts()
		{
			using (GameSession game = new GameSession().ToQuestMain())
			{
				// Opens the first map and its first stage, then picks the first supporter.
				game.Do("call QuestMainWorldItem@world_map_1.OnClick", "wait 1", "call QuestSubStageScrollItem@sub_stage_1.OnClick", "wait 1",
					"call SupporterScrollItem#1.OnClick", "wait 1");
				// The swipe ends with the grid centred on the second team.
				game.Do("call UICenterOnChild@grid.CenterOn team2", "wait 0.5", "call BattleReadyPanel.OnBattleStartClick", "wait 15");
				// Centring on team2 leaves the deck index at 2, saved by SetPosition before
				// startStage runs.
				Assert.Equal(2, Singleton<UserinfoManager>.Instance.TeamDeckHelper.CurrentDeckIndex);
				game.AssertSaw("/api/character/SetPosition", "/api/quest/startStage", "[scene] 4 ");
			}
		}

		[Fact]
		public void J16_J19_TooFewSunstonesOfferTheRefillWithMoonstones()
		{
			using (GameSession game = new GameSession().ToQuestMain())
			{
				// A user who has played the sunstones down to one.
				game.ServerUser.Sunstone = 1;
				// Brings the client down to the same single sunstone the server now holds.
				Singleton<UserinfoManager>.Instance.UpdateSunStoneWithTimestamp(1, 300);
				game.EnterStage();
				// Level 3 is the QuestMainScene, so the stage did not start.
				Assert.Equal(3, Application.loadedLevel);
				int moonstones = game.ServerUser.Moonstone;
				game.AssertSaw("[dialog] DefaultYesNo: サンストーンが足りません");
				// Agrees to refill in the shortage dialog, then confirms paying with moonstones.
				game.Answer("DefaultYesNo", "yes").Do("wait 0.5").Answer("MoonstoneYesNoDlg", "yes").Do("wait 1");
				game.AssertSaw("/api/shop/BuySunstone -> 200");
				Assert.True(game.ServerUser.Moonstone < moonstones);
				Assert.Equal(game.ServerUser.Sunstone, Singleton<UserinfoManager>.Instance.SunStone);
				Assert.True(Singleton<UserinfoManager>.Instance.SunStone > 1);
			}
		}

		[Fact]
		public void J25_J26_J27_J28_J35_J38_J39_RightAnswersShootTheWavesDownAndClearTheStage()
		{
			using (GameSession game = new GameSession().ToQuestMain())
			{
				game.EnterStage();
				game.AssertSaw("[dialog] StoryTalkBoxLeft");
				// Tapping through the story shows each speaker's box in turn, then the battle starts at full speed.
				for (int i = 0; i < 10 && Engine.LiveComponents(typeof(StoryTalkBox)).Count > 0; i++) game.Do("call NpcController.OnClick", "wait 1");
				game.AssertSaw("[dialog] StoryTalkBoxRight", "[dialog] StoryTalkBoxSystem", "[log] talk process complete");
				Assert.Equal(1f, Time.timeScale);
				// As the README's walkthrough: the left pick, and the answer once the quiz has been typed out.
				game.Do("wait 5", "call ZZScene_Stage.OnClickQuizSelect 0", "wait 6", "show");
				// The quiz is read from the stage, so the test answers right whichever quiz was
				// drawn.
				ZZData_Quiz quiz = GameSession.CurrentQuiz(game.Find<ZZScene_Stage>());
				game.AssertSaw("ZZVRP_BottomUI/quizText: " + quiz.Quiz);
				// The button is chosen from the quiz's answer value so that this first answer
				// counts as correct, as the next assert checks.
				game.Do(quiz.Answer == 1 ? "call ZZScene_Stage.OnClickCorrect" : "call ZZScene_Stage.OnClickIncorrect", "wait 3");
				Assert.Equal(1, (int)Singleton<BattleDataController>.Instance.CorrectCount);
				int gold = game.ServerUser.Gold;
				game.Fight(q => true);
				game.AssertSaw("[scene] 14 BattleResultScene", "/api/quest/endStage -> 200");
				Assert.True(game.ServerUser.Gold > gold);
				// Clearing stage 1 moves the user's last stage on to 2, unlike giving up, which
				// leaves it at 1.
				Assert.Equal(2, game.ServerUser.LastStage.stageId);
				Assert.Equal(game.ServerUser.Gold, Singleton<UserinfoManager>.Instance.Gold);
				game.Do("wait 3", "show");
				// The result screen's gold label must equal what the server added during the
				// stage.
				game.AssertSaw("clearGoldabel: " + (game.ServerUser.Gold - gold) + "G");
				game.Do("call BattleResultMainPanel.OnClickConfirmButton", "wait 2");
				game.AssertSaw("[scene] 3 QuestMainScene");
				Assert.Empty(Engine.Errors);
				// The next battle counts its kills from none.
				Assert.True(Singleton<BattleDataController>.Instance.CurrentMonsterKillCount > 0);
				game.EnterStage();
				Assert.Equal(0, Singleton<BattleDataController>.Instance.CurrentMonsterKillCount);
			}
		}

		[Fact]
		public void J29_J30_TheBossAsksFourChoiceThenWordQuizzesAndItsDeathDropsAChestAndClearsTheStage()
		{
			using (GameSession game = new GameSession().ToQuestMain())
			{
				game.EnterStage();
				GameManager manager = Singleton<GameManager>.Instance;
				// Answers right for up to 200 seconds until a boss is present.
				game.Fight(q => true, 200f, () => manager.enemiesManager.GetCurrentBoss() != null);
				Assert.NotNull(manager.enemiesManager.GetCurrentBoss());
				// While the boss lives the quizzes are four-choice, answered by their slot.
				ZZScene_Stage stage = game.Find<ZZScene_Stage>();
				// Answers nothing until the quiz is shown and its text has finished typing out.
				game.Fight(q => null, 30f, () => stage.IsShowQuizING() && manager.bottomUIManager.IsQuizTextAnimationComplete());
				ZZData_QuizBoss quiz = Assert.IsType<ZZData_QuizBoss>(GameSession.CurrentQuiz(stage));
				// convertAnswerFor4in1 is the slot holding the right word; the shown check pairs
				// it with the word at Answer - 1 of the list.
				int right = quiz.convertAnswerFor4in1, misses = (int)Singleton<BattleDataController>.Instance.InCorrectCount;
				game.Do("show");
				game.AssertSaw("Panel - Quiz_4of1/quiz_" + right + "/Text: " + quiz.GetWordList()[quiz.Answer - 1], "Panel - Quiz_4of1/quiz_4/Text: ");
				// right % 4 + 1 is always the next slot round, never the right one: slot 4 gives
				// 1, slot 2 gives 3, so exactly one miss is added.
				game.Do("call ZZScene_Stage.OnClickAnswer" + (right % 4 + 1), "wait 1");
				Assert.Equal(misses + 1, (int)Singleton<BattleDataController>.Instance.InCorrectCount);
				// Wrong answers give the boss its turns, and one before its second skill it asks its word quiz.
				game.Fight(q => false, 200f, () => manager.bossQuizController.IsBossQuizING());
				Assert.True(manager.bossQuizController.IsBossQuizING());
				Assert.IsType<ZZData_QuizBoss>(GameSession.CurrentQuiz(game.Find<ZZScene_Stage>()));
				game.Fight(q => true);
				game.AssertSaw("[log] boss die", "[scene] 14 BattleResultScene");
				// The boss drops the stage's reward item as a chest, which falls to the guide line and is counted.
				Assert.True(Singleton<BattleDataController>.Instance.Treasure > 0);
			}
		}

		[Fact]
		public void J30_AReadyActiveSkillFiresALaserBurnsAnEnemyTheFingerAimsAndCoinsArePickedUp()
		{
			using (GameSession game = new GameSession().ToQuestMain())
			{
				game.EnterStage();
				BattleDataController battle = Singleton<BattleDataController>.Instance;
				// The first character's laser, once charged, burns the enemy in its line.
				game.Fight(q => true, 100f, () => Singleton<GameManager>.Instance.enemiesManager.IsExistEnemy());
				// Filling the charge up to its requirement makes the first character's active
				// skill ready at once.
				battle.EquipCharacters[0].Cha_CurrentActSkillReq = battle.EquipCharacters[0].Cha_ActSkillReq;
				// A snapshot of each enemy's HP before the laser, so at least one drop can be
				// detected afterwards.
				Dictionary<Enemy, int> hp = Singleton<GameManager>.Instance.enemiesManager.EnemyList.ToDictionary(e => e, e => (int)e.GetEnemyData().CurrentMonHp);
				game.Do("call ZZVRP_CharacterPortrait@Portrait1.OnActiveSkillButtonClick", "wait 3");
				Assert.Contains(hp, e => e.Key.GetEnemyData().CurrentMonHp < e.Value);
				// Once the laser's cut-in lets skills be used again, the next charged one fires.
				game.Fight(q => true, 200f, () => battle.EquipCharacters.Any(c => c.IsUseActiveSkill()) && Singleton<GameManager>.Instance.enemiesManager.IsExistEnemy()
					&& Singleton<PlayerController>.Instance.cutinController.IsActiveSkillEnable());
				int index = battle.EquipCharacters.FindIndex(c => c.IsUseActiveSkill());
				Assert.True(index >= 0);
				game.Do("call ZZVRP_CharacterPortrait@Portrait" + (index + 1) + ".OnActiveSkillButtonClick", "wait 3");
				// Firing a skill empties that character's charge.
				Assert.Equal(0, battle.EquipCharacters[index].Cha_CurrentActSkillReq);
				// A finger held at the right edge while the touch area is pressed moves the aim marker there.
				game.Do("call ControlTargetCheckBoxCollider.OnPress true", "touch 620 500 1", "call ControlTargetCheckBoxCollider.OnPress false");
				Assert.True(game.Find<ControlTargetPoint>().pointTrm.localPosition.x > 250f);
				// Enemies killed drop coins, which fall to the guide line and are counted.
				game.Fight(q => true, 100f, () => battle.Coin > 0);
				Assert.True(battle.Coin > 0);
				Assert.Empty(Engine.Errors);
			}
		}

		[Fact]
		public void J27_J28_J36_WrongAnswersAndTimeOutsLetTheEnemiesWinThenAContinueRevives()
		{
			using (GameSession game = new GameSession().ToQuestMain())
			{
				game.EnterStage();
				int hp = Singleton<BattleDataController>.Instance.MaxHP;
				// Forty seconds of wrong answers must cost the player HP.
				game.Fight(q => false, 40f);
				Assert.True(Singleton<BattleDataController>.Instance.CurrentHP < hp);
				game.Fight(q => null);
				// The continue dialog appears only after this wait.
				game.Do("wait 4");
				game.AssertSaw("[dialog] ContinueYesNoDlg");
				int moonstones = game.ServerUser.Moonstone;
				game.Answer("ContinueYesNoDlg", "yes").Do("wait 1");
				game.AssertSaw("/api/quest/ContinueStage -> 200");
				// A continue costs one moonstone and refills HP to the maximum.
				Assert.Equal(moonstones - 1, game.ServerUser.Moonstone);
				Assert.Equal(Singleton<BattleDataController>.Instance.MaxHP, Singleton<BattleDataController>.Instance.CurrentHP);
				Assert.False(game.Find<ZZScene_Stage>().IsGameOver());
			}
		}

		[Fact]
		public void J36_J40_GivingUpSendsALostStageAndGoesBackToTheLobby()
		{
			using (GameSession game = new GameSession().ToQuestMain())
			{
				game.EnterStage();
				game.Fight(q => false);
				game.Do("wait 4");
				// Declines the continue, then confirms giving up.
				game.Answer("ContinueYesNoDlg", "no").Answer("DefaultYesNo", "yes").Do("wait 3");
				game.AssertSaw("/api/quest/endStage -> 200", "[scene] 22 BattleEndLoadingScene", "[scene] 2 MainScene");
				// The stage was not cleared, so the last stage stays at 1.
				Assert.Equal(1, game.ServerUser.LastStage.stageId);
			}
		}

		[Fact]
		public void J31_J40_RetiringFromThePauseMenuLeavesWithoutAResult()
		{
			using (GameSession game = new GameSession().ToQuestMain())
			{
				game.EnterStage().Fight(q => true, 8f);
				game.Do("call ZZScene_Stage.OnOptionButtonClick", "wait 0.5");
				game.AssertSaw("[dialog] IngameOptionDlg");
				game.Do("call IngameOptionDlg.OnRetireClick").Answer("DefaultYesNo", "yes").Do("wait 3");
				game.AssertSaw("[scene] 22 BattleEndLoadingScene", "[scene] 2 MainScene");
				// Retiring sends no endStage, unlike giving up, and the game runs at normal speed
				// afterwards.
				Assert.False(game.Saw("/api/quest/endStage"));
				Assert.Equal(1f, Time.timeScale);
			}
		}
	}
}
