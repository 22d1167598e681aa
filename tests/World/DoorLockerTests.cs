/*
 * Tests door lockers placed in a floor's center room. A locked left room asks for its key and
 * opens when the key is carried; the key then leaves the inventory and the door sprite switches to
 * its used name. The room stays open when the level is built again from the save. A card door
 * opens with a prepared active perk instead of the card.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class DoorLockerTests
	{
		/// <summary>
		/// Sends OnMouseUp to the room found under Level by its path, as a click on it would.
		/// </summary>
		static void clickRoom(string path)
		{
			GameObject.Find("Level").transform.Find(path).gameObject.SendMessage("OnMouseUp");
		}

		[Fact]
		public void aLockedDoorAsksForItsKeyOpensWithItAndStaysOpenInTheSave()
		{
			Character hero = WorldScene.hero("floor_5");
			GameObject floor = WorldScene.floor(5);
			hero.pathfinder.currentWayPoint = floor.transform.Find("room_center/waypoint").gameObject;
			GameObject door = WorldScene.place(5, "center", "door_locker_2_left");
			AreaClick room = floor.transform.Find("room_left").GetComponent<AreaClick>();
			Assert.True(room.isLocked);

			clickRoom("floor_5/room_left");
			Assert.Equal(WorldScene.text("Talk: KEY_PHRASE"), WorldScene.said(hero));
			Assert.True(room.isLocked);

			hero.model.addInventoryItem("door_locker_2_item", 1);
			clickRoom("floor_5/room_left");
			Assert.False(room.isLocked);
			Assert.Equal(-1, hero.model.checkInventoryContainsItem("door_locker_2_item"));
			Assert.Equal("door_locker_2_left_used", door.GetComponent<tk2dSprite>().CurrentSprite.name);

			// Scene and floor are built anew and the door only from its row in the save, so the
			// room stays open only if the saved state does.
			WorldScene.hero("floor_5", false);
			floor = WorldScene.floor(5);
			WorldScene.rebuild(5, "door_locker_2_left");
			Assert.False(floor.transform.Find("room_left").GetComponent<AreaClick>().isLocked);
		}

		[Fact]
		public void thePreparedOpenPerkOpensACardDoorWithoutTheCard()
		{
			Character hero = WorldScene.hero("floor_5");
			GameObject floor = WorldScene.floor(5);
			hero.pathfinder.currentWayPoint = floor.transform.Find("room_center/waypoint").gameObject;
			WorldScene.place(5, "center", "door_locker_1_right");
			clickRoom("floor_5/room_right");
			Assert.Equal(WorldScene.text("Talk: CARDKEY_PHRASE"), WorldScene.said(hero));

			SettingsManager.getI.activePerk = "ACTIVE_PERK_5";
			// The perk alone opens the door; no card is ever added to the inventory.
			PerksManager.getI.setStateForCurrentActivePerk("prepared");
			clickRoom("floor_5/room_right");
			Assert.False(floor.transform.Find("room_right").GetComponent<AreaClick>().isLocked);
			Assert.Equal("100", PerksManager.getI.getStateOfCurrentActivePerk());
			Assert.Equal("used", DbManager.instance.getDataFromTable("room_objects", "name", "door_locker_1_right").getDataValue("state"));
		}
	}
}
