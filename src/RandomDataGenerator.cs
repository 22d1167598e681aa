using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Fills the save for a new run: the "floors" rows and the "room_objects" of each floor, one floor
/// per frame, reporting the percent done.
/// </summary>
public class RandomDataGenerator : MonoBehaviour {
	public event Action<int> onFloorGenerated_evnt;
	public event Action<RandomDataGenerator> onAllGenerated_evnt;

	private static RandomDataGenerator _instance;
	/// <summary>
	/// The scenes that start a generation hold no generator, so the first use makes one and keeps
	/// it across scene loads.
	/// </summary>
	public static RandomDataGenerator instance {
		get {
			if (_instance == null) {
				GameObject holder = new GameObject("RandomDataGenerator");
				DontDestroyOnLoad(holder);
				_instance = holder.AddComponent<RandomDataGenerator>();
			}
			return _instance;
		}
	}

	private System.Random rnd = new System.Random();
	private string[] roomTypesList = {"left", "right", "center"};

	/// <summary>
	/// Generates floors 99 downwards, numOfFloors of them. Callers subscribe right after this call,
	/// so nothing is raised before the next frame.
	/// </summary>
	public void generateData(int numOfFloors) {
		StopAllCoroutines();
		StartCoroutine(generation(numOfFloors));
	}

	private IEnumerator generation(int numOfFloors) {
		yield return null;

		// Deleted from the last row up, so the indices of the rows still to delete stay valid.
		ArrayList oldObjects = DbManager.instance.fetch("room_objects");
		for (int i = oldObjects.Count - 1; i >= 0; i--) {
			DbManager.instance.delete(oldObjects[i] as DbObject);
		}

		float noElectricityPercent = float.Parse(RandomGenerationAssistant.getI.getRandomGenerationVar("no_electricity_percent"));
		float brokenLiftPercent = float.Parse(RandomGenerationAssistant.getI.getRandomGenerationVar("broken_lift_percent"));
		int fillPercent = Convert.ToInt32(RandomGenerationAssistant.getI.getRandomGenerationVar("room_fill_percent"));
		ArrayList usedUniqueVars = new ArrayList();
		bool isBlockPowered = true;

		for (int generatedFloors = 0; generatedFloors < numOfFloors; generatedFloors++) {
			int floorIndex = 99 - generatedFloors;
			// A shield powers its floor and the four below it, so the floors go in blocks of five
			// from floor 99 down. A block without power gets its shield on its top floor.
			bool isBlockTop = generatedFloors % 5 == 0;
			if (isBlockTop) {
				isBlockPowered = rnd.Next(100) >= noElectricityPercent;
			}

			DbObject floorData = DbManager.instance.getDataFromTable("floors", "name", "floor_" + floorIndex);
			floorData.setDataValue("left_known", "False");
			floorData.setDataValue("right_known", "False");
			floorData.setDataValue("center_known", "False");
			floorData.setDataValue("shield_enabled", isBlockPowered);
			floorData.setDataValue("lift_enabled", rnd.Next(100) >= brokenLiftPercent);

			// Floor 1 is the scene's own first_floor: no backgrounds or objects are loaded for it.
			if (floorIndex != 1) {
				ArrayList excludedObjects = new ArrayList();
				if (isBlockPowered || !isBlockTop) {
					excludedObjects.Add("electricity_shield");
				}
				// An object is placed only on its floors, object_storage floor_from down to floor_to.
				foreach (DbObject storageData in DbManager.instance.fetch("object_storage")) {
					if (floorIndex > Convert.ToInt32(storageData.getDataValue("floor_from")) || floorIndex < Convert.ToInt32(storageData.getDataValue("floor_to"))) {
						excludedObjects.Add(storageData.getDataValue("name"));
					}
				}

				for (int type = 0; type < roomTypesList.Length; type++) {
					Hashtable roomData = RandomRoomGenerator.getI.generateRoom(type, usedUniqueVars, excludedObjects, fillPercent);
					// The center room (the hall) has no background of its own.
					if (type != 2) {
						floorData.setDataValue(roomTypesList[type] + "_background", roomData["bg"]);
					}
					foreach (RandomRoomGenerator_ObjectData objData in roomData["objects"] as ArrayList) {
						addRoomObject(floorIndex, roomTypesList[type], objData);
					}
				}
			}
			DbManager.instance.save(floorData);

			if (onFloorGenerated_evnt != null) {
				onFloorGenerated_evnt((generatedFloors + 1) * 100 / numOfFloors);
			}
			yield return null;
		}

		DbManager.instance.flush();

		if (onAllGenerated_evnt != null) {
			onAllGenerated_evnt(this);
		}
	}

	/// <summary>
	/// Objects known to object_storage start in its base_state and carry its build data, as the
	/// rows EnemySecond adds do; the rest are plain decor.
	/// </summary>
	private void addRoomObject(int floorIndex, string room, RandomRoomGenerator_ObjectData objData) {
		DbObject roomObject = new DbObject("room_objects");
		roomObject.setDataValue("floor_index", floorIndex);
		roomObject.setDataValue("room", room);
		roomObject.setDataValue("name", objData.name);
		roomObject.setDataValue("x", objData.x);
		roomObject.setDataValue("y", objData.y);

		DbObject storageData = ObjectStorageDataManager.getI.getDataForItemWithName(objData.name);
		if (storageData != null) {
			roomObject.setDataValue("type", storageData.getDataValue("type"));
			roomObject.setDataValue("prefab", storageData.getDataValue("prefab"));
			roomObject.setDataValue("interactive_component", storageData.getDataValue("interactive_component"));
			roomObject.setDataValue("state", storageData.getDataValue("base_state"));
		}
		DbManager.instance.insert(roomObject, true);
	}
}
