/*
 * Checks which difficulty buttons respond. openMenu starts a fresh save, writes the death_count
 * achievement variable and the is_hc_available setting, then opens the menu and steps one frame.
 * With no deaths and hardcore unavailable, easy and hardcore clicks change nothing and easy shows
 * the arrow cursor. With one death and hardcore available, they set difficulty to 0 and 4 and easy
 * shows the hand cursor.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class DifficultyMenuTests
	{
		/// <summary>
		/// The row is fetched on each read, so assertions see what the menu has saved.
		/// </summary>
		static DbObject settings { get { return (DbObject)DbManager.instance.fetch("settings")[0]; } }

		static UI_PC_DifficultyLevelMenu openMenu(string deathCount, string hardcoreAvailable)
		{
			TestSetup.firstStart();
			DbObject deaths = DbManager.instance.getDataFromTable("achievement_vars", "name", "death_count");
			deaths.setDataValue("value", deathCount);
			DbManager.instance.save(deaths);
			DbObject row = settings;
			row.setDataValue("is_hc_available", hardcoreAvailable);
			DbManager.instance.save(row);
			UI_PC_DifficultyLevelMenu menu = MenuObjects.difficultyMenu(null, true);
			Engine.Step(Engine.FrameTime);
			return menu;
		}

		[Fact]
		public void normalAndHardAreAlwaysOpenAndTheChosenLevelIsSaved()
		{
			UI_PC_DifficultyLevelMenu menu = openMenu("0", "False");
			int chosen = 0;
			// chosen counts onYes_evnt calls: it stays 0 after the two locked buttons and becomes
			// 1 after hard.
			menu.onYes_evnt += m => chosen++;

			menu.levelEasyButton.SimulateClick();
			menu.levelHardcoreButton.SimulateClick();
			Assert.Equal(0, chosen);
			Assert.Equal("1", settings.getDataValue("difficulty"));
			Assert.Equal("arrow", menu.levelEasyButton.GetComponent<UI_PC_ClickZone>().cursorState);

			menu.levelHardButton.SimulateClick();
			Assert.Equal(1, chosen);
			// Hard saves 3 and normal saves 1.
			Assert.Equal("3", settings.getDataValue("difficulty"));
			menu.levelNormalButton.SimulateClick();
			Assert.Equal("1", settings.getDataValue("difficulty"));

			// Hovering swaps the back sprite to recipe_category_hover, and leaving swaps it back.
			menu.levelHardButton.SimulateHover(true);
			Assert.Equal("recipe_category_hover", menu.levelHardButton.transform.Find("back").GetComponent<tk2dSprite>().spriteName);
			menu.levelHardButton.SimulateHover(false);
			Assert.Equal("recipe_category_not_active", menu.levelHardButton.transform.Find("back").GetComponent<tk2dSprite>().spriteName);

			Assert.True(menu.tutorialCheckbox.IsOn);
			// Setting IsOn writes tutorial False to settings with no separate save call here.
			menu.tutorialCheckbox.IsOn = false;
			Assert.Equal("False", settings.getDataValue("tutorial"));
		}

		[Fact]
		public void easyOpensAfterADeathAndHardcoreOnceUnlocked()
		{
			UI_PC_DifficultyLevelMenu menu = openMenu("1", "True");
			menu.levelEasyButton.SimulateClick();
			Assert.Equal("0", settings.getDataValue("difficulty"));
			menu.levelHardcoreButton.SimulateClick();
			Assert.Equal("4", settings.getDataValue("difficulty"));
			Assert.Equal("hand", menu.levelEasyButton.GetComponent<UI_PC_ClickZone>().cursorState);
		}
	}
}
