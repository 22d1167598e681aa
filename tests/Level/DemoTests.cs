/*
 * Follows the demo ending: with a DemoLocker present, walking from floor 81 onto floor 80 requests
 * the Demo End scene. The DemoEndScene then resets the save to Home and loads the main menu from
 * its button. Scene requests are caught through Engine.SceneLoaded. The finally block clears
 * lockByDemo so that the tests after this one run without the demo lock even when an assert fails.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class DemoTests
	{
		[Fact]
		public void inADemoFloorEightyEndsItAndTheEndSceneStartsANewSaveAndGoesToTheMainMenu()
		{
			TestSetup.firstStart();
			LevelBuildTests.save(DbManager.instance.fetch("character")[0] as DbObject, "floor_name", "floor_81", "room_name", "room_left");
			Transform level = LevelScene.build();
			string requested = null;
			Engine.SceneLoaded = name => requested = name;
			try
			{
				// A demo build's House scene holds the demo lock.
				new GameObject("DemoLocker").AddComponent<DemoLocker>();
				Engine.Step(0.1f);
				WalkingTests.click(level, "floor_81/room_right");
				// Moving within floor 81 requests no scene; reaching floor 80 does.
				Assert.Null(requested);
				WalkingTests.click(level, "floor_80/room_left");
				Assert.Equal("Demo End", requested);
			}
			finally
			{
				// The full game's scenes hold no lock; later tests run as the full game.
				SelvolioAchievementsManager.getI.lockByDemo = false;
			}

			// In the new scene the save still says floor_80 until the DemoEndScene runs a step;
			// after that it says Home and floor 80's left room is unknown again.
			TestSetup.newScene();
			Assert.Equal("floor_80", (DbManager.instance.fetch("character")[0] as DbObject).getDataValue("floor_name"));
			tk2dUIItem button = new GameObject("main_menu_button").AddComponent<tk2dUIItem>();
			new GameObject("DemoEndScene").AddComponent<DemoEndScene>().mainMenuButton = button;
			Engine.Step(0.1f);
			Assert.Equal("Home", (DbManager.instance.fetch("character")[0] as DbObject).getDataValue("floor_name"));
			Assert.Equal("False", LevelBuildTests.floorRow(80).getDataValue("left_known"));
			button.SimulateClick();
			Engine.Step(0.1f);
			Assert.Equal("main_menu", requested);
		}
	}
}
