/*
 * Builds a hero at Home the way the House scene does, then tests hunger, starvation, poison,
 * experience and skill points. Each test checks the hero model, the saved character row and the
 * HUD texts. buildHero is also used by the weapon, pause and fight tests: it wipes the engine,
 * user data and notifications before creating the objects, and it steps the engine once before
 * returning.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class HeroStateTests
	{
		/// <summary>
		/// The hero at Home with the PC UI, as the House scene holds them.
		/// </summary>
		internal static Character buildHero()
		{
			Engine.Reset();
			DbManager.instance.deleteAllUserData();
			// Flushing the notification center keeps handlers from earlier tests out of this one.
			NotificationCenter.getI.flush();
			new GameObject("THE_GAME").AddComponent<GameplayUI>();
			GameObject level = new GameObject("Level");
			GameObject home = new GameObject("Home");
			home.transform.parent = level.transform;
			GameObject waypoint = new GameObject("waypoint");
			waypoint.transform.parent = home.transform;
			GameObject container = new GameObject("Character_container");
			container.transform.parent = level.transform;

			GameObject hero = Object.Instantiate(Resources.Load("Character")) as GameObject;
			hero.name = "Character";
			hero.transform.parent = container.transform;
			Character character = hero.GetComponent<Character>();
			// The hero starts at the Home waypoint created above.
			character.setCurrentWayPoint(waypoint);
			Engine.Step(0.1f);
			return character;
		}

		/// <summary>
		/// Reads the text under UI/CharacterInfo at the given path.
		/// </summary>
		static string hud(string path)
		{
			return GameObject.Find("UI").transform.Find("CharacterInfo/" + path).GetComponent<tk2dTextMesh>().text;
		}

		[Fact]
		public void hungerThenStarvationAndPoisonLowerTheSavedStatsAndTheHudFollows()
		{
			Character hero = buildHero();

			NotificationCenter.getI.postNotification("hungerIteration", null);
			// One hunger iteration takes food from 100 to 98, and the saved row follows.
			Assert.Equal(98f, hero.model.food);
			Assert.Equal("98 / 100", hud("energy_info/text_info"));
			Assert.Equal("98", (DbManager.instance.fetch("character")[0] as DbObject).getDataValue("food"));

			hero.model.food = 0;
			NotificationCenter.getI.postNotification("hungerIteration", null);
			// With food at 0, the iteration lowers health instead: 100 → 96.
			Assert.Equal(96f, hero.model.health);

			hero.poisoned();
			Assert.True(GameObject.Find("UI").transform.Find("CharacterInfo/poison").gameObject.activeSelf);
			NotificationCenter.getI.postNotification("hungerIteration", null);
			// A poisoned iteration takes 5: 96 → 91.
			Assert.Equal(91f, hero.model.health);
			Assert.Equal("91 / 100", hud("health_info/text_info"));
		}

		[Fact]
		public void experienceRaisesTheLevelAndGivesSkillPoints()
		{
			Character hero = buildHero();

			// 60 points give level 2 with 10 left over, so 50 were needed for the level. It also
			// gives 4 free points and raises health by 10.
			ExperienceManager.getI.addExperience(60);

			DbObject specs = hero.model.getSpecs();
			Assert.Equal("2", specs.getDataValue("level_num"));
			Assert.Equal("10", specs.getDataValue("experience_points"));
			Assert.Equal("4", specs.getDataValue("free_skill_points"));
			Assert.Equal(100f + 10f, hero.model.health);
			Assert.True(GameObject.Find("UI").transform.Find("CharacterInfo/level_up").gameObject.activeSelf);
		}

		[Fact]
		public void skillPointsGoToTheFourAttributesAndThePanelShowsEachChange()
		{
			Character hero = buildHero();
			ExperienceManager.getI.addExperience(60);
			// A tk2dCamera with a middle_center child is created before level_up opens the panel,
			// as the pause menu test also does.
			new GameObject("middle_center").transform.parent = new GameObject("camera").AddComponent<tk2dCamera>().transform;
			Transform ui = GameObject.Find("UI").transform;
			ui.Find("CharacterInfo/level_up").GetComponent<tk2dUIItem>().SimulateClick();
			Engine.Step(0.1f);
			Transform panel = ui.Find("Inventory/specifications");

			foreach (string skill in new[] { "speed", "dexterity", "strength", "accuracy" })
			{
				panel.Find(skill + "/plus").GetComponent<tk2dUIItem>().SimulateClick();
				// Each of the 4 free points raises one skill from 1 to 2.
				Assert.Equal("2", hero.model.getSpecs().getDataValue(skill));
			}
			Assert.Equal("0", hero.model.getSpecs().getDataValue("free_skill_points"));
			Assert.Equal("Speed: 2", panel.Find("speed/num").GetComponent<tk2dTextMesh>().text);
			Assert.Equal("+5% hit chance", panel.Find("accuracy/info").GetComponent<tk2dTextMesh>().text);
			// With no free points left, the plus buttons and the level_up marker are hidden.
			Assert.False(panel.Find("speed/plus").gameObject.activeSelf);
			Assert.False(ui.Find("CharacterInfo/level_up").gameObject.activeSelf);
		}
	}
}
