/*
 * Exercises the lift from the click to the ride. The first test walks one lift through its
 * refusals in order (VIP card, floor power, then monsters), each answered by a spoken phrase. It
 * then opens the lift, which locks the hero and after 0.6 s sends showLiftMenu with the lift as
 * sender. The second test builds a saved level, checks which floors the menu offers, then rides
 * there and back, charging one hunger step per ride. Both tests switch the lift_enabled and
 * shield_enabled strings held in the floors table rows, which are read by name.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class LiftTests
	{
		static void setFloor(string field, string value)
		{
			DbObject row = DbManager.instance.getDataFromTable("floors", "name", "floor_5");
			row.setDataValue(field, value);
			DbManager.instance.save(row);
		}

		[Fact]
		public void theLiftChecksCardPowerAndMonstersThenOpensForTheMenuAndClosesOnTheHerosFloor()
		{
			Character hero = WorldScene.hero("floor_5");
			Lift lift = WorldScene.floor(5).transform.Find("lift").GetComponent<Lift>();
			Lift other = WorldScene.floor(6).transform.Find("lift").GetComponent<Lift>();
			Engine.Step(0.05f);
			// Records the sender of the showLiftMenu notification, so the test can tell when, and
			// for which lift, the menu is asked for.
			Object menuAsked = null;
			NotificationCenter.getI.addCallback("showLiftMenu", sender => menuAsked = sender);
			tk2dUIItem button = lift.GetComponent<tk2dUIItem>();

			lift.isVip = true;
			button.SimulateClick();
			Assert.Equal(WorldScene.text("Talk: VIP_CARD_PHRASE"), WorldScene.said(hero));
			hero.model.addInventoryItem("vip_card", 1);

			setFloor("shield_enabled", "False");
			button.SimulateClick();
			Assert.Equal(WorldScene.text("Talk: ELECTRICITY_PROBLEM_PHRASE"), WorldScene.said(hero));
			setFloor("shield_enabled", "True");

			lift.isLockedByEnemy = true;
			button.SimulateClick();
			Assert.Equal(WorldScene.text("Talk: MONSTER_STOPPER_PHRASE"), WorldScene.said(hero));
			lift.isLockedByEnemy = false;
			// No animation has played yet: each refused click left the lift closed.
			Assert.Null(lift.graphix.AnimationName);

			button.SimulateClick();
			Assert.Equal("open", lift.graphix.AnimationName);
			Assert.Contains("lift_open", lift.GetComponent<EventSounds>().receivedEvents);
			Assert.True(hero.isLockedForMoving);
			// The menu is only asked for after the opening has run, here within 0.6 s.
			Assert.Null(menuAsked);
			Engine.Run(0.6f);
			Assert.Same(lift, menuAsked);

			// Closing the menu without a ride frees the hero and closes the lift.
			float food = hero.model.food;
			GameObject.Find("UI").transform.Find("Modal/lift_menu/close").GetComponent<tk2dUIItem>().SimulateClick();
			Assert.False(hero.isLockedForMoving);
			Assert.Equal(food, hero.model.food);
			Assert.Equal("close", lift.graphix._animationName);
			Assert.Contains("lift_close", lift.GetComponent<EventSounds>().receivedEvents);
			// Only the clicked lift closes; the one on floor 6 was never animated.
			Assert.Null(other.graphix._animationName);

			setFloor("lift_enabled", "False");
			button.SimulateClick();
			Assert.Equal(WorldScene.text("Talk: elevator_is_broken"), WorldScene.said(hero));
			Assert.True(lift.brokenImage.activeSelf);
		}

		[Fact]
		public void theLiftMenuOffersTheKnownWorkingFloorsAndARideMovesTheHeroForOneHungerStep()
		{
			TestSetup.firstStart();
			// The save helper takes a row and then field and value pairs.
			LevelBuildTests.save(DbManager.instance.fetch("settings")[0] as DbObject, "tutorial", "False");
			LevelBuildTests.save(DbManager.instance.fetch("character")[0] as DbObject, "floor_name", "floor_60", "room_name", "room_center");
			// Five floors are known; floor 40 then loses its lift and floor 20 its power, so
			// neither may be offered.
			foreach (int known in new[] { 70, 60, 50, 40, 20 })
				LevelBuildTests.save(LevelBuildTests.floorRow(known), "center_known", "True");
			LevelBuildTests.save(LevelBuildTests.floorRow(40), "lift_enabled", "False");
			LevelBuildTests.save(LevelBuildTests.floorRow(20), "shield_enabled", "False");
			Transform level = LevelScene.build();
			Character hero = Character.getInstance();
			Transform menu = GameObject.Find("UI").transform.Find("Modal/lift_menu");
			tk2dTextMesh floorText = menu.Find("floor_txt").GetComponent<tk2dTextMesh>();
			System.Func<string, tk2dUIItem> button = name => menu.Find(name).GetComponent<tk2dUIItem>();

			level.Find("floor_60/lift").GetComponent<tk2dUIItem>().SimulateClick();
			Engine.Run(0.6f);
			Assert.True(menu.gameObject.activeSelf);
			System.Collections.Generic.List<string> offered = new System.Collections.Generic.List<string> { floorText.text };
			for (int i = 0; i < 3; i++)
			{
				button("plus").SimulateClick();
				offered.Add(floorText.text);
			}
			// The menu opens on Home; plus steps down the offered floors, skipping the hero's own
			// floor 60, and stays on 50 as the last one left.
			Assert.Equal(new[] { WorldScene.text("Home"), "70", "50", "50" }, offered);

			// A ride to floor 70: the hero stands in its hall, the hall shows, the view follows.
			button("minus").SimulateClick();
			float food = hero.model.food;
			button("go").SimulateClick();
			Engine.Step(1 / 30f);
			Assert.Equal(food - hero.model.hungeFactor, hero.model.food);
			Assert.Equal("floor_70", hero.model.floor_name);
			Assert.Equal(level.Find("floor_70/room_center/waypoint").position, hero.transform.position);
			Assert.False(level.Find("floor_70/room_center/inactive").gameObject.activeSelf);
			// The level's height is checked to two decimal places against a fixed value less the
			// hero's local height.
			Assert.Equal(218 * (720f / 1280f / 0.5633803f) - hero.transform.localPosition.y, level.position.y, 2);
			Assert.False(menu.gameObject.activeSelf);
			Assert.False(GameObject.Find("UI").GetComponent<GameUI_PC>()._isModal);
			Assert.Equal("close", level.Find("floor_70/lift").GetComponent<SkeletonAnimation>().AnimationName);

			// And back Home, from where he walks on.
			level.Find("floor_70/lift").GetComponent<tk2dUIItem>().SimulateClick();
			Engine.Run(0.6f);
			button("go").SimulateClick();
			Engine.Step(1 / 30f);
			Assert.Equal(food - 2 * hero.model.hungeFactor, hero.model.food);
			Assert.Equal("Home", hero.model.floor_name);
			WalkingTests.click(level, "floor_99/room_right");
			Assert.Equal("room_right", hero.model.room_name);
		}
	}
}
