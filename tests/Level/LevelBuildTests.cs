using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class LevelBuildTests
	{
		internal static DbObject floorRow(int index)
		{
			return DbManager.instance.getDataFromTable("floors", "name", "floor_" + index);
		}

		internal static void save(DbObject row, params string[] pairs)
		{
			for (int i = 0; i < pairs.Length; i += 2)
				row.setDataValue(pairs[i], pairs[i + 1]);
			DbManager.instance.save(row);
		}

		/// <summary>
		/// An enemy in a room of a floor, as the world generation writes it.
		/// </summary>
		internal static void addEnemy(int floor, string room = "center", string state = "live")
		{
			DbObject enemy = new DbObject("room_objects");
			DbManager.instance.insert(enemy, true);
			save(enemy, "floor_index", floor.ToString(), "room", room, "name", "enemy_1", "x", "0", "y", "0", "state", state, "type", "enemies");
		}

		[Fact]
		public void theTowerIsBuiltFromTheSaveAndTheHeroStandsWhereItSays()
		{
			TestSetup.firstStart();
			save(floorRow(98), "left_background", "bg7", "left_known", "True", "lift_enabled", "False");
			save(floorRow(97), "shield_enabled", "False");
			addEnemy(98);
			save(DbManager.instance.fetch("character")[0] as DbObject, "floor_name", "floor_98", "room_name", "room_left");
			bool ready = false;
			NotificationCenter.getI.addCallback("gameDataReady", sender => ready = true);

			Transform level = LevelScene.build();

			Transform floor = level.Find("floor_98");
			Assert.Equal(-199f, floor.localPosition.y);
			Assert.Equal("98", floor.Find("hall_floor_number").GetComponent<tk2dTextMesh>().text);
			Assert.Equal("bg7", floor.Find("room_left/room_background").GetComponent<tk2dSprite>().CurrentSprite.name);
			Assert.Null(floor.Find("room_left/unknown"));
			Assert.NotNull(floor.Find("room_right/unknown"));
			Assert.True(floor.Find("lift/broken").gameObject.activeSelf);
			Assert.Equal("97", level.Find("floor_97/no_electricity/floor_num").GetComponent<tk2dTextMesh>().text);
			Assert.Null(level.Find("floor_96/no_electricity"));
			Assert.NotNull(floor.Find("room_center/enemies/enemy_1").GetComponent<EnemyFirst>());

			// One graph from Home down to the first floor.
			GameObject bottom = level.Find("floor_1/waypoint").gameObject;
			Assert.NotNull(level.Find("Home/waypoint").GetComponent<WayPoint>().findWay(bottom, 100, 1));

			Character hero = Character.getInstance();
			Assert.Equal(floor.Find("room_left/waypoint").position, hero.transform.position);
			Assert.True(ready);
		}
	}
}
