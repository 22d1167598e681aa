using UnityEngine;

namespace Game.Tests
{
	/// <summary>
	/// The level as the game scene holds it, cut down to what the world objects find: the hero with
	/// the PC UI, and floors ("floor_N" under "Level") with their three rooms (items, enemies, decor,
	/// a waypoint), the room triggers and the lift. Room objects are built from their saved rows by
	/// the game's own GameData.addRoomObject.
	/// </summary>
	static class WorldScene
	{
		/// <summary>
		/// A fresh scene with the hero on a floor's hall, on the game's first start; freshSave false
		/// keeps the save and the PlayerPrefs, as when the level is built again.
		/// </summary>
		internal static Character hero(string floorName = "Home", bool freshSave = true)
		{
			if (freshSave)
				TestSetup.firstStart();
			else
				TestSetup.newScene();
			new GameObject("THE_GAME").AddComponent<GameplayUI>();
			GameObject level = new GameObject("Level");
			child(child(level, "Home"), "waypoint");
			GameObject container = child(level, "Character_container");

			GameObject go = Object.Instantiate(Resources.Load("Character")) as GameObject;
			go.name = "Character";
			go.transform.parent = container.transform;
			Character character = go.GetComponent<Character>();
			character.model.floor_name = floorName;
			character.model.room_name = floorName == "Home" ? "" : "room_center";
			character.setCurrentWayPoint(GameObject.Find("waypoint"));
			Engine.Step(0.1f);
			return character;
		}

		internal static GameObject child(GameObject parent, string name)
		{
			GameObject go = new GameObject(name);
			go.transform.parent = parent.transform;
			return go;
		}

		internal static GameObject floor(int n)
		{
			GameObject floor = child(GameObject.Find("Level"), "floor_" + n);
			floor.AddComponent<Floor>().index = n;
			foreach (string side in new[] { "left", "right", "center" })
			{
				GameObject room = child(floor, "room_" + side);
				room.SetActive(false);
				room.AddComponent<BoxCollider>();
				room.AddComponent<EventSounds>();
				room.AddComponent<AreaObjects>();
				room.AddComponent<AreaClick>().hoverDetector = room.AddComponent<tk2dUIItem>();
				foreach (string group in new[] { "items", "enemies", "decor", "waypoint" })
					child(room, group);
				room.SetActive(true);
				child(floor, side == "center" ? "hall_trigger" : side + "_trigger").AddComponent<RoomTrigger>().linkedRoom = room;
			}

			GameObject lift = child(floor, "lift");
			lift.AddComponent<BoxCollider>();
			lift.AddComponent<tk2dUIItem>();
			lift.AddComponent<EventSounds>();
			Lift script = lift.AddComponent<Lift>();
			script.clickZone = lift.AddComponent<UI_PC_ClickZone>();
			script.hoverImage = child(lift, "hover");
			script.brokenImage = child(lift, "broken");
			script.brokenImage.SetActive(false);
			script.graphix = child(lift, "graphix").AddComponent<SkeletonAnimation>();
			script.floorNum = n;
			return floor;
		}

		/// <summary>
		/// Saves a room_objects row as the generator writes it (state from object_storage) and
		/// builds its object.
		/// </summary>
		internal static GameObject place(int floorIndex, string room, string name)
		{
			DbObject row = new DbObject("room_objects");
			row.setDataValue("floor_index", floorIndex);
			row.setDataValue("room", room);
			row.setDataValue("name", name);
			row.setDataValue("x", "10");
			row.setDataValue("y", "0");
			row.setDataValue("state", DbManager.instance.getDataFromTable("object_storage", "name", name).getDataValue("base_state"));
			DbManager.instance.insert(row, true);
			return build(floorIndex, row);
		}

		/// <summary>
		/// Builds the saved objects of a floor again (its rows as they are now in the save).
		/// </summary>
		internal static GameObject rebuild(int floorIndex, string name)
		{
			DbManager.instance.addEqualCriteria("floor_index", floorIndex.ToString());
			foreach (DbObject row in DbManager.instance.fetch("room_objects"))
				if (row.getDataValue("name") == name)
					return build(floorIndex, row);
			return null;
		}

		static GameObject build(int floorIndex, DbObject row)
		{
			GameObject loader = new GameObject("loader");
			loader.SetActive(false);
			GameObject floor = GameObject.Find("Level").transform.Find("floor_" + floorIndex).gameObject;
			loader.AddComponent<GameData>().addRoomObject(floor, row, floorIndex, DbManager.instance.getDataFromTable("floors", "name", "floor_" + floorIndex));
			return floor.transform.Find("room_" + row.getDataValue("room") + "/items/" + row.getDataValue("name")).gameObject;
		}

		/// <summary>
		/// The hero comes into a room: its trigger reveals it and its objects become usable.
		/// </summary>
		internal static void enter(int floorIndex, string side)
		{
			string trigger = side == "center" ? "hall_trigger" : side + "_trigger";
			GameObject.Find("Level").transform.Find("floor_" + floorIndex + "/" + trigger).GetComponent<RoomTrigger>().charHere(false);
		}

		internal static string said(Character hero)
		{
			return hero.talker.currentText;
		}

		internal static string text(string key)
		{
			return LanguageManager.Instance.GetTextValue(key);
		}
	}
}
