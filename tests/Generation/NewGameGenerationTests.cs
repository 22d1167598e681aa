/*
 * Runs the random world generator on a wiped save and checks what it writes to the database:
 * progress reports, the floors table, the placed room objects and their rules, and that a second
 * run lays things out differently. It also checks that LevelScene can build the tower from the
 * result. Generation spans frames, so generate steps the engine until the all-generated event
 * fires, and layout turns the placement into a string that can be compared.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class NewGameGenerationTests
	{
		/// <summary>
		/// The handlers are added after generateData is called, so progress is expected to arrive
		/// during later steps. Each call adds a new pair of handlers to the shared generator. The
		/// wait is capped at 300 frames of 1/30 s, which is ten seconds of game time.
		/// </summary>
		static List<int> generate()
		{
			var percents = new List<int>();
			bool done = false;
			RandomDataGenerator.instance.generateData(99);
			RandomDataGenerator.instance.onFloorGenerated_evnt += p => percents.Add(p);
			RandomDataGenerator.instance.onAllGenerated_evnt += g => done = true;
			for (int frame = 0; frame < 300 && !done; frame++)
				Engine.Step(1f / 30);
			Assert.True(done);
			return percents;
		}

		/// <summary>
		/// Joins the floor, room, name and position of every placed object, in fetch order, into
		/// one string so that two runs can be compared.
		/// </summary>
		static string layout()
		{
			return string.Join(";", DbManager.instance.fetch("room_objects").Cast<DbObject>().Select(o =>
				o.getDataValue("floor_index") + o.getDataValue("room") + o.getDataValue("name") + o.getDataValue("x") + "," + o.getDataValue("y")));
		}

		[Fact]
		public void generateDataFillsFloorsAndRoomsOverFramesAndTwoRunsDiffer()
		{
			Engine.Reset();
			DbManager.instance.deleteAllUserData();

			List<int> percents = generate();
			// There are 99 progress reports, never falling, and the last one is 100.
			Assert.Equal(99, percents.Count);
			Assert.Equal(percents.OrderBy(p => p), percents);
			Assert.Equal(100, percents.Last());

			ArrayList floors = DbManager.instance.fetch("floors");
			// There are 100 floor rows: Home at index 0, then names running downward, so i = 1
			// gives floor_99 and i = 99 gives floor_1.
			Assert.Equal(100, floors.Count);
			Assert.Equal("Home", ((DbObject)floors[0]).getDataValue("name"));
			for (int i = 1; i < 100; i++)
			{
				DbObject floor = (DbObject)floors[i];
				Assert.Equal("floor_" + (100 - i), floor.getDataValue("name"));
				Assert.Equal("False", floor.getDataValue("left_known"));
				Assert.Contains(floor.getDataValue("lift_enabled"), new[] { "True", "False" });
				// floor_1 (i = 99) is left out of the background check.
				if (i < 99)
					Assert.StartsWith("bg", floor.getDataValue("left_background"));
			}

			ArrayList objects = DbManager.instance.fetch("room_objects");
			// The save on disk holds what was generated.
			Assert.Equal(objects.Count, DbManager.instance.storage.SelectNodes("//room_objects/*").Count);
			var shieldFloors = new HashSet<int>();
			foreach (DbObject obj in objects)
			{
				int floorIndex = Convert.ToInt32(obj.getDataValue("floor_index"));
				// Objects sit only on floors 2 to 99. The count of 98 distinct indexes further
				// down (99 − 2 + 1) means every one of those floors gets at least one object.
				Assert.InRange(floorIndex, 2, 99);
				Assert.Contains(obj.getDataValue("room"), new[] { "left", "right", "center" });
				float.Parse(obj.getDataValue("x"));
				float.Parse(obj.getDataValue("y"));
				DbObject storage = ObjectStorageDataManager.getI.getDataForItemWithName(obj.getDataValue("name"));
				if (storage != null)
				{
					Assert.NotEqual("", storage.getDataValue("prefab"));
					Assert.Equal(storage.getDataValue("base_state"), obj.getDataValue("state"));
				}
				if (obj.getDataValue("name") == "electricity_shield")
					shieldFloors.Add(floorIndex);
			}
			Assert.Equal(98, objects.Cast<DbObject>().Select(o => o.getDataValue("floor_index")).Distinct().Count());

			// Floors go in blocks of five from 99 down; an unpowered block has one shield, on its top floor.
			for (int top = 99; top >= 2; top -= 5)
			{
				string power = DbManager.instance.getDataFromTable("floors", "name", "floor_" + top).getDataValue("shield_enabled");
				// The inner loop runs from top down to top − 4, but never below floor 2. For
				// example, top 4 checks floors 4, 3 and 2, because Math.Max(−1, 1) is 1.
				for (int below = top; below > Math.Max(top - 5, 1); below--)
					Assert.Equal(power, DbManager.instance.getDataFromTable("floors", "name", "floor_" + below).getDataValue("shield_enabled"));
				Assert.Equal(power == "False", shieldFloors.Contains(top));
			}
			// No shield stands anywhere but on a block top: (99 − f) is a multiple of 5.
			Assert.All(shieldFloors, f => Assert.Equal(0, (99 - f) % 5));

			// Every object of object_storage is placed but enemy_3, which only rises from a dead
			// enemy_2 (EnemySecond); the story objects once each, the dead man on his quest's floors.
			var placed = objects.Cast<DbObject>().ToLookup(o => o.getDataValue("name"));
			foreach (DbObject storage in DbManager.instance.fetch("object_storage"))
				Assert.True(placed.Contains(storage.getDataValue("name")) != (storage.getDataValue("name") == "enemy_3"), storage.getDataValue("name"));
			foreach (string story in new[] { "dead_man", "change_man", "pc_dialog", "last_pc", "guard_room", "storage_locker" })
				Assert.Single(placed[story]);
			Assert.InRange(Convert.ToInt32(placed["dead_man"].Single().getDataValue("floor_index")), 10, 49);
			// Papers hold the storyline notes: enough of them for a whole journal.
			Assert.True(placed["paper"].Count() >= 52);

			string firstRun = layout();
			generate();
			// A second run over the first run's data must give a different placement.
			Assert.NotEqual(firstRun, layout());

			// The tower builds from it: one of each kind stands in its room's group with its component.
			TestSetup.newScene();
			Transform level = LevelScene.build();
			foreach (DbObject storage in DbManager.instance.fetch("object_storage"))
			{
				// The first room_objects row with that name is used; objects that were never
				// placed are skipped.
				DbObject row = DbManager.instance.getDataFromTable("room_objects", "name", storage.getDataValue("name"));
				if (row == null)
					continue;
				// The built object is looked up by the path floor_N/room_X/type/name taken from
				// the row and from object_storage.
				Transform built = level.Find("floor_" + row.getDataValue("floor_index") + "/room_" + row.getDataValue("room") + "/" + storage.getDataValue("type") + "/" + row.getDataValue("name"));
				Assert.Equal(storage.getDataValue("interactive_component"), built.GetComponent<BaseInteractiveComponent>().GetType().Name);
			}
		}
	}
}
