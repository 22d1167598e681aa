/*
 * Covers small room objects whose effects run on entering, clicking or timers, and checks that the
 * tv, bird and aquarium recall their used state when rebuilt. The helpers read an object's
 * interaction state and the list of sound events its EventSounds has received. The other two tests
 * check the locker that dresses the hero, a lamp that fades its light back in, an image that
 * blinks its alpha, and an animation that destroys its parent when told it has ended.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class SmallObjectsTests
	{
		static string state(GameObject obj)
		{
			return obj.GetComponent<BaseInteractiveComponent>().state;
		}

		static System.Collections.Generic.List<string> sounds(GameObject obj)
		{
			return obj.GetComponent<EventSounds>().receivedEvents;
		}

		[Fact]
		public void theTvBreaksTheLampAndTurnsOnTheBirdAndTheFishAreTakenAndAllIsRemembered()
		{
			WorldScene.hero("floor_5");
			WorldScene.floor(5);
			GameObject tv = WorldScene.place(5, "left", "tv");
			GameObject bird = WorldScene.place(5, "left", "bird");
			GameObject fish = WorldScene.place(5, "left", "aquarium");
			SkeletonAnimation tvAnimation = tv.transform.Find("tv_animation").GetComponent<SkeletonAnimation>();

			WorldScene.enter(5, "left");
			// Entering the room starts timed effects; after 1.2 s the lamp has broken and the bird
			// sits in the window.
			Engine.Run(1.2f);
			Assert.Contains("lamp_broken", sounds(tv));
			Assert.Equal("tv_off", tvAnimation.AnimationName);
			Assert.Equal("not_used", state(bird));
			Assert.Contains("bird_in_window", sounds(bird));

			tv.GetComponent<tk2dUIItem>().SimulateClick();
			bird.GetComponent<tk2dUIItem>().SimulateClick();
			fish.GetComponent<tk2dUIItem>().SimulateClick();
			Assert.Equal("tv_on", tvAnimation.AnimationName);
			Assert.Equal("used", state(tv));
			Assert.False(bird.GetComponent<Renderer>().enabled);
			Assert.Equal("used", state(bird));
			Assert.Equal("no_fish", fish.transform.Find("anim").GetComponent<SkeletonAnimation>()._animationName);
			Assert.Equal("used", state(fish));

			WorldScene.hero("floor_5", false);
			WorldScene.floor(5);
			tv = WorldScene.rebuild(5, "tv");
			bird = WorldScene.rebuild(5, "bird");
			fish = WorldScene.rebuild(5, "aquarium");
			WorldScene.enter(5, "left");
			Engine.Run(1.2f);
			// Once used, the tv skips the lamp breaking and the bird does not come back.
			Assert.DoesNotContain("lamp_broken", sounds(tv));
			Assert.Contains("tv_on", sounds(tv));
			Assert.False(bird.GetComponent<Renderer>().enabled);
			Assert.DoesNotContain("bird_in_window", sounds(bird));
			Assert.Equal("no_fish", fish.transform.Find("anim").GetComponent<SkeletonAnimation>()._animationName);
			Assert.False(fish.GetComponent<BaseInteractiveComponent>().isActive);
		}

		[Fact]
		public void theDoctorsClothesDressTheHeroAndTheLampFadesIn()
		{
			Character hero = WorldScene.hero("floor_5");
			WorldScene.floor(5);
			GameObject locker = WorldScene.place(5, "right", "storage_locker");
			locker.GetComponent<tk2dUIItem>().SimulateClick();
			Assert.Equal("med", hero.animationGraphix.skeletonAnimation.initialSkinName);
			Assert.Equal("storage_locker_used", locker.GetComponent<tk2dSprite>().CurrentSprite.name);
			// Taking the clothes is also stored in PlayerPrefs, outside the database.
			Assert.Equal("True", PlayerPrefs.GetString("doctor_wear_taked"));

			GameObject lamp = new GameObject("lamp");
			lamp.AddComponent<Light>().intensity = 2f;
			BaseLight baseLight = lamp.AddComponent<BaseLight>();
			baseLight.enableItem(false);
			Assert.False(lamp.activeSelf);
			baseLight.enableItem(true);
			Assert.True(lamp.activeSelf);
			// Right after being enabled, the light starts below its set intensity of 2 and reaches
			// it again within 0.5 s.
			Assert.InRange(lamp.GetComponent<Light>().intensity, 0f, 1.9f);
			Engine.Run(0.5f);
			Assert.Equal(2f, lamp.GetComponent<Light>().intensity);
		}

		[Fact]
		public void anImageBlinksBetweenItsAlphasAndAnEndedAnimationRemovesItsParent()
		{
			TestSetup.newScene();
			GameObject blink = new GameObject("blink");
			// The component is added while the object is inactive, so its settings are in place
			// before it is enabled.
			blink.SetActive(false);
			AnimatedImageAlpha alpha = blink.AddComponent<AnimatedImageAlpha>();
			alpha.image = blink.AddComponent<tk2dSprite>();
			alpha.isRandom = false;
			alpha.alphaSpeed = 0.1f;
			alpha.delayOnZero = 1f;
			alpha.delayOnOne = 1f;
			blink.SetActive(true);
			Engine.Run(2.6f);
			// After 2.6 s the alpha has gone down to 0 at most, and 1.6 s later it has climbed
			// back to 1 or more.
			Assert.True(alpha.image.color.a <= 0f);
			Engine.Run(1.6f);
			Assert.True(alpha.image.color.a >= 1f);

			GameObject effect = new GameObject("effect");
			WorldScene.child(effect, "animation").AddComponent<AnimationExtension>();
			// The message goes to the child, yet the whole effect object is gone one step later.
			effect.transform.Find("animation").gameObject.SendMessage("destroyAnimation");
			Engine.Step(0.1f);
			Assert.Null(GameObject.Find("effect"));
		}
	}
}
