/*
 * Plays one fight per enemy kind and checks that kind's rule by the health the hero loses in each
 * exchange. build gives the hero a knife on the chosen floor and one live enemy in the left room.
 * It sets his health to 1000 so he lasts through long runs, and the specs of 40, 0 or -40 fix the
 * chances. strikesAre keeps exchanging until every expected loss has been seen.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The rules of the enemy kinds. Specs 40 make a chance certain: speed (the hero strikes
	/// first), dexterity (the enemy always misses; with a knife it adds 20 to each blow), accuracy
	/// (every blow hits; -40: none does).
	/// </summary>
	public class SpecialEnemiesTests
	{
		static Character build(int floor, string enemy, params string[] specs)
		{
			// The knife is added after the caller's specs.
			List<string> all = new List<string>(specs) { "current_weapon", "knife" };
			Character hero = CombatScene.build(floor, "room_left", all.ToArray(), "left:" + enemy + ":live:-40");
			hero.model.health = 1000;
			return hero;
		}

		/// <summary>
		/// Exchanges until every expected loss of health was seen (and no other).
		/// </summary>
		static void strikesAre(BaseEnemy enemy, params float[] expected)
		{
			// The loop stops once every expected value has been seen, or after 60 exchanges. Each
			// loss must be an expected one. For enemy_4, losses of 8, 8 and 16 stop the loop after
			// the third exchange.
			HashSet<float> seen = new HashSet<float>();
			for (int i = 0; i < 60 && seen.Count < expected.Length; i++)
			{
				float lost = CombatScene.exchange(enemy);
				Assert.Contains(lost, expected);
				seen.Add(lost);
			}
			Assert.Equal(expected.Length, seen.Count);
		}

		[Fact]
		public void enemyFourSometimesStrikesDoubleAndEnemySevenFollowsUpAtOneAndAHalf()
		{
			build(60, "enemy_4", "speed", "40", "dexterity", "0", "accuracy", "-40");
			strikesAre(CombatScene.enemy(60, "left", "enemy_4"), 8f, 16f);

			build(60, "enemy_7", "speed", "40", "dexterity", "0", "accuracy", "-40");
			BaseEnemy seven = CombatScene.enemy(60, "left", "enemy_7");
			// enemy_7 either strikes 9 alone or adds a follow-up of 1.5 × 9 = 13.5, for 22.5 in
			// one exchange.
			strikesAre(seven, 9f, 9f + 13.5f);
		}

		[Fact]
		public void enemySecondLeavesAnEnemyThirdOnLowFloorsWhichDropsNothing()
		{
			Character hero = build(40, "enemy_2", "speed", "40", "dexterity", "40", "accuracy", "40");
			BaseEnemy second = CombatScene.enemy(40, "left", "enemy_2");
			CombatScene.fight(second);
			// Waits up to 5 s for enemy_3 to appear under the left room's enemies on floor 40.
			CombatScene.runWhile(() => CombatScene.room(40, "left").Find("enemies/enemy_3") == null, 5f);

			BaseEnemy third = CombatScene.enemy(40, "left", "enemy_3");
			Assert.IsType<EnemyThird>(third);
			Assert.Equal("live", third.state);
			// The criterion filters the next fetch, so the row read is enemy_3's, saved with floor
			// 40.
			DbManager.instance.addEqualCriteria("name", "enemy_3");
			Assert.Equal("40", (DbManager.instance.fetch("room_objects")[0] as DbObject).getDataValue("floor_index"));
			Assert.Equal("dead_2", second.state);
			Assert.True(hero.fightingManager.fightingIsBegin);

			// It appears next to the hero, who is armed at once; killed, it has nothing to loot.
			Assert.True(hero.isNearEnemy);
			// 3.6 s lets the new enemy finish appearing before the fight.
			Engine.Run(3.6f);
			CombatScene.fight(third);
			CombatScene.runWhile(() => hero.fightingManager.fightingIsBegin || hero.isLockedForMoving, 5f);
			Assert.False(hero.fightingManager.fightingIsBegin);
			// 1.1 s passes before the corpse is clicked.
			Engine.Run(1.1f);
			third.gameObject.SendMessage("OnMouseUp");
			Assert.Equal("Nothing here.", hero.talker.currentText);
			Assert.Equal("dead", third.state);
		}

		[Fact]
		public void aRunSavedWithALiveEnemyThirdInTheHerosRoomLoadsWithTheHeroArmedAndTheFightGoesOn()
		{
			Character hero = build(40, "enemy_3", "speed", "40", "dexterity", "40", "accuracy", "40");
			BaseEnemy third = CombatScene.enemy(40, "left", "enemy_3");
			Assert.True(hero.isNearEnemy);
			Engine.Run(3.6f);
			CombatScene.fight(third);
			Assert.True(third.isDead);
		}

		[Fact]
		public void enemyFiveShootsAMagnumOnLowFloorsAndRunsThreeFloorsAway()
		{
			Character hero = build(25, "enemy_5", "speed", "40", "dexterity", "0", "accuracy", "-40");
			BaseEnemy five = CombatScene.enemy(25, "left", "enemy_5");
			// On floor 25 its weapon slot shows the magnum.
			Assert.Equal("enemy5_magnum44", five.GetComponent<EnemyAnimsAssistant>().mainAnimation.skeletonAnimation.skeleton.Data.FindSlot("weapon").AttachmentName);

			// Each exchange costs 12 while it is still in room_left (its parent's parent), for at
			// most 40 exchanges.
			for (int i = 0; i < 40 && five.transform.parent.parent.name == "room_left"; i++)
				Assert.Equal(12f, CombatScene.exchange(five));
			// It has moved three floors, from 25 to floor_22, three levels up its hierarchy.
			Assert.Equal("floor_22", five.transform.parent.parent.parent.name);
			CombatScene.runWhile(() => five.GetComponent<Pathfinder>().isMoving, 10f);
			DbManager.instance.addEqualCriteria("name", "enemy_5");
			DbObject row = DbManager.instance.fetch("room_objects")[0] as DbObject;
			// The saved row follows it: floor 22, center room, x 0.
			Assert.Equal("22", row.getDataValue("floor_index"));
			Assert.Equal("center", row.getDataValue("room"));
			Assert.Equal("0", row.getDataValue("x"));
			Assert.False(hero.fightingManager.fightingIsBegin);
			Assert.False(hero.isLockedForMoving);
		}

		[Fact]
		public void enemySixPoisonsWithItsSecondStrikeAndDiesOfIt()
		{
			Character hero = build(60, "enemy_6", "speed", "40", "dexterity", "0", "accuracy", "-40");
			BaseEnemy six = CombatScene.enemy(60, "left", "enemy_6");
			// The first exchange costs 6. The second costs 12, poisons the hero and kills the
			// enemy, which ends the fight.
			Assert.Equal(6f, CombatScene.exchange(six));
			Assert.False(hero.model.isPoison);
			Assert.Equal(12f, CombatScene.exchange(six));
			Assert.True(six.isDead);
			Assert.Equal("dead_not_used_2", six.state);
			Assert.True(hero.model.isPoison);
			Assert.False(hero.fightingManager.fightingIsBegin);
		}

		[Fact]
		public void enemyEightAppearsAndUnderHalfHealthTurnsWounded()
		{
			Character hero = build(60, "enemy_8", "speed", "40", "dexterity", "40", "accuracy", "40");
			BaseEnemy eight = CombatScene.enemy(60, "left", "enemy_8");
			Assert.Equal("appearance", eight.GetComponent<EnemyAnimsAssistant>().mainAnimation.skeletonAnimation.AnimationName);
			Assert.Equal("enemy_8_1", eight.zoneName);

			// Exchanges until health is at or below half of baseHealth, for at most 20.
			for (int i = 0; i < 20 && eight.health / eight.baseHealth > 0.5f; i++)
				CombatScene.exchange(eight);
			Assert.Equal("enemy_8_2", eight.zoneName);
			Assert.Equal(new[] { 40f, 50f }, eight.zonesPercents);
			Assert.StartsWith("wounded", eight.GetComponent<EnemyAnimsAssistant>().mainAnimation.skeletonAnimation.AnimationName);
		}
	}
}
