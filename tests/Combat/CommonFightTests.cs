using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class CommonFightTests
	{
		static void setSpec(string name, string value)
		{
			DbObject specs = Character.getInstance().model.getSpecs();
			specs.setDataValue(name, value);
			DbManager.instance.save(specs);
		}

		[Fact]
		public void enteringTheRoomStartsTheFightTurnsAlternateAndTheDeadEnemyFreesTheRoom()
		{
			// Speed 0: the enemy strikes first; dexterity 0: the hero never dodges; accuracy -40:
			// no zone can be hit.
			Character hero = CombatScene.build(50, "room_left", new[] { "speed", "0", "dexterity", "0", "accuracy", "-40" }, "center:enemy_1");
			BaseEnemy enemy = CombatScene.enemy(50, "center", "enemy_1");
			AreaClick leftRoom = CombatScene.room(50, "left").GetComponent<AreaClick>();
			DbObject quest = DbManager.instance.getDataFromTable("quests", "name", "quest_5");
			quest.setDataValue("state", "active");
			DbManager.instance.save(quest);

			// Shadows show only in a fight: the sleeping enemy's is hidden at 0.75 and grows back as it wakes.
			Transform heroShadow = hero.transform.Find("shadow"), enemyShadow = enemy.transform.Find("shadow");
			Assert.False(heroShadow.gameObject.activeSelf);
			Assert.False(enemyShadow.gameObject.activeSelf);
			Assert.Equal(0.75f, enemyShadow.localScale.y);

			CombatScene.walkTo(50, "center");
			CombatScene.runWhile(() => hero.fightingManager.fightingIterationIsInProgress || !hero.isReadyForAttack, 5f);
			Assert.True(heroShadow.gameObject.activeSelf && enemyShadow.gameObject.activeSelf);
			Assert.InRange(enemyShadow.localScale.y, 1f, 1.01f);
			Assert.True(hero.fightingManager.fightingIsBegin);
			Assert.Equal(95f, hero.model.health);
			Assert.True(leftRoom.IsLockedByEnemy);
			Transform panel = GameObject.Find("UI").transform.Find("EnemiesStats").GetChild(1);
			Assert.Equal("avatar_enemy_1", panel.Find("avatar").GetComponent<tk2dSprite>().spriteName);
			Assert.Equal("30 / 30", panel.Find("health_info/text_info").GetComponent<tk2dTextMesh>().text);

			// Two misses, each answered by the enemy.
			for (int i = 0; i < 2; i++)
			{
				enemy.gameObject.SendMessage("OnMouseUp");
				CombatScene.runWhile(() => hero.fightingManager.fightingIterationIsInProgress || !hero.isReadyForAttack, 5f);
			}
			Assert.Equal(30f, enemy.health);
			Assert.Equal(85f, hero.model.health);
			Assert.Equal(2, CombatScene.floatingTexts().FindAll(t => t == "miss").Count);

			// Every blow hits now: hands (1-3) times the zone's factor (1-2).
			setSpec("accuracy", "40");
			List<float> blows = new List<float>();
			int strikes = 0;
			while (!enemy.isDead && strikes < 40)
			{
				float before = enemy.health;
				enemy.gameObject.SendMessage("OnMouseUp");
				strikes++;
				CombatScene.runWhile(() => !enemy.isDead && (hero.fightingManager.fightingIterationIsInProgress || !hero.isReadyForAttack), 5f);
				blows.Add((float)System.Math.Round(before - enemy.health, 1));
			}
			Assert.True(enemy.isDead);
			// The killing blow only takes what health was left.
			Assert.All(blows.GetRange(0, blows.Count - 1), b => Assert.InRange(b, 1f, 6f));
			Assert.Equal(85f - 5 * (strikes - 1), hero.model.health);
			Assert.Contains("-" + blows[0], CombatScene.floatingTexts());

			CombatScene.runWhile(() => hero.isLockedForMoving || hero.isReadyForAttack, 5f);
			Assert.False(hero.fightingManager.fightingIsBegin);
			Assert.False(hero.isLockedForMoving);
			// The dead enemy's shadow shrinks away, the hero's shrinks and hides.
			Assert.Null(enemy.transform.Find("shadow"));
			Assert.False(heroShadow.gameObject.activeSelf);
			Assert.InRange(heroShadow.localScale.y, 0.74f, 0.75f);
			Assert.Equal("dead_not_used", enemy.state);
			Assert.Equal("15", hero.model.getSpecs().getDataValue("experience_points"));
			Assert.Contains("+15 exp", CombatScene.floatingTexts());
			Assert.False(leftRoom.IsLockedByEnemy);
			Assert.Equal("1", DbManager.instance.getDataFromTable("quests", "name", "quest_5").getDataValue("done"));
			Assert.Equal(1, GameObject.Find("UI").transform.Find("EnemiesStats").childCount);

			// The corpse is looted once.
			enemy.gameObject.SendMessage("OnMouseUp");
			Assert.Equal("dead", enemy.state);
		}

		[Fact]
		public void onALivestreamEnemiesAreTougherAndTheViewersCodeRaisesTheHerosBlows()
		{
			LivestreamGlobal.getI.isConnected = true;
			LivestreamGlobal.getI.damageKoeff = 1f;
			LivestreamGlobal.getI.heroDamageExtraModification = 9f;
			try
			{
				// Speed and accuracy 40: the hero strikes first and every blow hits.
				Character hero = CombatScene.build(50, "room_left", new[] { "speed", "40", "accuracy", "40" }, "center:enemy_1");
				BaseEnemy enemy = CombatScene.enemy(50, "center", "enemy_1");
				CombatScene.walkTo(50, "center");
				Assert.Equal(54f, enemy.health);
				CombatScene.exchange(enemy);
				// Hands (1-3) times the zone (1-2), ten times when every viewer typed the code.
				Assert.InRange(54f - enemy.health, 10f, 54f);
			}
			finally
			{
				LivestreamGlobal.getI.isConnected = false;
				LivestreamGlobal.getI.damageKoeff = 0f;
				LivestreamGlobal.getI.heroDamageExtraModification = 1f;
			}
		}
	}
}
