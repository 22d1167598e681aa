/*
 * Checks entering rooms, both through the built level and through a bare RoomTrigger. The first
 * test saves a dead enemy in floor 99's left room, an active quest_3 and a perk that needs one
 * room. It then walks in and out with WalkingTests.click and checks the unknown marker, the known
 * flag, the corpse's click zone, quest progress, new perks and the closed door. The second builds
 * floor_-6 from WorldScene helpers and calls charHere directly.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class RoomTests
	{
		[Fact]
		public void enteringARoomRevealsItShowsItsObjectsAndTellsQuestsAndPerksLeavingHidesIt()
		{
			TestSetup.firstStart();
			// The dead_not_used state gives a corpse whose click zone starts inactive and whose
			// icon name is _dead.
			LevelBuildTests.addEnemy(99, "left", "dead_not_used");
			LevelBuildTests.save(DbManager.instance.fetch("settings")[0] as DbObject, "tutorial", "False");
			LevelBuildTests.save(DbManager.instance.getDataFromTable("quests", "name", "quest_3"), "state", "active");
			// need_rooms 1 lets a single entered room add this perk to new_perks.
			LevelBuildTests.save(DbManager.instance.getDataFromTable("perks", "name", "PASSIVE_PERK_2"), "need_rooms", "1");
			Transform level = LevelScene.build();
			Transform room = level.Find("floor_99/room_left");
			UI_PC_ClickZone corpse = room.Find("enemies/enemy_1").GetComponent<UI_PC_ClickZone>();
			Assert.False(corpse.isActive);
			Assert.Equal("_dead", corpse.GetComponent<RoomObject>().iconName);

			WalkingTests.click(level, "floor_99/room_left");
			Assert.Null(room.Find("unknown"));
			Assert.Equal("True", LevelBuildTests.floorRow(99).getDataValue("left_known"));
			Assert.False(room.Find("inactive").gameObject.activeSelf);
			Assert.True(corpse.isActive);
			Assert.Equal("1", DbManager.instance.getDataFromTable("quests", "name", "quest_3").getDataValue("done"));
			Assert.Contains("PASSIVE_PERK_2", (DbManager.instance.fetch("settings")[0] as DbObject).getDataValue("new_perks"));

			WalkingTests.click(level, "floor_99/room_right");
			Assert.True(room.Find("inactive").gameObject.activeSelf);
			Assert.False(corpse.isActive);
			Assert.Equal("door_close", room.Find("door").GetComponent<tk2dSprite>().CurrentSprite.name);
		}

		[Fact]
		public void onFloorMinus6WithoutTheDoctorsClothesTheHeroSaysWhy()
		{
			Character hero = WorldScene.hero();
			GameObject floor = WorldScene.child(GameObject.Find("Level"), "floor_-6");
			floor.AddComponent<AreaObjects>();
			WorldScene.child(floor, "enemies");
			WorldScene.child(floor, "items");
			RoomTrigger trigger = WorldScene.child(floor, "trigger").AddComponent<RoomTrigger>();
			trigger.linkedRoom = floor;
			// linkedRoom points back at the floor itself, and charHere is called without any
			// walking.
			trigger.charHere(false);
			Assert.Equal("Only doctors go further down. I need a doctor's clothes.", WorldScene.said(hero));
		}
	}
}
