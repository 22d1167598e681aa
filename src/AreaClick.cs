/*
 * Handles clicks and hovers on one room area. On mouse up it reads the hero's floor and room names
 * from the Character singleton and its pathfinder's current waypoint. From these it either posts
 * "areaClicked", so the hero goes to the room, or posts "clickedLockedRoom" with this component as
 * sender. Hover handlers either show the "hover" child of the unknown layer or change the alpha of
 * the inactive layer. changeLocked stores the lock phrase and passes the lock flag to the parent
 * Floor, which sets isLocked on the child named "room_" plus the suffix it is given.
 * checkByPathfinder runs the same door-lock branch from outside a click.
 */
using UnityEngine;

/// <summary>
/// Area click.
/// </summary>
public class AreaClick : MonoBehaviour {
	#region public variables
	public bool isLocked;
	
	public string problem;

	/// <summary>
	/// Checked by checkForMonsterLock against the hero's floor number. With 12 here, the room is
	/// monster-locked when the hero is on floor_15 (12 &lt;= 15) but not on floor_10.
	/// </summary>
	public int enemyFloorNum = -1;
	
	public tk2dUIItem hoverDetector;
	
	public tk2dSprite inactiveLayer;
	
	public tk2dSprite unknownLayer;
	#endregion
	
	/// <summary>
	/// Raised with this area when a locked room is clicked while the hero stands on this floor's
	/// center waypoint, or on a waypoint that is not named "waypoint" and whose parent's name lacks
	/// "room".
	/// </summary>
	public event System.Action<AreaClick> onRoomClicked_evnt;
	
	public bool IsLockedByEnemy {
		get {
			return isLockedByEnemy;
		}
		set {
			isLockedByEnemy = value;
		}
	}
	
	#region service variables
	private string talkingTextOnLocked;
	
	private bool isLockedByEnemy;
	#endregion
	
	Character _character;
	
	/// <summary>
	/// Fetches the Character singleton on first use and caches it.
	/// </summary>
	Character character {
		get	{
			if(_character == null) {
				_character = Character.getInstance();
			}
			return _character;
		}
	}
	
	/// <summary>
	/// hoverDetector must be assigned in the inspector, or subscribing throws here.
	/// </summary>
	void Awake() {
		hoverDetector.OnHoverOver += onHoverOver;
		hoverDetector.OnHoverOut += onHoverOut;
	}
	
	void onHoverOver() {
		// While the unknown layer is visible, hovering toggles its "hover" child and leaves the
		// inactive layer's colour as it is.
		if(unknownLayer != null && unknownLayer.gameObject.activeInHierarchy) {
			unknownLayer.transform.FindChild("hover").gameObject.SetActive(true);
		}
		else {
			inactiveLayer.color = new Color(255.0f, 255.0f, 255.0f, 0.3f);
		}
	}
	
	void onHoverOut() {
		if(unknownLayer != null && unknownLayer.gameObject.activeInHierarchy) {
			unknownLayer.transform.FindChild("hover").gameObject.SetActive(false);
		}
		else {
			// Sets alpha to 130/255, about 0.51.
			inactiveLayer.color = new Color(255.0f, 255.0f, 255.0f, 130.0f / 255);
		}
	}
	
	/// <summary>
	/// Call pathfinder if room isn't closed 
	/// </summary>
	public void checkByPathfinder() {
		// Nothing happens for an unlocked room.
		if(isLocked) {
			problem = talkingTextOnLocked;
			
			if(character.pathfinder.currentWayPoint == transform.parent.FindChild("room_center").FindChild("waypoint").gameObject || (character.pathfinder.currentWayPoint.name != "waypoint" && !character.pathfinder.currentWayPoint.transform.parent.name.Contains("room"))) {
				if(onRoomClicked_evnt != null) {
					onRoomClicked_evnt(this);
				}
				
				if(problem == "MONSTER_STOPPER_PHRASE") {
					// Monster lock only blocks rooms on the hero's floor or higher by number; Home is
					// above every floor.
					if(character.model.floor_name != "Home" && (System.Convert.ToInt32(transform.parent.name.Substring(6)) >= System.Convert.ToInt32(character.model.floor_name.Substring(6)))) {
						NotificationCenter.getI.postNotification("clickedLockedRoom", this);

						if(character.pathfinder.isMoving) {
							NotificationCenter.getI.postNotification("areaClicked", transform.parent.FindChild("room_center").gameObject);
						}

						// Both locked branches end by calling onMovingEnded on the character with
						// a null argument.
						character.onMovingEnded(null);
					}
				}
				else if(isLocked) {
					NotificationCenter.getI.postNotification("clickedLockedRoom", this);
					// A one-shot subscription, because OnMovingEnded unsubscribes itself on its
					// first call.
					character.pathfinder.OnChangedRoomEnentHandler += OnMovingEnded;
					if(character.pathfinder.isMoving) {
						NotificationCenter.getI.postNotification("areaClicked", transform.parent.FindChild("room_center").gameObject);
					}
					// The room is set to "room_center" before onMovingEnded is called.
					character.model.room_name = "room_center";
					character.onMovingEnded(null);
				}
			}
			else {
				// When the hero is elsewhere, the click is passed on as an ordinary move target.
				NotificationCenter.getI.postNotification("areaClicked", gameObject);
			}
		}
	}
	
