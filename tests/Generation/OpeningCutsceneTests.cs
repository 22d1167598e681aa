/*
 * Drives CutscenesShowcase on a scene built by hand. It covers the start cutscene, which then
 * generates the world behind a loading overlay and asks for the House scene. It also covers
 * showcase and ending modes, which return to main_menu or quit and record unlocked endings, plus
 * skipping with a key and pausing audio on focus loss. showScene resets the engine and save, sets
 * the CutscenesManager choices, and wires one SkeletonAnimation into each cutscene field by
 * reflection. Scene requests are caught through Engine.SceneLoaded.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class OpeningCutsceneTests
	{
		/// <summary>
		/// These entries must match public field names on CutscenesShowcase exactly, because
		/// GetField looks them up by name.
		/// </summary>
		static readonly string[] cutscenes = { "startOne", "endOne", "endTwo", "endThree", "endFour" };
		/// <summary>
		/// Set by the Engine.SceneLoaded hook. It stays null until a scene is requested, and the
		/// frame loops use that as their stop condition.
		/// </summary>
		string requestedScene;

		CutscenesShowcase showScene(string cutscene, bool isShowcase, bool isEnd)
		{
			Engine.Reset();
			DbManager.instance.deleteAllUserData();
			// Cleared on each call because one test calls showScene several times, and an earlier
			// request must not leak into the next check.
			requestedScene = null;
			Engine.SceneLoaded = name => requestedScene = name;
			Application.quitRequested = false;
			CutscenesManager.getI.cutsceneForShow = cutscene;
			CutscenesManager.getI.isShowcaseMode = isShowcase;
			CutscenesManager.getI.isEnd = isEnd;

			GameObject scene = new GameObject("CutscenesShowcase");
			scene.AddComponent<EventSounds>();
			CutscenesShowcase showcase = scene.AddComponent<CutscenesShowcase>();
			foreach (string field in cutscenes)
			{
				GameObject animObject = new GameObject(field);
				animObject.transform.parent = scene.transform;
				SkeletonAnimation anim = animObject.AddComponent<SkeletonAnimation>();
				anim._animationName = "animation";
				typeof(CutscenesShowcase).GetField(field).SetValue(showcase, anim);
			}
			return showcase;
		}

		[Fact]
		public void startCutscenePlaysInTheLanguageSkinThenGeneratesTheWorldOnScreenAndAsksForHouse()
		{
			CutscenesShowcase showcase = showScene("start_1", false, false);
			Engine.Step(1f / 30);
			Assert.Equal("ENG", showcase.startOne.initialSkinName);
			Assert.Equal(new[] { "start_1" }, showcase.GetComponent<EventSounds>().receivedEvents);
			// Unity's == reports destroyed objects as null, so this checks that the unused endOne
			// was destroyed once start_1 was chosen.
			Assert.True(showcase.endOne == null);

			var shownTexts = new List<string>();
			tk2dTextMesh loadingText = null;
			// The loop is capped at 600 frames of 1/30 s, that is 20 s, and ends early once a
			// scene is requested.
			for (int frame = 0; frame < 600 && requestedScene == null; frame++)
			{
				Engine.Step(1f / 30);
				GameObject overlay = GameObject.Find("preload_overlay");
				if (overlay != null && overlay.transform.Find("loading/texts").gameObject.activeSelf)
				{
					loadingText = overlay.transform.Find("loading/texts/loading_txt").GetComponent<tk2dTextMesh>();
					// Each distinct overlay text is kept once, in the order it first appears.
					if (!shownTexts.Contains(loadingText.text))
						shownTexts.Add(loadingText.text);
				}
			}
			Assert.Equal("House", requestedScene);
			Assert.Equal("Random generation: 1%", shownTexts[0]);
			Assert.Contains("Random generation: 50%", shownTexts);
			// The scene is asked for in the frame that shows "Loading...".
			Assert.Equal("Loading...", loadingText.text);
			Assert.NotEmpty(DbManager.instance.fetch("room_objects"));
		}

		[Fact]
		public void aKeyPressedAfterTheStartCutsceneEndedLeavesTheGenerationRunning()
		{
			EventSounds sounds = showScene("start_1", false, false).GetComponent<EventSounds>();
			var shownTexts = new List<string>();
			for (int frame = 0; frame < 600 && requestedScene == null; frame++)
			{
				// Space is released every frame and pressed only while exactly three texts have
				// been seen, which gives one press in the middle of generation.
				Engine.ReleaseKey(KeyCode.Space);
				if (shownTexts.Count == 3)
					Engine.PressKey(KeyCode.Space);
				Engine.Step(1f / 30);
				GameObject overlay = GameObject.Find("preload_overlay");
				string text = overlay == null ? null : overlay.transform.Find("loading/texts/loading_txt").GetComponent<tk2dTextMesh>().text;
				// A text is recorded only when it differs from the last one recorded.
				if (overlay != null && overlay.transform.Find("loading/texts").gameObject.activeSelf && (shownTexts.Count == 0 || shownTexts[shownTexts.Count - 1] != text))
					shownTexts.Add(text);
			}
			Assert.Equal("House", requestedScene);
			// This Assert.Single overload requires exactly one matching element: 1% is shown once,
			// so the key press did not restart generation.
			Assert.Single(shownTexts, "Random generation: 1%");
			Assert.DoesNotContain("stop", sounds.receivedEvents);
		}

		[Fact]
		public void showcaseAndEndingsReturnToTheMenuOrQuitAfterFlushingAnEnding()
		{
			CutscenesShowcase showcase = showScene("end_2", true, false);
			Engine.Run(1.5f);
			Assert.Equal("main_menu", requestedScene);
			// In showcase mode, end_2 plays but is not marked unlocked.
			Assert.Equal("False", DbManager.instance.getDataFromTable("cutscenes", "name", "end_2").getDataValue("is_unlocked"));

			showScene("end_1", false, true);
			Engine.Run(1.5f);
			Assert.Equal("main_menu", requestedScene);
			// In ending mode, the unlock is written to the stored XML, not only to the in-memory
			// table.
			Assert.NotNull(DbManager.instance.storage.SelectSingleNode("//cutscenes/*[@name='end_1' and @is_unlocked='True']"));

			showScene("end_3", false, true);
			Engine.Run(1.5f);
			// end_3 quits the application instead of requesting a scene.
			Assert.True(Application.quitRequested);
			Assert.Null(requestedScene);
			Assert.NotNull(DbManager.instance.storage.SelectSingleNode("//cutscenes/*[@name='end_3' and @is_unlocked='True']"));
		}

		[Fact]
		public void aKeySkipsOnlyOnceSkippingIsAllowed()
		{
			CutscenesShowcase showcase = showScene("end_2", true, false);
			// The time scale of 0.1 keeps the ending playing long enough for both key presses.
			showcase.endTwo.timeScale = 0.1f;
			EventSounds sounds = showcase.GetComponent<EventSounds>();
			Engine.Step(1f / 30);
			// This press comes before skipping is allowed, so endTwo must survive it.
			Engine.PressKey(KeyCode.Space);
			Engine.Step(1f / 30);
			Engine.ReleaseKey(KeyCode.Space);
			Assert.True(showcase.endTwo != null);

			Engine.Run(1f);
			Engine.PressKey(KeyCode.Space);
			// Two steps follow the later press: by then endTwo is gone, a stop sound event was
			// sent and main_menu was requested.
			Engine.Step(1f / 30);
			Engine.Step(1f / 30);
			Assert.True(showcase.endTwo == null);
			Assert.Contains("stop", sounds.receivedEvents);
			Assert.Equal("main_menu", requestedScene);
		}

		[Fact]
		public void theSoundPausesWhenTheGameLosesFocusAndResumesWithIt()
		{
			showScene("end_2", true, false);
			Engine.Step(1f / 30);
			// Broadcast reaches the scene's components the way the engine's own focus callbacks
			// would.
			Engine.Broadcast("OnApplicationPause", true);
			Assert.True(MasterAudio.isPaused);
			Engine.Broadcast("OnApplicationFocus", true);
			Assert.False(MasterAudio.isPaused);
		}
	}
}
