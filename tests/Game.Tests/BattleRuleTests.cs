/*
 * Checks the battle rules against a running game. Damage is read as the hit points a live enemy
 * loses to one crafted bullet. The combo is driven by answering through GameSession.Fight, and
 * then the private Combo field is set by reflection so quiz levels can be sampled at fixed combos.
 * The stage rank is a plain call on its helper.
 */
using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The rules the battle rests on: damage by element, the combo and its quiz level odds, the stage rank.</summary>
	public class BattleRuleTests
	{
		/// <summary>
		/// Sends one bullet of base damage 10 with no critical and returns the HP it took, so an
		/// expected 15 means one and a half times the base and 7 a little over two thirds of it.
		/// </summary>
		static int Hit(Enemy enemy, ZZGameDefine.ElementType element, int skillType)
		{
			int before = enemy.GetEnemyData().CurrentMonHp;
			enemy.OnContactByBullet(new Hashtable { { "bulletDmg", 10 }, { "critical", false }, { "elementType", (int)element }, { "skillType", skillType } });
			return before - enemy.GetEnemyData().CurrentMonHp;
		}

		[Fact]
		public void ABulletOfTheBeatingElementHitsHarderAndOfTheBeatenOneSofter()
		{
			using (GameSession game = new GameSession().ToQuestMain())
			{
				game.EnterStage();
				GameManager manager = Singleton<GameManager>.Instance;
				game.Fight(q => null, 30f, () => manager.enemiesManager.IsExistEnemy());
				// Only a NORMAL-armour enemy is used, so the asserted drops are never measured
				// against another armour type.
				Enemy enemy = manager.enemiesManager.EnemyList.First(e => e.GetEnemyData().ArmorType == ZZGameDefine.EnemyArmorType.NORMAL);
				// The large pool keeps the enemy alive through all four hits, so each drop is the
				// whole damage rather than what HP was left.
				enemy.GetEnemyData().CurrentMonHp = 100000;
				ZZGameDefine.ElementType own = enemy.GetEnemyData().ElementType;
				// Picks the element that beats the enemy's own: Water against Fire, Wind against
				// Water, and Fire otherwise.
				ZZGameDefine.ElementType beating = own == ZZGameDefine.ElementType.Fire ? ZZGameDefine.ElementType.Water
					: own == ZZGameDefine.ElementType.Water ? ZZGameDefine.ElementType.Wind : ZZGameDefine.ElementType.Fire;
				// The third element is 6 minus the other two; if the three values are 1, 2 and 3,
				// own 1 and beating 2 leave 3.
				ZZGameDefine.ElementType beaten = (ZZGameDefine.ElementType)(6 - (int)own - (int)beating);
				Assert.Equal(15, Hit(enemy, beating, (int)ZZGameDefine.SkillType.NORMAL_FOCUS));
				// Skill type 201 with the same beating element takes 12 instead of 15, so that
				// skill type gets a smaller element bonus.
				Assert.Equal(12, Hit(enemy, beating, 201));
				Assert.Equal(10, Hit(enemy, own, (int)ZZGameDefine.SkillType.NORMAL_FOCUS));
				Assert.Equal(7, Hit(enemy, beaten, (int)ZZGameDefine.SkillType.NORMAL_FOCUS));
			}
		}

		[Fact]
		public void RightAnswersInARowRaiseTheComboAndItsQuizLevelsAndAMissEndsIt()
		{
			using (GameSession game = new GameSession().ToQuestMain())
			{
				game.EnterStage();
				ZZScene_Stage stage = game.Find<ZZScene_Stage>();
				// Answers every quiz right, for up to 200 seconds, until the combo reaches 2.
				game.Fight(q => true, 200f, () => stage.GetCurrentCombo() >= 2);
				Assert.Equal(2, stage.GetCurrentCombo());
				// A miss ends the combo, unless the team's equipment holds a charge that keeps it once per charge.
				int charges = (int)typeof(PlayerController).GetField("incorrectComboContinueCount", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Singleton<PlayerController>.Instance);
				BattleDataController battle = Singleton<BattleDataController>.Instance;
				int misses = battle.InCorrectCount;
				// Keeps missing until the misses exceed the count before by one more than the
				// charges; with one charge that is two fresh misses, the first kept and the second
				// ending the combo.
				game.Fight(q => false, 100f, () => battle.InCorrectCount > misses + charges);
				Assert.Equal(0, stage.GetCurrentCombo());

				FieldInfo combo = typeof(ZZScene_Stage).GetField("Combo", BindingFlags.Instance | BindingFlags.NonPublic);
				combo.SetValue(stage, 0);
				// Quiz levels are random, so each combo is sampled 300 times and the bounds leave
				// slack: over 240 means more than 80 percent level 1 at combo 0.
				int[] low = Enumerable.Range(0, 300).Select(i => stage.GetQuizLevelByAttackBonusStack()).ToArray();
				combo.SetValue(stage, 10);
				int[] high = Enumerable.Range(0, 300).Select(i => stage.GetQuizLevelByAttackBonusStack()).ToArray();
				Assert.DoesNotContain(3, low);
				Assert.True(low.Count(l => l == 1) > 240);
				// At combo 10 fewer than 5 percent may be level 1 and over half must be level 3.
				Assert.True(high.Count(l => l == 1) < 15);
				Assert.True(high.Count(l => l == 3) > 150);
			}
		}

		[Fact]
		public void TheStageRankFallsWithTheHpLeftAndTheMissesAndAContinueGetsC()
		{
			// As the first and third figures fall from 100 to 60 to 40, the rank drops 4, 3, 2;
			// the same figures as the rank 4 case, with true as the last argument, give 1.
			Assert.Equal(4, ProjectCUtil.GetStageRank(100, 60, 100, false));
			Assert.Equal(3, ProjectCUtil.GetStageRank(40, 60, 60, false));
			Assert.Equal(2, ProjectCUtil.GetStageRank(30, 60, 40, false));
			Assert.Equal(1, ProjectCUtil.GetStageRank(100, 60, 100, true));
		}
	}
}
