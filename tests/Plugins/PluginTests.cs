/*
 * Tests the glue between the game and its plugins: analytics start-up and event forwarding, saved
 * volume levels reaching the audio groups, the frame-rate and on-screen log overlays, the skeleton
 * animation wrapper and its partner, prefab loading and cloning, and callback dispatch in
 * NotificationCenter. Most tests begin from Engine.Reset or TestSetup.firstStart. The notification
 * test instead uses the shared NotificationCenter singleton as it is and empties it with flush at
 * the end.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Cloud.Analytics;
using Xunit;

namespace Game.Tests
{
	public class PluginTests
	{
		[Fact]
		public void analyticsStartsOnceAndTheGamesEventsReachItWithTheirValues()
		{
			Engine.Reset();
			new GameObject("analytics").AddComponent<UnityAnaliticsIntegration>();
			Engine.Run(0.5f);
			// After half a second the integration has started analytics exactly once, with the app
			// id it is configured with.
			Assert.Equal(new[] { "YOUR_UNITY_ANALYTICS_PROJECT_ID" }, UnityAnalytics.startedAppIds);

			AnaliticsManager.getI.sendCustomEvent("death", new Dictionary<string, object> { { "floor", 42 } });
			AnaliticsManager.getI.sendCustomEvent("new_game");
			Assert.Equal("death", UnityAnalytics.events[0].Key);
			Assert.Equal(42, UnityAnalytics.events[0].Value["floor"]);
			// An event sent without a dictionary arrives with an empty parameter set rather than a
			// missing one.
			Assert.Empty(UnityAnalytics.events[1].Value);
		}

		[Fact]
		public void savedVolumesReachTheAudioGroupsAtStartAndOnUpdate()
		{
			TestSetup.firstStart();
			SettingsManager.getI.soundsLevel = 70;
			SettingsManager.getI.musicLevel = 40;
			new GameObject("audio").AddComponent<MasterAudioExtension>();
			Engine.Step(0.1f);
			// Levels are stored as percents, so 70 reaches the enemies sound group as 0.7 and 40
			// reaches the tracks music group as 0.4.
			Assert.Equal(0.7f, MasterAudio.GetGroupVolume("enemies"));
			Assert.Equal(0.4f, MasterAudio.GetGroupVolume("tracks"));

			SettingsManager.getI.musicLevel = 90;
			// The updateSoundManager notification makes the extension read the settings again, and
			// 90 reaches both the tracks group and the playlist master volume.
			NotificationCenter.getI.postNotification("updateSoundManager", null);
			Assert.Equal(0.9f, MasterAudio.GetGroupVolume("tracks"));
			Assert.Equal(0.9f, MasterAudio.PlaylistMasterVolume);
		}

		[Fact]
		public void debugOverlaysShowTheFrameRateAndTheLogNewestFirstWithoutWarnings()
		{
			Engine.Reset();
			GameObject fps = new GameObject("fps");
			tk2dTextMesh fpsText = fps.AddComponent<tk2dTextMesh>();
			fps.AddComponent<FpsCounter>();
			GameObject console = new GameObject("console");
			ScreenConsole screenConsole = console.AddComponent<ScreenConsole>();
			screenConsole.logText = console.AddComponent<tk2dTextMesh>();
			Engine.Step(0.05f);
			// A single 0.05 s step gives 1 / 0.05 = 20 frames per second.
			Assert.Equal("20", fpsText.text);

			Debug.Log("first");
			Debug.LogWarning("careful");
			Debug.Log("second");
			// The newest line comes first and each line ends in a newline; the warning is left out
			// of the log.
			Assert.Equal("second\nfirst\n", screenConsole.logText.text);
		}

		[Fact]
		public void theSkeletonWrapperReportsEndAndEventAndMirrorsItsPartner()
		{
			Engine.Reset();
			BaseSkeletonAnimation hero = skeleton("hero");
			BaseSkeletonAnimation shadow = skeleton("shadow");
			// Linking the shadow makes animation and flip changes on the hero mirror onto it.
			hero.connectedAnimation = shadow;
			List<string> events = new List<string>();
			int finished = 0;
			hero.onAnimationEvent_evnt += name => events.Add(name);
			hero.onAnimationFinished_evnt += anim => finished++;

			hero.changeAnimation("attack", false);
			Assert.Equal("attack", shadow.getSkeletonAnimation().AnimationName);
			// By 0.6 s the attack animation's event has fired but the animation has not ended;
			// after 1.1 s in total it has finished once.
			Engine.Run(0.6f);
			Assert.Equal(new[] { "attack" }, events);
			Assert.Equal(0, finished);
			Engine.Run(0.5f);
			Assert.Equal(1, finished);

			hero.changeFlipX(true);
			Assert.True(shadow.isFlippedX);
			// Mirroring the flip also negates the partner's x scale.
			Assert.Equal(-1f, shadow.transform.localScale.x);
		}

		[Fact]
		public void aPrefabLoadsWithItsPartsAndEachCloneIsIndependent()
		{
			Engine.Reset();
			GameObject prefab = Resources.Load("Floor/no_electricity") as GameObject;
			// Loading a prefab does not put it in the scene, so Find returns null until it is
			// instantiated.
			Assert.Null(GameObject.Find("no_electricity"));
			GameObject first = Object.Instantiate(prefab) as GameObject;
			GameObject second = Object.Instantiate(prefab, new Vector3(0f, 300f, 0f), Quaternion.identity) as GameObject;

			tk2dTextMesh firstText = first.transform.FindChild("floor_num").GetComponent<tk2dTextMesh>();
			firstText.text = "42";
			// Text written on one clone's child leaves the other clone untouched; a null text
			// counts as empty here.
			Assert.Equal(string.Empty, second.transform.FindChild("floor_num").GetComponent<tk2dTextMesh>().text ?? string.Empty);
			// The position passed to Instantiate carries to the clone's warning child, whose world
			// y is 300.
			Assert.Equal(300f, second.transform.FindChild("warning").position.y);
			Assert.NotNull(second.transform.FindChild("warning").GetComponent<SkeletonAnimation>());
		}

		[Fact]
		public void notificationsRunInOrderSurviveChangesDuringAPostAndFlushDropsThem()
		{
			NotificationCenter center = NotificationCenter.getI;
			List<string> calls = new List<string>();
			NotificationCenter.callback second = sender => calls.Add("second");
			NotificationCenter.callback first = null;
			// While the post is running, first removes second and registers a new callback.
			first = sender =>
			{
				calls.Add("first");
				center.removeCallback("test_note", second);
				center.addCallback("test_note", s => calls.Add("added"));
			};
			center.addCallback("test_note", first);
			center.addCallback("test_note", second);

			center.postNotification("test_note", null);
			// Removing second during the post keeps it from running in that same post, and the
			// callback added mid-post does not run until the next one.
			Assert.Equal(new[] { "first" }, calls);
			center.removeCallback("test_note", first);
			center.postNotification("test_note", null);
			// On the next post first has been removed, so only the callback added during the first
			// post runs.
			Assert.Equal(new[] { "first", "added" }, calls);

			center.flush();
			center.postNotification("test_note", null);
			// flush drops the remaining callback, so a later post adds nothing.
			Assert.Equal(2, calls.Count);
		}

		/// <summary>
		/// Builds an object whose SkeletonAnimation knows idle and attack, then adds the wrapper
		/// under test to the same object.
		/// </summary>
		static BaseSkeletonAnimation skeleton(string name)
		{
			GameObject gameObject = new GameObject(name);
			SkeletonAnimation animation = gameObject.AddComponent<SkeletonAnimation>();
			animation.skeletonDataAsset.AddAnimations("idle", "attack");
			return gameObject.AddComponent<BaseSkeletonAnimation>();
		}
	}
}