	/// <summary>
	/// Snaps the pathfinder's current waypoint to its target and clears the remaining path.
	/// </summary>
	void OnMovingEnded() {
		character.pathfinder.OnChangedRoomEnentHandler -= OnMovingEnded;
		character.pathfinder.currentWayPoint = character.pathfinder.targetWayPoint;
		character.pathfinder.movingPath.Clear();
	}
	
	/// <summary>
	/// Notify the observers that collider has been pressed 
	/// </summary>
	void OnMouseUp() {
		// Home, and any area with a Floor marked as the first floor, skip every lock check.
		if(name == "Home" || (GetComponent<Floor>() != null && GetComponent<Floor>().isFirstFloor)) {
			NotificationCenter.getI.postNotification("areaClicked", gameObject);
			return;
		}
		
		string currentFloor = character.model.floor_name;

		// On the floors listed here, no lock check of neighbouring rooms is requested.
		if(currentFloor != "Home" && currentFloor != "floor_1" && currentFloor != "floor_-2" && currentFloor != "floor_-3" && currentFloor != "floor_-5" && currentFloor != "floor_-6" && currentFloor != "floor_-7") {
			// Finds the hero's current floor as a sibling of this room's floor, one level up the
			// hierarchy.
			Transform currentFloorTransform = transform.parent.parent.FindChild(character.model.floor_name);

			if(currentFloorTransform != null) {
				Transform centerOfRoom = currentFloorTransform.FindChild("room_center");
				
				if(centerOfRoom != null) {
					GameObject centerOfCurrentRoom = centerOfRoom.gameObject;
					NotificationCenter.getI.postNotification("checkRoomsAroundForLock", centerOfCurrentRoom);
				}
			}
		}

		// A monster lock only stops the hero when he is in a center room. It sets the problem
		// phrase and returns before the door-lock check.
		if(IsLockedByEnemy && Character.getInstance().model.room_name.Contains("center") && checkForMonsterLock()) {
			problem = "MONSTER_STOPPER_PHRASE";
			NotificationCenter.getI.postNotification("clickedLockedRoom", this);
			return;
		}
		
		// A door lock only applies while the hero is in the center room of this same floor.
		if(isLocked && character.model.floor_name == transform.parent.name && character.model.room_name == "room_center") {
			problem = talkingTextOnLocked;
			
			if(character.pathfinder.currentWayPoint == transform.parent.FindChild("room_center").FindChild("waypoint").gameObject || (character.pathfinder.currentWayPoint.name != "waypoint" && !character.pathfinder.currentWayPoint.transform.parent.name.Contains("room"))) {
				if(onRoomClicked_evnt != null) {
					onRoomClicked_evnt(this);
				}
				
				if(isLocked) {
					NotificationCenter.getI.postNotification("clickedLockedRoom", this);
					
					if(character.pathfinder.isMoving) {
						NotificationCenter.getI.postNotification("areaClicked", transform.parent.FindChild("room_center").gameObject);
					}
					
					character.onMovingEnded(null);
				}
			}
			else {
				NotificationCenter.getI.postNotification("areaClicked", gameObject);
			}
		}
		else {
			// For an unlocked room, or when the hero is elsewhere, the surrounding rooms are
			// checked for locks first and then the click is posted.
			NotificationCenter.getI.postNotification("checkRoomsAroundForLock", gameObject);
			NotificationCenter.getI.postNotification("areaClicked", gameObject);
		}
	}
	
	/// <summary>
	/// Home always counts as monster-locked. Otherwise it parses the floor number from the text
	/// after "floor_", so "floor_-3" gives -3.
	/// </summary>
	private bool checkForMonsterLock() {
        if (character.model.floor_name == "Home"){
            return true;
        }
		bool monsterLock = false;
		if(enemyFloorNum <= System.Convert.ToInt32(character.model.floor_name.Substring(6))) {
			monsterLock = true;
		}
		return monsterLock;
	}
	/// <summary>
	/// Change locked status to the area
	/// </summary>
	public void changeLocked(bool isLocked_in, string talkingText_in = "DOOR_LOCKED_PHRASE") {
		// The stored phrase becomes problem when a locked room is clicked.
		talkingTextOnLocked = talkingText_in;
		isLocked = isLocked_in;
		// name.Substring(5) turns "room_left" into "left", and Floor rebuilds "room_left" from it.
		transform.parent.GetComponent<Floor>().configurateRoom(name.Substring(5), isLocked_in);
	}
}
