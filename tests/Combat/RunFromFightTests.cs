using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class RunFromFightTests
	{
		[Fact]
		public void aClickOnAnotherRoomMakesTheHeroTurnAndFleeUnlessThePerkForbidsIt()
		{
			Character hero = CombatScene.build(50, "room_center", new[] { "speed", "0", "dexterity", "0" }, "left:enemy_1:live:-40");
			CombatScene.walkTo(50, "left");
			CombatScene.runWhile(() => hero.fightingManager.fightingIterationIsInProgress || !hero.isReadyForAttack, 5f);
			Assert.True(hero.fightingManager.fightingIsBegin);
			Assert.Equal(95f, hero.model.health);

			// The perk keeps him in the fight.
			SettingsManager.getI.passivePerk = "PASSIVE_PERK_1";
			CombatScene.room(50, "center").gameObject.SendMessage("OnMouseUp");
			Engine.Run(2f);
			Assert.True(hero.fightingManager.fightingIsBegin);
			Assert.Equal("room_left", hero.model.room_name);

			// Without it he turns, takes one more strike in the back, and walks away.
			SettingsManager.getI.passivePerk = "";
			bool facing = hero.animationGraphix.isFlippedX;
			CombatScene.room(50, "center").gameObject.SendMessage("OnMouseUp");
			Assert.NotEqual(facing, hero.animationGraphix.isFlippedX);
			Assert.False(hero.fightingManager.fightingIsBegin);
			CombatScene.runWhile(() => !hero.pathfinder.isMoving, 5f);
			Assert.Equal(90f, hero.model.health);
			CombatScene.runWhile(() => hero.pathfinder.isMoving, 10f);
			Assert.Equal("room_center", hero.model.room_name);
			Assert.Equal(90f, hero.model.health);

			// Back in the room the fight goes on, and the enemy's death empties it once.
			hero.model.health = 1000;
			CombatScene.walkTo(50, "left");
			int emptied = 0;
			NotificationCenter.getI.addCallback("noEnemyInRoom", sender => emptied++);
			CombatScene.fight(CombatScene.enemy(50, "left", "enemy_1"));
			Assert.Equal(1, emptied);
		}
	}
}
