/*
 * Drives the boot scene with the engine's clock and checks what it shows and asks for. It plays
 * the publisher video, then the developer video, then asks for the main menu scene. A key press
 * jumps one step, a first start stores the system language, and an older save is replaced.
 * buildBootScene resets the engine and hooks Engine.SceneLoaded into `requested`, so each test
 * starts from a new scene and reads the requested name from that field.
 */
using System.Globalization;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class BootTests
	{
		/// <summary>
		/// Null until the boot scene asks for a scene; the SceneLoaded hook writes the name here.
		/// </summary>
		string requested;

		GameStart buildBootScene()
		{
			Engine.Reset();
			requested = null;
			Engine.SceneLoaded = name => requested = name;
			GameStart start = new GameObject("GameStart").AddComponent<GameStart>();
			start.publisherVideo = video("publisher");
			start.developerVideo = video("developer");
			return start;
		}

		/// <summary>
		/// Each video sits under an inactive parent, and the tests tell which video is showing by
		/// that parent's activeSelf.
		/// </summary>
		static VideoTexture video(string parentName)
		{
			GameObject parent = new GameObject(parentName);
			parent.SetActive(false);
			GameObject video = new GameObject("video");
			video.transform.parent = parent.transform;
			return video.AddComponent<VideoTexture>();
		}

		[Fact]
		public void videosPlayInTurnThenMainMenuIsAskedFor()
		{
			GameStart start = buildBootScene();
			Engine.Step(0.1f);
			Assert.True(start.publisherVideo.transform.parent.gameObject.activeSelf);
			Assert.False(start.developerVideo.transform.parent.gameObject.activeSelf);

			// Worked times: after 0.1 + 10 = 10.1 s the developer video shows and nothing is asked
			// for yet; at 16.2 s the main menu has been asked for.
			Engine.Run(10f);
			Assert.False(start.publisherVideo.transform.parent.gameObject.activeSelf);
			Assert.True(start.developerVideo.transform.parent.gameObject.activeSelf);
			Assert.Null(requested);

			Engine.Run(6.1f);
			Assert.Equal("main_menu", requested);
		}

		[Fact]
		public void anyKeySkipsToTheNextStep()
		{
			GameStart start = buildBootScene();
			Engine.Step(0.1f);
			// The key is down for one 0.1 s step and then up, so the press below is a separate
			// press that skips the developer video.
			Engine.PressKey(KeyCode.Space);
			Engine.Step(0.1f);
			Engine.ReleaseKey(KeyCode.Space);
			Assert.True(start.developerVideo.transform.parent.gameObject.activeSelf);

			Engine.PressKey(KeyCode.Space);
			Engine.Step(0.1f);
			Engine.Step(0.1f);
			Assert.Equal("main_menu", requested);
		}

		[Fact]
		public void firstStartTakesTheSystemLanguageAndASecondStartKeepsIt()
		{
			// The UI culture is process-wide, so it is saved here and restored in finally for the
			// tests that run after this one.
			CultureInfo culture = CultureInfo.CurrentUICulture;
			try
			{
				TestSetup.firstStart();
				CultureInfo.CurrentUICulture = new CultureInfo("de-DE");
				buildBootScene();
				Engine.Step(0.1f);
				Assert.Equal("de", SettingsManager.getI.lang);
				Assert.Equal("de", LanguageManager.Instance.language);

				// The second boot runs under fr-FR but keeps the "de" that the first boot stored.
				CultureInfo.CurrentUICulture = new CultureInfo("fr-FR");
				buildBootScene();
				Engine.Step(0.1f);
				Assert.Equal("de", SettingsManager.getI.lang);
			}
			finally
			{
				CultureInfo.CurrentUICulture = culture;
			}
		}

		[Fact]
		public void aSaveOlderThanTheShippedOneIsReplacedAtStart()
		{
			TestSetup.firstStart();
			DbObject settings = DbManager.instance.fetch("settings")[0] as DbObject;
			// A db_version of "0" makes this save older than the shipped one, and music 30 is a
			// change that the replacement must undo.
			settings.setDataValue("db_version", "0");
			settings.setDataValue("music", "30");
			DbManager.instance.save(settings);
			DbManager.instance.flush();

			buildBootScene();
			Engine.Step(0.1f);
			// The save was replaced: music is back to "100".
			Assert.Equal("100", (DbManager.instance.fetch("settings")[0] as DbObject).getDataValue("music"));

			// The save now carries the current version, so a changed music value survives the next
			// boot.
			settings = DbManager.instance.fetch("settings")[0] as DbObject;
			settings.setDataValue("music", "30");
			DbManager.instance.save(settings);
			buildBootScene();
			Engine.Step(0.1f);
			Assert.Equal("30", (DbManager.instance.fetch("settings")[0] as DbObject).getDataValue("music"));
		}
	}
}
