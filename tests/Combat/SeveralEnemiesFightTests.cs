using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Two enemies in one room: when one dies the other still strikes back each turn, and the fight
	/// is over once both are dead. Speed 40: the hero strikes first; dexterity 0: every enemy blow
	/// lands; accuracy 40: every hero blow hits.
	/// </summary>
	public class SeveralEnemiesFightTests
	{
		/// <summary>
		/// The hero fights the room's first enemy down, then the second; his loss of health in each
		/// exchange, per enemy.
		/// </summary>
		static List<float>[] fightBoth(string first, string second, out BaseEnemy[] enemies, out int survivorHits)
		{
			Character hero = CombatScene.build(50, "room_left", new[] { "speed", "40", "dexterity", "0", "accuracy", "40" }, "center:" + first + ":live:20", "center:" + second + ":live:60");
			hero.model.health = 1000;
			CombatScene.walkTo(50, "center");
			Transform room = CombatScene.room(50, "center").Find("enemies");
			enemies = new[] { room.GetChild(0).GetComponent<BaseEnemy>(), room.GetChild(1).GetComponent<BaseEnemy>() };
			// The strike animation's moment (the stand-in's event is named after the animation).
			int hits = 0;
			enemies[1].GetComponent<EnemyAnimsAssistant>().mainAnimation.onAnimationEvent_evnt += e => hits += e == "hit" ? 1 : 0;

			List<float>[] losses = { new List<float>(), new List<float>() };
			for (int i = 0; i < 2; i++)
			{
				for (int n = 0; n < 40 && !enemies[i].isDead; n++)
					losses[i].Add(CombatScene.exchange(enemies[i]));
				Assert.True(enemies[i].isDead);
			}
			CombatScene.runWhile(() => hero.fightingManager.fightingIsBegin || hero.isLockedForMoving, 5f);
			Assert.False(hero.fightingManager.fightingIsBegin);
			Assert.False(hero.isLockedForMoving);
			survivorHits = hits;
			return losses;
		}

		[Fact]
		public void theSurvivorStrikesEveryTurnAfterTheFirstDiesAndTheFightEndsWithTheLast()
		{
			// Two of the first kind (5 each): both strike, then the survivor alone (with its strike
			// animation, also right after the death), and nobody after the last blow.
			BaseEnemy[] enemies;
			int hits;
			List<float>[] losses = fightBoth("enemy_1", "enemy_1", out enemies, out hits);
			Assert.All(losses[0].GetRange(0, losses[0].Count - 1), l => Assert.Equal(10f, l));
			Assert.Equal(5f, losses[0][losses[0].Count - 1]);
			Assert.All(losses[1].GetRange(0, losses[1].Count - 1), l => Assert.Equal(5f, l));
			Assert.Equal(0f, losses[1][losses[1].Count - 1]);
			Assert.Equal(losses[0].Count + losses[1].Count - 1, hits);

			// On floor 50 the second kind (7, twice then a rest) leaves no creature, and the
			// other one answers the blow that killed it.
			losses = fightBoth("enemy_2", "enemy_1", out enemies, out hits);
			Assert.All(losses[0].GetRange(0, losses[0].Count - 1), l => Assert.Contains(l, new[] { 5f, 12f }));
			Assert.Equal(5f, losses[0][losses[0].Count - 1]);
			Assert.Equal(0f, losses[1][losses[1].Count - 1]);
			Assert.Equal(losses[0].Count + losses[1].Count - 1, hits);
			Assert.Equal("dead_not_used", enemies[0].state);
			Assert.Equal(2, CombatScene.room(50, "center").Find("enemies").childCount);
		}
	}
}
