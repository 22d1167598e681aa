using UnityEngine;

namespace Game.Tests
{
	/// <summary>
	/// The objects the House scene holds, named as the code finds them: the UI root, the navigation
	/// root with Level (Home, the hero's container, first_floor), the floor template, the viewer and
	/// GameData; a test may add more before the first frame builds the level from the save.
	/// </summary>
	static class LevelScene
	{
		internal static Transform build(System.Action<Transform> more = null)
		{
			new GameObject("THE_GAME").AddComponent<GameplayUI>();
			GameObject house = new GameObject("House");
			Transform level = new GameObject("Level").transform;
			level.parent = house.transform;
			house.AddComponent<NavigationManager>();
			area(level, "Home", 235, -80);
			new GameObject("Character_container").transform.parent = level;
			area(level, "first_floor", -21248, 80).AddComponent<Floor>().isFirstFloor = true;

			GameObject template = Object.Instantiate(Resources.Load("Floor/Floor"), new Vector3(5000, 5000, 0), Quaternion.identity) as GameObject;
			template.name = "Floor";
			new GameObject("LevelViewer").AddComponent<LevelViewer>();
			new GameObject("GameData").AddComponent<GameData>();
			if (more != null)
				more(level);
			Engine.Step(0.1f);
			return level;
		}

		/// <summary>
		/// Home or the first floor: a clickable area with its room point and the point that leads
		/// to the next floor (its last slot is linked by GameData).
		/// </summary>
		static GameObject area(Transform level, string name, float y, float exitY)
		{
			GameObject go = new GameObject(name);
			go.SetActive(false);
			go.transform.parent = level;
			go.transform.position = new Vector3(45, y, -20);
			AreaClick click = go.AddComponent<AreaClick>();
			click.hoverDetector = go.AddComponent<tk2dUIItem>();
			click.inactiveLayer = go.AddComponent<tk2dSprite>();
			go.AddComponent<AreaObjects>();
			GameObject waypoint = child(go, "waypoint");
			GameObject exit = child(go, "waypoint_out");
			exit.transform.localPosition = new Vector3(100, exitY, 0);
			waypoint.AddComponent<WayPoint>().connectedPoints = new[] { exit };
			exit.AddComponent<WayPoint>().connectedPoints = new[] { waypoint, waypoint };
			child(go, "enemies");
			child(go, "items");
			go.SetActive(true);
			return go;
		}

		static GameObject child(GameObject parent, string name)
		{
			GameObject go = new GameObject(name);
			go.transform.parent = parent.transform;
			go.transform.localPosition = Vector3.zero;
			return go;
		}
	}
}
