/*
 * Holds one floor's waypoints and lock flags. It maps room names to waypoints, passes lock changes
 * on to the room children, and records known rooms in the "floors" table. It also adds or removes
 * a "no_electricity" overlay depending on the floor record's shield_enabled value. Its index
 * builds the "floor_" key used for every database lookup.
 */
using UnityEngine;

/// <summary>
/// Floor.
/// </summary>
public class Floor : MonoBehaviour {
	#region editor variables
	[HideInInspector()]
	public int index;
	
	public GameObject leftWaypoint;
	public GameObject rightWaypoint;
	public GameObject centerWaypoint;
	
	public bool floorIsLocked;
	
	public bool isFirstFloor;
	
	public bool isSuperSecretFloor;
	#endregion
	
	#region public variables
	public GameObject noElectricity;
	#endregion
	
	#region service variables
	private Object noElectricityPrefab;
	#endregion
	
	/// <summary>
	/// Configurates the room (open/close)
	/// </summary>
	/// <param name='roomName_in'>
	/// Room name_in
	/// </param>
	/// <param name='isLocked_in'>
	/// Is locked_in
	/// </param>
	public void configurateRoom(string roomName_in, bool isLocked_in) {
		// AreaClick.changeLocked passes the part of the room name after "room_".
		transform.FindChild("room_" + roomName_in).GetComponent<AreaClick>().isLocked = isLocked_in;
	}
	
	public GameObject getWaypointByRoomName(string roomName) {
		// These floors have a single "waypoint" child, which is returned whatever room is asked
		// for.
		if(isFirstFloor || isSuperSecretFloor) {
			return transform.FindChild("waypoint").gameObject;
		}

		GameObject result = null;
		
		switch(roomName) {
			case "room_left":
				result = leftWaypoint;
				break;
			case "room_right":
				result = rightWaypoint;
				break;
			case "room_center":
				result = centerWaypoint;
				break;
			// An unrecognised room name returns null.
			default:
				break;
		}
		
		return result;
	}
	
	/// <summary>
	/// Set known room param in database (using at browsing) 
	/// </summary>
	/// <param name='roomName'>
	/// Room name.
	/// </param>
	public void knownRoom(string roomName) {
		Debug.Log(roomName);
		// The argument is compared against these floor names; a match records nothing.
		if(roomName == "floor_-2" || roomName == "floor_-3" || roomName == "floor_-5" || roomName == "floor_-6" || roomName == "floor_-7") {
			return;
		}
		
		DbObject floorData = DbManager.instance.getDataFromTable("floors", "name", "floor_" + index);
		
		// For example, "room_left" sets room_left_known to "True" on this floor's record.
		floorData.setDataValue(roomName + "_known", "True");
		DbManager.instance.save(floorData);
	}
	
	/// <summary>
	/// Add/remove no electricity icon from the floor 
	/// </summary>
	public void checkElectrecity(Object noElectricityPrefab_in = null) {
		// The first non-null prefab is kept, and later arguments are ignored.
		if(noElectricityPrefab == null) {
			noElectricityPrefab = noElectricityPrefab_in;
		}
		
		if(name == "Home" || isFirstFloor) {
			return;
		}
		
		DbManager.instance.addEqualCriteria("name", "floor_" + index);
		// Expects a record for this floor to exist; an empty result would throw here.
		DbObject result = DbManager.instance.fetch("floors")[0] as DbObject;
		
		// Only the exact value "True" counts as powered, so a missing field also shows the
		// overlay.
		if(result.getDataValue("shield_enabled") != "True") {
			if(noElectricity == null) {
				noElectricity = Instantiate(noElectricityPrefab) as GameObject;
				noElectricity.transform.parent = transform;
				noElectricity.transform.localPosition = Vector3.zero;
				// AreaObjects looks for the overlay under this name.
				noElectricity.name = "no_electricity";
				
				noElectricity.transform.FindChild("floor_num").GetComponent<tk2dTextMesh>().text = index.ToString();
				noElectricity.transform.FindChild("floor_num").GetComponent<tk2dTextMesh>().Commit();
			}
		}
		else {
			// Once power is on, the overlay is destroyed.
			if(noElectricity != null) {
				Destroy(noElectricity.gameObject);
			}
		}
	}
}
