/*
 * Opens the pause menu with Escape on a hero from buildHero. It checks the modal flag, the music
 * arrow with its text, resume, and the return to the main menu, which is caught through
 * Engine.SceneLoaded.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class PauseMenuTests
	{
		[Fact]
		public void escapeOpensThePauseMenuWhichSetsVolumesAndGoesBackToTheMainMenu()
		{
			HeroStateTests.buildHero();
			string requested = null;
			Engine.SceneLoaded = name => requested = name;
			GameObject camera = new GameObject("camera");
			camera.AddComponent<tk2dCamera>();
			new GameObject("middle_center").transform.parent = camera.transform;
			GameObject ui = GameObject.Find("UI");
			Engine.Step(0.1f);

			// The key is held down for one step and released in the next, so the menu opens on a
			// full press.
			Engine.PressKey(KeyCode.Escape);
			Engine.Step(0.1f);
			Engine.ReleaseKey(KeyCode.Escape);
			Engine.Step(0.1f);
			Transform menu = ui.transform.Find("Modal/system_menu");
			Assert.True(menu.gameObject.activeSelf);
			Assert.True(ui.GetComponent<GameUI_PC>()._isModal);

			int music = SettingsManager.getI.musicLevel;
			menu.Find("music_left").GetComponent<tk2dUIItem>().SimulateClick();
			// The left arrow lowers music by 10 points, and the label shows the new percentage.
			Assert.Equal(music - 10, SettingsManager.getI.musicLevel);
			Assert.Equal("Music: " + (music - 10) + "%", menu.Find("music_txt").GetComponent<tk2dTextMesh>().text);

			menu.Find("resume").GetComponent<tk2dUIItem>().SimulateClick();
			Assert.False(menu.gameObject.activeSelf);
			Assert.False(ui.GetComponent<GameUI_PC>()._isModal);

			// The menu is reopened by notification, without a key press.
			NotificationCenter.getI.postNotification("showSystemMenu", null);
			menu.Find("to_main_menu").GetComponent<tk2dUIItem>().SimulateClick();
			Engine.Step(0.1f);
			Assert.Equal("main_menu", requested);
		}
	}
}
