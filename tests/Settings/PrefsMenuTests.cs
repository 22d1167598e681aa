/*
 * Drives the PC preferences menu by simulated clicks. Volume and marker changes apply and persist
 * in PlayerPrefs at once. Resolution and windowed mode stay pending until Save, and closing the
 * menu drops pending changes. Arrow buttons hide at the ends of their ranges. A separate test
 * checks that ResolutionChecker enlarges a window narrower than 1024.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class PrefsMenuTests
	{
		/// <summary>
		/// Does a fresh first start, adds the audio extension the menu sets volumes through, then
		/// opens the menu and steps one frame so it fills its texts.
		/// </summary>
		static UI_PC_PrefsMenu openMenu()
		{
			TestSetup.firstStart();
			new GameObject("sound_manager").AddComponent<MasterAudioExtension>();
			UI_PC_PrefsMenu menu = MenuObjects.prefsMenu(null, true);
			Engine.Step(Engine.FrameTime);
			return menu;
		}

		[Fact]
		public void volumeAndMarkersApplyAtOnce()
		{
			UI_PC_PrefsMenu menu = openMenu();
			Assert.Equal("Music: 100%", menu.musicTxt.text);
			// Music starts at 100%, its maximum, so the right arrow is hidden.
			Assert.False(menu.musicRightBtn.gameObject.activeSelf);

			menu.musicLeftBtn.SimulateClick();
			Assert.Equal("Music: 90%", menu.musicTxt.text);
			Assert.Equal(90, PlayerPrefs.GetInt("settings_music"));
			// Each click moves the level by 10 points, so 100 becomes 90, stored as 90 and applied
			// as 0.9.
			Assert.Equal(0.9f, MasterAudio.PlaylistMasterVolume, 3);
			Assert.Equal(0.9f, MasterAudio.GetGroupVolume("tracks"), 3);
			Assert.True(menu.musicRightBtn.gameObject.activeSelf);

			// Ten clicks take sounds from 100 to 0, the minimum, where the left arrow hides; the
			// hero and enemies groups follow to 0.
			for (int i = 0; i < 10; i++) menu.soundsLeftBtn.SimulateClick();
			Assert.Equal("Sounds: 0%", menu.soundsTxt.text);
			Assert.Equal(0, PlayerPrefs.GetInt("settings_sound"));
			Assert.Equal(0f, MasterAudio.GetGroupVolume("hero"));
			Assert.Equal(0f, MasterAudio.GetGroupVolume("enemies"));
			Assert.False(menu.soundsLeftBtn.gameObject.activeSelf);
			menu.soundsRightBtn.SimulateClick();
			Assert.Equal(0.1f, MasterAudio.GetGroupVolume("other"), 3);

			LanguageManager.Instance.ChangeLanguage("de");
			// The label is localised again when the language changes.
			Assert.Equal("Musik: 90%", menu.musicTxt.text);
			LanguageManager.Instance.ChangeLanguage("en");

			Assert.False(menu.markersCheckbox.IsOn);
			menu.markersCheckbox.IsOn = true;
			Assert.True(SettingsManager.getI.markers);
			Assert.Equal("True", PlayerPrefs.GetString("settings_markers"));
		}

		[Fact]
		public void resolutionAndWindowedModeWaitForSave()
		{
			UI_PC_PrefsMenu menu = openMenu();
			Assert.Equal("1280 x 720", menu.resolutionText.text);
			Assert.False(menu.saveButton.gameObject.activeSelf);

			menu.resolutionRightButton.SimulateClick();
			menu.windowedCheckbox.IsOn = true;
			Assert.Equal("1366 x 768", menu.resolutionText.text);
			Assert.True(menu.saveButton.gameObject.activeSelf);
			// The screen width does not change until Save is clicked.
			Assert.Equal(1280, Screen.width);

			menu.saveButton.SimulateClick();
			Assert.Equal(1366, Screen.width);
			Assert.False(Screen.fullScreen);
			Assert.Equal("1366", PlayerPrefs.GetString("settings_resol_w"));
			Assert.Equal("True", PlayerPrefs.GetString("settings_is_windowed"));
			Assert.False(menu.saveButton.gameObject.activeSelf);

			menu.resolutionRightButton.SimulateClick();
			// One more step reaches the last option and hides the right arrow. The menu is then
			// closed without saving, so the width, label and windowed box return to the saved 1366
			// and on.
			Assert.False(menu.resolutionRightButton.gameObject.activeSelf);
			menu.windowedCheckbox.IsOn = false;
			menu.closeButton.SimulateClick();
			Assert.Equal(1366, Screen.width);
			Assert.Equal("1366 x 768", menu.resolutionText.text);
			Assert.True(menu.windowedCheckbox.IsOn);

			for (int i = 0; i < 2; i++) menu.resolutionLeftButton.SimulateClick();
			// Two steps left from 1366 reach 1024 x 768, the first option, so the left arrow
			// hides.
			Assert.Equal("1024 x 768", menu.resolutionText.text);
			Assert.False(menu.resolutionLeftButton.gameObject.activeSelf);
		}

		[Fact]
		public void theWindowNeverStartsUnder1024Wide()
		{
			TestSetup.firstStart();
			// Starts from an 800-wide window; one frame later the checker has set 1024 windowed
			// and stored the width as a string.
			Screen.SetResolution(800, 600, false);
			new GameObject("resolution").AddComponent<ResolutionChecker>();
			Engine.Step(Engine.FrameTime);
			Assert.Equal(1024, Screen.width);
			Assert.True(SettingsManager.getI.isWindowed);
			Assert.Equal("1024", SettingsManager.getI.resolutionWidth);
		}
	}
}
