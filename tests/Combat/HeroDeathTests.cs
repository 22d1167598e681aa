/*
 * Checks the two ways that health at zero leads to the Death scene, hunger and an enemy blow, and
 * what the death screen does when it opens. The second test fills the save by hand, builds the
 * menu under an inactive object so its fields are set before it wakes, and steps once.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class HeroDeathTests
	{
		[Fact]
		public void healthAtZeroByHungerOrByABlowAsksForTheDeathScene()
		{
			Character hero = HeroStateTests.buildHero();
			// With no food and 3 health, one hungerIteration notification is enough to load the
			// Death scene.
			hero.model.food = 0;
			hero.model.health = 3;
			NotificationCenter.getI.postNotification("hungerIteration", null);
			Assert.Equal("Death", Application.loadedLevelName);

			// Speed 0 and dexterity 0: the enemy's first strike (5) lands on a hero with 4 health.
			hero = CombatScene.build(50, "room_left", new[] { "speed", "0", "dexterity", "0" }, "center:enemy_1");
			// Worked numbers: 4 health minus the enemy's first strike of 5 goes below zero, so the
			// first blow kills him.
			hero.model.health = 4;
			CombatScene.walkTo(50, "center");
			CombatScene.runWhile(() => Application.loadedLevelName != "Death", 3f);
			Assert.Equal("Death", Application.loadedLevelName);
		}

		[Fact]
		public void theDeathScreenRecordsTheDeathShowsTheNewPerksAndStartsANewSave()
		{
			TestSetup.firstStart();
			DbObject character = DbManager.instance.fetch("character")[0] as DbObject;
			character.setDataValue("floor_name", "floor_7");
			DbManager.instance.save(character);
			DbObject settings = DbManager.instance.fetch("settings")[0] as DbObject;
			settings.setDataValue("new_perks", "PASSIVE_PERK_2,ACTIVE_PERK_1");
			DbManager.instance.save(settings);

			GameObject screen = new GameObject("death_menu");
			// The menu stays inactive until its fields are assigned, so it starts with all of them
			// in place.
			screen.SetActive(false);
			UI_PC_DeathMenu menu = screen.AddComponent<UI_PC_DeathMenu>();
			menu.toMainMenuButton = new GameObject("to_main_menu").AddComponent<tk2dUIItem>();
			menu.floor = new GameObject("floor").AddComponent<tk2dTextMesh>();
			menu.newPerksText = new GameObject("new_perks_text");
			menu.perksContainer = new GameObject("perks").transform;
			menu.perk = new GameObject("perk");
			menu.perk.transform.parent = menu.perksContainer;
			menu.perk.AddComponent<tk2dSprite>();
			screen.SetActive(true);
			Engine.Step(0.1f);

			Assert.Equal("7", menu.floor.text);
			Assert.Equal(2, menu.perksContainer.childCount);
			Assert.Equal("ACTIVE_PERK_1", menu.perksContainer.GetChild(1).GetComponent<tk2dSprite>().spriteName);
			// The second perk sprite is placed 60 units right of the first.
			Assert.Equal(60f, menu.perksContainer.GetChild(1).position.x - menu.perksContainer.GetChild(0).position.x);
			Assert.NotNull(GameObject.Find("new_perks_text"));
			// Opening the screen also counts the death, unlocks both achievements, resets
			// floor_name to Home and adds the new perks to unlocked_perks.
			Assert.Equal("1", DbManager.instance.getDataFromTable("achievement_vars", "name", "death_count").getDataValue("value"));
			foreach (string achievement in new[] { "achievement_19", "achievement_36" })
				Assert.Equal("True", DbManager.instance.getDataFromTable("achievements", "name", achievement).getDataValue("is_unlocked"));
			Assert.Equal("Home", (DbManager.instance.fetch("character")[0] as DbObject).getDataValue("floor_name"));
			Assert.Contains("PASSIVE_PERK_2", (DbManager.instance.fetch("settings")[0] as DbObject).getDataValue("unlocked_perks"));

			// The main-menu button asks for main_menu within one step.
			menu.toMainMenuButton.SimulateClick();
			Engine.Step(0.1f);
			Assert.Equal("main_menu", Application.loadedLevelName);
		}
	}
}
