/*
 * Exercises the menu built by MenuObjects.mainMenu through simulated clicks: which button shows,
 * which panel under the submenu opens or closes, what text and settings result, and which level
 * loads. openMenu resets to a first start and can store a saved run before the menu is built, so
 * each test begins from known data. panel looks up the components the menu switches on and off by
 * their object names.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class MainMenuTests
	{
		/// <summary>The menu on a first start, or with a run saved (one room object).</summary>
		static UI_PC_MainMenu openMenu(bool withSavedRun)
		{
			// firstStart runs before the insert and before the menu is built, so the menu is
			// created against data that already holds, or lacks, the saved run.
			TestSetup.firstStart();
			if (withSavedRun) {
				// A single room_objects row is what these tests treat as a saved run; the new-game
				// test checks that starting over empties this table.
				DbObject row = new DbObject("room_objects");
				row.setDataValue("floor_index", "98");
				row.setDataValue("room", "left");
				row.setDataValue("name", "box");
				row.setDataValue("state", "not_used");
				DbManager.instance.insert(row, true);
			}
			UI_PC_MainMenu menu = MenuObjects.mainMenu();
			Engine.Step(Engine.FrameTime);
			return menu;
		}

		static T panel<T>(UI_PC_MainMenu menu, string name) where T : Component
		{
			// Names must match those MenuObjects gives the panels, such as sure_menu or
			// hard_level_menu; a missing name makes Find return null and the GetComponent call
			// throw.
			return menu.submenu.transform.Find(name).GetComponent<T>();
		}

		[Fact]
		public void continueIsOfferedOnlyForASavedRunAndLoadsTheHouse()
		{
			UI_PC_MainMenu menu = openMenu(false);
			Assert.False(menu.continueButton.gameObject.activeSelf);

			menu = openMenu(true);
			Assert.True(menu.continueButton.gameObject.activeSelf);
			// Continue loads the house after a delay: nothing is loaded after one second, House is
			// loaded by three, and the overlay's text reads Loading... meanwhile.
			menu.continueButton.SimulateClick();
			tk2dTextMesh loadingText = GameObject.Find("preload_overlay").transform.Find("loading/texts/loading_txt").GetComponent<tk2dTextMesh>();
			Engine.Run(1f);
			Assert.Equal("", Application.loadedLevelName);
			Engine.Run(2f);
			Assert.Equal("House", Application.loadedLevelName);
			Assert.Equal("Loading...", loadingText.text);
		}

		[Fact]
		public void newGameAsksToOverwriteThenForDifficultyAndModsAndStartsTheOpeningCutscene()
		{
			UI_PC_MainMenu menu = openMenu(true);
			UI_PC_SureMenu sure = panel<UI_PC_SureMenu>(menu, "sure_menu");
			UI_PC_DifficultyLevelMenu difficulty = panel<UI_PC_DifficultyLevelMenu>(menu, "hard_level_menu");
			UI_PC_ModsMenu mods = panel<UI_PC_ModsMenu>(menu, "mods");

			// With a saved run, New game first asks to overwrite it; No closes both the question
			// and the whole submenu.
			menu.newGameButton.SimulateClick();
			Assert.True(sure.gameObject.activeInHierarchy);
			Assert.Equal("Start a new game? The saved run will be lost.", sure.transform.Find("header").GetComponent<tk2dTextMesh>().text);
			// Each opened panel is given one frame before its own buttons are pressed.
			Engine.Step(Engine.FrameTime);
			sure.noButton.SimulateClick();
			Assert.False(sure.gameObject.activeSelf);
			Assert.False(menu.submenu.activeSelf);

			// Yes leads on to the difficulty panel, whose close button again shuts the whole
			// submenu.
			menu.newGameButton.SimulateClick();
			sure.yesButton.SimulateClick();
			Assert.False(sure.gameObject.activeSelf);
			Assert.True(difficulty.gameObject.activeInHierarchy);
			Engine.Step(Engine.FrameTime);
			difficulty.closeButton.SimulateClick();
			Assert.False(difficulty.gameObject.activeSelf);
			Assert.False(menu.submenu.activeSelf);

			menu.newGameButton.SimulateClick();
			sure.yesButton.SimulateClick();
			// Choosing a level opens the mods question; No there returns to the difficulty panel
			// instead of closing everything.
			difficulty.levelHardButton.SimulateClick();
			Assert.False(difficulty.gameObject.activeSelf);
			Assert.True(mods.gameObject.activeInHierarchy);
			Engine.Step(Engine.FrameTime);
			mods.noButton.SimulateClick();
			Assert.False(mods.gameObject.activeSelf);
			Assert.True(difficulty.gameObject.activeInHierarchy);

			// The full path: level_1 is the button stored as difficulty 1, the saved room object
			// is wiped, and after two seconds the cutscene scene loads with start_1 queued outside
			// showcase mode.
			difficulty.levelNormalButton.SimulateClick();
			mods.yesButton.SimulateClick();
			Assert.False(menu.newGameButton.gameObject.activeSelf);
			Assert.Equal("1", ((DbObject)DbManager.instance.fetch("settings")[0]).getDataValue("difficulty"));
			Assert.Empty(DbManager.instance.fetch("room_objects"));
			Engine.Run(2f);
			Assert.Equal("CutscenesShowcase", Application.loadedLevelName);
			Assert.Equal("start_1", CutscenesManager.getI.cutsceneForShow);
			Assert.False(CutscenesManager.getI.isShowcaseMode);
			Assert.Equal("end_1", CutscenesManager.getI.getCurrentCutscene());
		}

		[Fact]
		public void newGameWithoutASavedRunGoesStraightToTheDifficultyMenu()
		{
			// Without a saved run there is nothing to overwrite, so the question never shows and
			// difficulty opens at once.
			UI_PC_MainMenu menu = openMenu(false);
			menu.newGameButton.SimulateClick();
			Assert.False(panel<UI_PC_SureMenu>(menu, "sure_menu").gameObject.activeSelf);
			Assert.True(panel<UI_PC_DifficultyLevelMenu>(menu, "hard_level_menu").gameObject.activeInHierarchy);
		}

		[Fact]
		public void exitAsksFirstAndTheOtherButtonsOpenTheirPanels()
		{
			UI_PC_MainMenu menu = openMenu(false);
			UI_PC_SureMenu sure = panel<UI_PC_SureMenu>(menu, "sure_menu");
			// Exit reuses the sure panel with a quit question, and quitting is requested only
			// after Yes.
			menu.exitButton.SimulateClick();
			Assert.Equal("Do you really want to quit?", sure.transform.Find("header").GetComponent<tk2dTextMesh>().text);
			Engine.Step(Engine.FrameTime);
			Assert.False(Application.quitRequested);
			sure.yesButton.SimulateClick();
			Assert.True(Application.quitRequested);
			// No then closes the submenu even though Yes was already pressed.
			sure.noButton.SimulateClick();
			Assert.False(menu.submenu.activeSelf);

			UI_PC_PrefsMenu prefs = panel<UI_PC_PrefsMenu>(menu, "prefs_menu");
			menu.settingsButton.SimulateClick();
			Assert.True(prefs.gameObject.activeInHierarchy);
			Engine.Step(Engine.FrameTime);
			prefs.closeButton.SimulateClick();
			Assert.False(prefs.gameObject.activeSelf);
			Assert.False(menu.submenu.activeSelf);

			UI_LivestreamMenu livestream = panel<UI_LivestreamMenu>(menu, "livestream_menu");
			menu.livestreamButton.SimulateClick();
			Assert.True(livestream.gameObject.activeInHierarchy);
			Engine.Step(Engine.FrameTime);
			livestream.closeButton.SimulateClick();
			Assert.False(livestream.gameObject.activeSelf);
			Assert.False(menu.submenu.activeSelf);

			UI_PC_CutscenesMenu cutscenes = panel<UI_PC_CutscenesMenu>(menu, "cutscenes_menu");
			menu.cutscenesButton.SimulateClick();
			Assert.True(cutscenes.gameObject.activeInHierarchy);
			Engine.Step(Engine.FrameTime);
			cutscenes.closeButton.SimulateClick();
			Assert.False(cutscenes.gameObject.activeSelf);
			Assert.False(menu.submenu.activeSelf);

			// The cloud panel is only checked for opening; credits loads its scene at once, with
			// no frame run in between.
			menu.cloudButton.SimulateClick();
			Assert.True(panel<GloudSyncAgent>(menu, "cloud").gameObject.activeInHierarchy);

			menu.creditsButton.SimulateClick();
			Assert.Equal("Credits", Application.loadedLevelName);
		}
	}
}
