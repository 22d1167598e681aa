/*
 * Builds the tower from save data and checks the result. floorRow, save and addEnemy edit rows of
 * the floors, character and room_objects tables before LevelScene.build reads them, and other test
 * classes reuse them. One test checks the floor layout, room backgrounds, unknown markers, lift
 * and electricity state, enemies, the waypoint graph and the hero's start. The other adds hidden
 * floors through the build callback and checks the secret floors that open once end_3 is unlocked.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class LevelBuildTests
	{
		/// <summary>
		/// Rows are keyed by the name floor_ plus the index, so a negative index reads, for
		/// example, floor_-5.
		/// </summary>
		internal static DbObject floorRow(int index)
		{
			return DbManager.instance.getDataFromTable("floors", "name", "floor_" + index);
		}

		/// <summary>
		/// The pairs alternate column and value; an odd count makes pairs[i + 1] fall out of range
		/// on the last column. The row is saved once, after all values are set.
		/// </summary>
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
			// The row is inserted first, and its values are then written through save.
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
			// The callback records that the build posted gameDataReady.
			NotificationCenter.getI.addCallback("gameDataReady", sender => ready = true);

			Transform level = LevelScene.build();

			Transform floor = level.Find("floor_98");
			Assert.Equal(-199f, floor.localPosition.y);
			Assert.Equal("98", floor.Find("hall_floor_number").GetComponent<tk2dTextMesh>().text);
			Assert.Equal("bg7", floor.Find("room_left/room_background").GetComponent<tk2dSprite>().CurrentSprite.name);
			// The left room, saved as known, loses its unknown marker, while room_right of floor
			// 98 keeps its marker.
			Assert.Null(floor.Find("room_left/unknown"));
			Assert.NotNull(floor.Find("room_right/unknown"));
			// lift_enabled False shows the lift as broken.
			Assert.True(floor.Find("lift/broken").gameObject.activeSelf);
			// shield_enabled False on floor 97 gives it a no_electricity marker numbered 97; floor
			// 96 keeps its saved value and has none.
			Assert.Equal("97", level.Find("floor_97/no_electricity/floor_num").GetComponent<tk2dTextMesh>().text);
			Assert.Null(level.Find("floor_96/no_electricity"));
			Assert.NotNull(floor.Find("room_center/enemies/enemy_1").GetComponent<EnemyFirst>());

			// One graph from Home down to the first floor.
			GameObject bottom = level.Find("floor_1/waypoint").gameObject;
			Assert.NotNull(level.Find("Home/waypoint").GetComponent<WayPoint>().findWay(bottom, 100, 1));

			Character hero = Character.getInstance();
			// The hero is placed at the waypoint of the saved room.
			Assert.Equal(floor.Find("room_left/waypoint").position, hero.transform.position);
			Assert.True(ready);
		}

		/// <summary>
		/// A hidden floor of the House scene: its points (name:slots) linked in a row through slot 0.
		/// </summary>
		static void secretFloor(Transform level, string name, params string[] points)
		{
			// The floor starts inactive, under level, and flagged isSuperSecretFloor. Each point's
			// connectedPoints array has as many entries as its slot count, and the other entries
			// stay null. A later point overwrites slot 0 of the point before it, so with three
			// points the middle one would keep only its link to the third.
			GameObject floor = new GameObject(name);
			floor.SetActive(false);
			floor.transform.parent = level;
			floor.AddComponent<Floor>().isSuperSecretFloor = true;
			GameObject previous = null;
			foreach (string point in points)
			{
				GameObject go = new GameObject(point.Split(':')[0]);
				go.transform.parent = floor.transform;
				// The part after the colon must parse as an int, and the part before it names the
				// GameObject.
				go.AddComponent<WayPoint>().connectedPoints = new GameObject[int.Parse(point.Split(':')[1])];
				if (previous != null)
				{
					go.GetComponent<WayPoint>().connectedPoints[0] = previous;
					previous.GetComponent<WayPoint>().connectedPoints[0] = go;
				}
				previous = go;
			}
		}

		[Fact]
		public void afterTheLastEndingTheSecretFloorsOpenBelowTheFirstAndTheHeroWakesThere()
		{
			TestSetup.firstStart();
			// With end_3 unlocked, the build opens the secret door and the floors below the first.
			save(DbManager.instance.getDataFromTable("cutscenes", "name", "end_3"), "is_unlocked", "True");
			save(DbManager.instance.fetch("character")[0] as DbObject, "floor_name", "floor_-5", "room_name", "room_center");

			// The callback gets the level and adds the first floor's secret door, a down waypoint
			// linked both ways to the first floor's waypoint, and the hidden floors.
			Transform level = LevelScene.build(l =>
			{
				Transform first = l.Find("first_floor");
				GameObject door = new GameObject("secret_door");
				door.SetActive(false);
				door.transform.parent = first;
				GameObject down = new GameObject("waypoint_to_minus_one");
				down.transform.parent = first;
				// The down waypoint's second slot stays null, and the first floor's waypoint now
				// links to waypoint_out and down.
				down.AddComponent<WayPoint>().connectedPoints = new[] { first.Find("waypoint").gameObject, null };
				first.Find("waypoint").GetComponent<WayPoint>().connectedPoints = new[] { first.Find("waypoint_out").gameObject, down };
				secretFloor(l, "zero_floor", "waypoint_out:2", "waypoint_reverse:3");
				secretFloor(l, "minus_one_floor", "waypoint_out:2", "waypoint:2");
				secretFloor(l, "boss_floor", "left_waypoint:2", "right_waypoint:2");
				secretFloor(l, "floor_after_boss", "waypoint:2", "waypoint_out:2");
				secretFloor(l, "floor_-6", "waypoint_reverse:3", "waypoint_out:2");
				secretFloor(l, "floor_-7", "waypoint:1");
			});

			Assert.True(level.Find("floor_1/secret_door").gameObject.activeSelf);
			// floor_-2 and floor_-4 are not among the names created in the callback, yet the built
			// level has them.
			Assert.True(level.Find("floor_-2").gameObject.activeSelf);
			Assert.Equal(new Vector3(1136, -21682, -20), level.Find("floor_-4").localPosition);
			Assert.Equal(new Vector3(2272, -21248, -20), level.Find("floor_-7").localPosition);
			// One way leads from the first floor down past the boss to the lowest floor.
			GameObject bottom = level.Find("floor_-7/waypoint").gameObject;
			Assert.NotNull(level.Find("floor_1/waypoint").GetComponent<WayPoint>().findWay(bottom, 1, -7));

			Assert.Equal(level.Find("floor_-5/waypoint").position, Character.getInstance().transform.position);
			Assert.Equal(-2225f, GameObject.Find("LevelViewer").GetComponent<LevelViewer>().levelX);
		}
	}
}
