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
			Assert.Null(lift.graphix.AnimationName);

			button.SimulateClick();
			Assert.Equal("open", lift.graphix.AnimationName);
			Assert.Contains("lift_open", lift.GetComponent<EventSounds>().receivedEvents);
			Assert.True(hero.isLockedForMoving);
			Assert.Null(menuAsked);
			Engine.Run(0.6f);
			Assert.Same(lift, menuAsked);

			NotificationCenter.getI.postNotification("closeLiftMenu", null);
			Assert.Equal("close", lift.graphix._animationName);
			Assert.Contains("lift_close", lift.GetComponent<EventSounds>().receivedEvents);
			Assert.Null(other.graphix._animationName);

			setFloor("lift_enabled", "False");
			button.SimulateClick();
			Assert.Equal(WorldScene.text("Talk: elevator_is_broken"), WorldScene.said(hero));
			Assert.True(lift.brokenImage.activeSelf);
		}
	}
}
