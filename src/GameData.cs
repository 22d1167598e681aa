/*
 * Builds the level at scene start. It spawns the character, makes one floor per database row,
 * stacks the floors downward, links their waypoints into one navigation graph and fills the rooms
 * with objects. Once end_3 is unlocked it also activates and wires the hidden floors below floor
 * 1. Floors are named floor_N because WayPoint.findWay parses the number after that prefix, and
 * the start floor is looked up by that name. gameDataReady is posted only after the character is
 * placed, and perks and craft data start after that.
 */
using System;
using System.Xml.Serialization;
using System.Collections;
using UnityEngine;
using Object = UnityEngine.Object;

public class GameData : MonoBehaviour {
	/// <summary>
	/// Prefabs loaded through Resources, keyed by prefab name so each one is loaded once for the
	/// scene.
	/// </summary>
	private Hashtable objectsPrefabsLibrary = new Hashtable();
	private Object noElectricityPrefab;
	// Use this for initialization
	void Start () {
		Object characterPrefab = Resources.Load("Character");
		GameObject character = Instantiate(characterPrefab, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
		character.name = "Character";
		character.transform.parent = GameObject.Find("Character_container").transform;
		
		ArrayList floors = DbManager.instance.fetch ("floors");
		
		int floorNum = floors.Count;
		
		// Row 0 is skipped and row i becomes floor 100 - i, so the floors are built from the top
		// down. Because of this order, the floor above, already renamed floor_(n+1), exists when
		// the current floor looks it up.
		for (int i = 1; i < floorNum; ++i){
			DbObject needleFloorData = (DbObject) floors[i];
			int needleIndex = 100 - i;
			// Every floor except 1 is cloned from the Floor template, and floor 1 reuses
			// first_floor. Each clone is renamed in the same pass, so Find keeps returning the
			// template.
			GameObject floorObj = GameObject.Find("Floor");
			
			GameObject levelFloorObj;
			
			if (needleIndex == 1) {
				levelFloorObj = GameObject.Find("first_floor");
			}else{
				levelFloorObj = Instantiate(floorObj, new Vector3 (0, 0, 0), Quaternion.identity) as GameObject;
			}
			
			if (noElectricityPrefab == null) {
				noElectricityPrefab = Resources.Load("Floor/no_electricity");
			}
			
			// Each floor sits 217 units below the previous one: i = 1 gives y 18, i = 2 gives y
			// -199, and floor 1 (i = 99) lands at y -21248.
			levelFloorObj.transform.position = new Vector3 (45
			                                               , (235 - 217 * i)
			                                               , 0);
			
			levelFloorObj.transform.parent = GameObject.Find ("Level").transform;
			levelFloorObj.name = "floor_" + needleIndex;
			levelFloorObj.GetComponent<Floor>().index = needleIndex;
			levelFloorObj.GetComponent<Floor>().checkElectrecity(noElectricityPrefab);
			
			//Connect waypoints
			GameObject connectToWaypoint;
			
			if (needleIndex == 99) {
				
				connectToWaypoint = GameObject.Find("Home").transform.FindChild("waypoint_out").gameObject;
				
			}else{
				int upFloorIndex = needleIndex + 1;
				connectToWaypoint = GameObject.Find("floor_" + upFloorIndex).transform.FindChild("other_waypoints").FindChild("point_hall_out_down").gameObject;
			}
			
			// Each link uses the last slot of a connectedPoints array. It must be made before any
			// findWay call, because a waypoint copies connectedPoints only on its first search.
			if (needleIndex == 1) {
				WayPoint waypoint_down1 = levelFloorObj.transform.FindChild("waypoint_out").gameObject.GetComponent<WayPoint>();
				waypoint_down1.connectedPoints.SetValue(connectToWaypoint, waypoint_down1.connectedPoints.Length-1);
				
				WayPoint waypoint_up1 = connectToWaypoint.GetComponent<WayPoint>();
				waypoint_up1.connectedPoints.SetValue(levelFloorObj.transform.FindChild("waypoint_out").gameObject, waypoint_up1.connectedPoints.Length-1);
				
			}else{
				WayPoint waypoint_down = levelFloorObj.transform.FindChild("other_waypoints").FindChild("point_hall_top").GetComponent<WayPoint>();
				waypoint_down.connectedPoints.SetValue(connectToWaypoint, waypoint_down.connectedPoints.Length-1);
				
				WayPoint waypoint_up = connectToWaypoint.GetComponent<WayPoint>();
				waypoint_up.connectedPoints.SetValue(waypoint_down.gameObject, waypoint_down.connectedPoints.Length-1);
			}
			
			levelFloorObj.transform.position += new Vector3 (0, 0, -20);
			
			//set floor backgrounds
			if (needleIndex != 1) {
				// Only cloned floors get backgrounds, a lift, a number label, unknown-room covers
				// and room objects. Floor 1 gets the hidden-ending check instead.
				Transform roomLeftTransform = levelFloorObj.transform.FindChild("room_left");
				roomLeftTransform.FindChild("room_background").gameObject.GetComponent<tk2dSprite>().SetSprite(needleFloorData.getDataValue ("left_background"));
				
				roomLeftTransform = levelFloorObj.transform.FindChild("room_right");
				roomLeftTransform.FindChild("room_background").gameObject.GetComponent<tk2dSprite>().SetSprite(needleFloorData.getDataValue ("right_background"));
				
				checkLift(needleIndex, levelFloorObj.transform);
				setFloorNumber(levelFloorObj.transform, needleIndex);
				
				// A cover is removed only when the side's value is exactly the string True.
				if (needleFloorData.getDataValue ("left_known") == "True") {
					Destroy (levelFloorObj.transform.FindChild("room_left").FindChild("unknown").gameObject);
				}
				
				if (needleFloorData.getDataValue ("right_known") == "True") {
					Destroy (levelFloorObj.transform.FindChild("room_right").FindChild("unknown").gameObject);
				}
				
				if (needleFloorData.getDataValue ("center_known") == "True") {
					Destroy (levelFloorObj.transform.FindChild("room_center").FindChild("unknown").gameObject);
				}
				
				// The floor_index criterion is added right before the room_objects fetch, so
				// addRoomObject receives the rows that the criterion selects for this floor.
				DbManager.instance.addEqualCriteria("floor_index", needleIndex.ToString());

				ArrayList roomIcons = DbManager.instance.fetch("room_objects");
				foreach(DbObject row in roomIcons) {
					addRoomObject(levelFloorObj, row, needleIndex, needleFloorData);
				}
			} else {
				checkForSuperSecretEnding (levelFloorObj);
			}
		}

		GameObject startWayPoint = null;

		// Except for Home, the start floor is found under Level by its floor_N name, so all the
		// renaming above has to finish first.
		if (Character.getInstance ().model.floor_name == "Home") {
			startWayPoint = GameObject.Find ("Home").transform.FindChild ("waypoint").gameObject;
		} else {
			startWayPoint = GameObject.Find ("Level").transform.FindChild(Character.getInstance ().model.floor_name).GetComponent<Floor> ().getWaypointByRoomName (Character.getInstance ().model.room_name);
		}

		Character.getInstance ().setCurrentWayPoint(startWayPoint);
		Character.getInstance ().transform.position = new Vector3 (startWayPoint.transform.position.x, startWayPoint.transform.position.y, startWayPoint.transform.position.z);

		// The hidden floors -5, -6 and -7 sit at x 2272 instead of 45. Starting on one of them
		// sets the viewer's levelX to -2225.
		if (Character.getInstance ().model.floor_name == "floor_-5" 
			|| Character.getInstance ().model.floor_name == "floor_-6" 
			|| Character.getInstance ().model.floor_name == "floor_-7") {

			GameObject.Find("LevelViewer").GetComponent<LevelViewer>().levelX = -2225f;
		}

		NotificationCenter.getI.postNotification ("gameDataReady", this);

		PerksManager.getI.startWithPerks ();
		VipUpgradesManager.getI.loadCraftData ();
	}

	/// <summary>
	/// Runs its body only when end_3's is_unlocked contains True, which both True and Truely do.
	/// Each hidden floor is activated, moved and renamed floor_-2 to floor_-4, and the three after
	/// it end at floor_-5, floor_-6 and floor_-7, so findWay can parse their numbers. Their
	/// waypoints are linked through fixed connectedPoints slots.
	/// </summary>
	private void checkForSuperSecretEnding (GameObject firstFloor) {
		DbObject superSecretEndCutscene = DbManager.instance.getDataFromTable ("cutscenes", "name", "end_3");
		if (superSecretEndCutscene.getDataValue ("is_unlocked").Contains("True")) {
			firstFloor.transform.FindChild ("secret_door").gameObject.SetActive (true);
			
			Transform zeroFloor = firstFloor.transform.parent.FindChild ("zero_floor");
			
			zeroFloor.gameObject.SetActive(true);
			zeroFloor.transform.FindChild ("waypoint_out").GetComponent<WayPoint> ().connectedPoints [1] = firstFloor.transform.FindChild ("waypoint_to_minus_one").gameObject;
			firstFloor.transform.FindChild ("waypoint_to_minus_one").GetComponent<WayPoint> ().connectedPoints [1] = zeroFloor.FindChild ("waypoint_out").gameObject;
			// Rows step down by 217 from floor 1 at -21248: -21465 and then -21682. The boss floor
			// shifts right to x 1136, and -5, -6 and -7 sit at x 2272, climbing back up.
			zeroFloor.position = new Vector3 (45f, -21465f, -20f);
			zeroFloor.name = "floor_-2";
			
			Transform minusOneFloor = firstFloor.transform.parent.FindChild ("minus_one_floor");
			minusOneFloor.gameObject.SetActive(true);
			minusOneFloor.transform.FindChild ("waypoint_out").GetComponent<WayPoint> ().connectedPoints [1] = zeroFloor.FindChild ("waypoint_reverse").gameObject;
			zeroFloor.FindChild ("waypoint_reverse").GetComponent<WayPoint> ().connectedPoints [2] = minusOneFloor.transform.FindChild ("waypoint_out").gameObject;
			minusOneFloor.position = new Vector3 (45f, -21682f, -20f);
			minusOneFloor.name = "floor_-3";
			
			Transform bossFloor = firstFloor.transform.parent.FindChild ("boss_floor");
			bossFloor.gameObject.SetActive(true);
			bossFloor.position  = new Vector3 (1136f, -21682f, -20f);
			minusOneFloor.transform.FindChild ("waypoint").GetComponent<WayPoint> ().connectedPoints [1] = bossFloor.FindChild ("left_waypoint").gameObject;
			bossFloor.name = "floor_-4";
			
			Transform floorAfterBossFloor = firstFloor.transform.parent.FindChild ("floor_after_boss");
			floorAfterBossFloor.gameObject.SetActive(true);
			floorAfterBossFloor.position  = new Vector3 (2272f, -21682f, -20f);
			floorAfterBossFloor.FindChild ("waypoint").GetComponent<WayPoint> ().connectedPoints [1] = bossFloor.FindChild ("right_waypoint").gameObject;
			bossFloor.FindChild ("right_waypoint").GetComponent<WayPoint> ().connectedPoints [1] = floorAfterBossFloor.FindChild ("waypoint").gameObject;
			floorAfterBossFloor.name = "floor_-5";
			
			Transform floorMinusSix = firstFloor.transform.parent.FindChild ("floor_-6");
			floorMinusSix.gameObject.SetActive(true);
			floorMinusSix.position = new Vector3 (2272f, -21465f, -20f);
			floorMinusSix.FindChild ("waypoint_reverse").GetComponent<WayPoint> ().connectedPoints [2] = floorAfterBossFloor.FindChild ("waypoint_out").gameObject;
			floorAfterBossFloor.FindChild ("waypoint_out").GetComponent<WayPoint> ().connectedPoints [1] = floorMinusSix.FindChild ("waypoint_reverse").gameObject;
			
			Transform floorMinusSeven = firstFloor.transform.parent.FindChild ("floor_-7");
			floorMinusSeven.gameObject.SetActive(true);
			floorMinusSeven.position = new Vector3 (2272f, -21248f, -20f);
			floorMinusSeven.FindChild ("waypoint").GetComponent<WayPoint> ().connectedPoints [0] = floorMinusSix.FindChild ("waypoint_out").gameObject;
			floorMinusSix.FindChild ("waypoint_out").GetComponent<WayPoint> ().connectedPoints [1] = floorMinusSeven.FindChild ("waypoint").gameObject;
		}
	}

	private void checkLift (int floorNum, Transform floorTransform_in) {
		Lift lift = floorTransform_in.FindChild ("lift").GetComponent<Lift> ();

		lift.floorNum = floorNum;
		lift.refresh ();
	}
	
	/// <summary>
	/// Commit is needed for a tk2dTextMesh to show the changed text.
	/// </summary>
	private void setFloorNumber (Transform floorTransform_in, int floorNumber_in){
		tk2dTextMesh floorNumber = floorTransform_in.FindChild("hall_floor_number").GetComponent<tk2dTextMesh> ();
		floorNumber.text = floorNumber_in.ToString();
		floorNumber.Commit ();
	}
	
	/// <summary>
	/// Names that are not in object storage become StaticDecor placed under the room's decor group.
	/// Other names use the stored prefab, interactive component and type, and the type names the
	/// child group the object goes under. x and y are parsed as floats using the invariant culture
	/// that GameStart sets.
	/// </summary>
	public void addRoomObject(GameObject floorObj, DbObject objData, int needleIndex, DbObject currentFloorData = null) {
		string nameOfPrefab = String.Empty;
		string nameOfInterractiveComponent = String.Empty;
		string intereactiveGroup = String.Empty;
		DbManager.instance.addEqualCriteria("name", objData.getDataValue ("name"));
		ArrayList needleObj = DbManager.instance.fetch("object_storage");

		DbObject needleObjStroageData = ObjectStorageDataManager.getI.getDataForItemWithName (objData.getDataValue ("name"));

		if (needleObjStroageData == null) {
			nameOfPrefab = "StaticDecor";
			intereactiveGroup = "decor";
		}else{
			nameOfPrefab = needleObjStroageData.getDataValue ("prefab");
			nameOfInterractiveComponent = needleObjStroageData.getDataValue ("interactive_component");
			intereactiveGroup = needleObjStroageData.getDataValue ("type");
		}

		
		// A Hashtable returns null for a missing key, so each prefab is loaded once and then
		// reused.
		if (objectsPrefabsLibrary [nameOfPrefab] == null) {
			objectsPrefabsLibrary.Add (nameOfPrefab, Resources.Load("Object_prefabs/"+nameOfPrefab));
		}

		Transform objectsRoomContainer = floorObj.transform.FindChild ("room_"+objData.getDataValue ("room"));
		
		float needleX = float.Parse(objData.getDataValue ("x"));
		float needleY = float.Parse(objData.getDataValue ("y"));
		
		// For an active prefab, RoomObject's Awake runs during Instantiate and caches the sprite,
		// so changeGraphix can be called right away.
		GameObject roomObject = Instantiate(objectsPrefabsLibrary[nameOfPrefab] as Object, new Vector3 (0, 0, 0), Quaternion.identity) as GameObject;
		roomObject.name = objData.getDataValue ("name");

		roomObject.transform.parent = objectsRoomContainer.FindChild (intereactiveGroup);
		roomObject.transform.localPosition = new Vector3 (needleX, needleY, 0);
		
		if (nameOfPrefab == "RoomObjectWithDrop" || nameOfPrefab == "AnyInteractiveObject") {
			roomObject.GetComponent<RoomObject> ().changeGraphix (roomObject.name);
		}

		if (nameOfPrefab == "StaticDecor") {
			roomObject.GetComponent<RoomObject> ().changeGraphix (roomObject.name);
		}else {
			roomObject.GetComponent<RoomObject> ().interactiveComponentClass = nameOfInterractiveComponent;
			roomObject.AddComponent (nameOfInterractiveComponent);
			
			BaseInteractiveComponent interactiveComponent = roomObject.GetComponent<BaseInteractiveComponent> ();

			bool isNeedleRoomKnown = false;

			// Convert.ToBoolean reads the floor row's room_known value without regard to case.
			// Without floor data, the room counts as known.
			if (currentFloorData != null) {
				isNeedleRoomKnown = Convert.ToBoolean(currentFloorData.getDataValue(objData.getDataValue ("room") + "_known"));
			}else{
				isNeedleRoomKnown = true;
			}

			interactiveComponent.floorNum = needleIndex;
			interactiveComponent.configurate (objData, isNeedleRoomKnown);
			
			interactiveComponent.floorNum = needleIndex;
			
			DropGeneragor needleDropeGenerator = roomObject.GetComponent<DropGeneragor> ();
			
			if (needleDropeGenerator != null) {
				needleDropeGenerator.setConfig (needleIndex);
			}
		}	
	}
	
	void OnDestroy () {
		NotificationCenter.getI.flush ();
		DbManager.instance.flush();
	}
}
