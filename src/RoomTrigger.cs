/*
 * A trigger volume at a room's entrance that reacts to any collider whose object name contains
 * "Character". On entry, charHere reveals the linked room: it removes the "unknown" fog child,
 * hides the "inactive" overlay, shows the room's AreaObjects and opens the door. It also reports
 * the visit to quests, charges hunger after the first room and runs the achievement and
 * doctor-skin checks. On exit, triggerExitHandler reverses the visuals and closes the door.
 * RoomColliderEnable toggles the linked room's BoxCollider. The collider is switched off while the
 * hero stands still inside and back on at exit or at the next "areaClicked" notification.
 */
using UnityEngine;
using System;

public class RoomTrigger : MonoBehaviour {
	
	[HideInInspector]
	public bool charIsHere;
	
	public GameObject linkedRoom;
	/// <summary>
	/// The getter reports false when there is no linked room or the room has no BoxCollider, and
	/// the setter silently does nothing in those cases.
	/// </summary>
	public bool RoomColliderEnable
	{
		get
		{
			if (linkedRoom==null || linkedRoom.GetComponent<BoxCollider>()==null )
				return false;
			return linkedRoom.GetComponent<BoxCollider>().enabled;			
		}
		set
		{
			if (linkedRoom!=null && linkedRoom.GetComponent<BoxCollider>())
				linkedRoom.GetComponent<BoxCollider>().enabled = value;
		}		
	}
	
	void Start () 
	{ 
		if (!linkedRoom)
			Debug.LogError("Linked room is required!");
	}
	
    void OnTriggerEnter(Collider other) 
    {		
		if (other.gameObject.name.Contains("Character"))
		{
			charHere();
			// The Home room is skipped for quest reporting; every other room needs a parent named
			// "Floor_<number>", or Convert.ToInt32 throws.
			if(linkedRoom.name!="Home")
			{
				// The floor index is the parent name after its "Floor_" prefix, so "Floor_42"
				// gives 42, and the room type is the linked room's name after "Room_".
				int floorIndex = Convert.ToInt32(transform.parent.name.Substring("Floor_".Length));
				string roomType = linkedRoom.name.Substring("Room_".Length);
				QuestsManager.getI.heroComesToRoom(floorIndex,roomType);
			}
		}
    }
    /// <summary>
    /// Passing toMinusFood as false reveals the room without posting the hunger notification.
    /// </summary>
    public void charHere (bool toMinusFood = true) 
	{		
		Transform fog = linkedRoom.transform.FindChild("unknown");
		Floor linkedFloor = linkedRoom.transform.GetComponent<Floor>();
		Floor parentFloor = linkedRoom.transform.parent.GetComponent<Floor>();								
		charIsHere = true;		
		// Only the hall trigger asks for the neighbouring rooms' lock check, with the floor's
		// "room_center" object as sender.
		if (name=="hall_trigger")
			NotificationCenter.getI.postNotification("checkRoomsAroundForLock",transform.parent.FindChild("room_center").gameObject);
		if (linkedRoom.transform.FindChild ("inactive"))
						linkedRoom.transform.FindChild ("inactive").gameObject.SetActive (false);				
		// Destroy takes effect at the end of the frame, so fog is still non-null for the two
		// checks below. More than one branch can therefore run for the same fog object.
		if (fog != null && parentFloor != null) 
		{
			Debug.Log(1);
			PerksManager.getI.checkForNewPerks();
			parentFloor.knownRoom(linkedRoom.name.Substring("Room_".Length));
			Destroy (fog.gameObject);
		}
		if (linkedFloor != null && linkedFloor.isFirstFloor && fog != null) 
		{						
			linkedFloor.knownRoom(linkedRoom.name.Substring("Room_".Length));							
			Destroy (fog.gameObject);
		}
		if (linkedFloor != null && linkedFloor.isSuperSecretFloor && fog != null) 
		{						
			Destroy (fog.gameObject);
		}
		
		linkedRoom.GetComponent<AreaObjects>().setObjectsVisible(true);
		
		openDoor();
		// The first room entered in a run only sets firstRoomFlag; every later entry with
		// toMinusFood true posts one hunger step.
		if (Character.getInstance().firstRoomFlag)
		{
			if (toMinusFood)
				NotificationCenter.getI.postNotification("hungerIteration",this);
		}
		else
			Character.getInstance().firstRoomFlag = true;
		
		// switchToActive removes itself on its first call, so this subscription turns the room
		// collider back on once, at the next area click.
		NotificationCenter.getI.addCallback("areaClicked",switchToActive);
		
		checkIfAllRoomsKnown();
		
		checkForDoctorSkin();
	}
	
	void checkIfAllRoomsKnown()
	{
		// The fetch counts "floors" rows whose left, center and right are all marked known; the
		// achievement is unlocked only when that count is exactly 98.
		DbManager.instance.addEqualCriteria("left_known","True");
		DbManager.instance.addEqualCriteria("right_known","True");
		DbManager.instance.addEqualCriteria("center_known","True");				
		
		if (DbManager.instance.fetch("floors").Count == 98)
		{
			Debug.Log("achievement_37");
			SelvolioAchievementsManager.getI.achievementUnlocked("achievement_37");
		}
	}
	
	void checkForDoctorSkin()
	{
		// For the room named "floor_-6", the "med" skin enables the collider of the "floor_-7"
		// object. Any other skin makes the hero say "DOCTOR" for 4 seconds at 400,80 from this
		// trigger.
		if (linkedRoom.name=="floor_-6")
		{
			if (Character.getInstance().animationGraphix.skeletonAnimation.initialSkinName == "med")
			{
				GameObject.Find("floor_-7").GetComponent<BoxCollider>().enabled = true;
			}
			else
			{
				Vector3 messagePos = transform.position + new Vector3(400f,80f,-20f);
				Character.getInstance().talker.talk("DOCTOR",4f,true, messagePos.x, messagePos.y);
			}
		}
	}

    void OnTriggerExit(Collider other) {
        if (other.gameObject.name.Contains("Character"))
		{
			triggerExitHandler();
		}
    }
	
	/// <summary>
	/// closeDoor runs twice; the second call, with z correction, puts the enemies back at z -11
	/// after the room has been hidden.
	/// </summary>
	public void triggerExitHandler() 
	{
		charIsHere = false;
		closeDoor(false);
		if(linkedRoom.transform.FindChild("inactive"))
			linkedRoom.transform.FindChild("inactive").gameObject.SetActive(true);
		
		linkedRoom.GetComponent<AreaObjects>().setObjectsVisible(false);
		
		closeDoor(true);
		RoomColliderEnable = true;
	}
	
    /// <summary>
    /// This fires for any collider staying in the trigger. The room collider is disabled whenever
    /// the hero's pathfinder is not moving.
    /// </summary>
    void OnTriggerStay(Collider other) {
        if (!Character.getInstance().pathfinder.isMoving)
		{
			RoomColliderEnable = false;
		}
    }
	void switchToActive(object sender_in)
	{
		NotificationCenter.getI.removeCallback("areaClicked",switchToActive);
		RoomColliderEnable = true;
	}   
    /// <summary>
    /// Enemies move to z -13 even without a door, so the room needs an "enemies" child. The door
    /// sprite and sound change only while the hero is moving. For the home trigger, the sprite name
    /// ends in the "door" value of the first "home_progress" row, so a value of 2 gives
    /// "door_opened_2".
    /// </summary>
    public void openDoor () 
	{
		Transform door = linkedRoom.transform.FindChild("door");
		Transform enemies = linkedRoom.transform.FindChild("enemies");
		enemies.localPosition = new Vector3(enemies.localPosition.x,enemies.localPosition.y,-13f);
		if (door != null && Character.getInstance().pathfinder.isMoving)
		{
			string doorName = "door_open";
			if (name=="home_trigger")
			{
				DbObject homeData = DbManager.instance.fetch("home_progress")[0] as DbObject;
				doorName = "door_opened_"+homeData.getDataValue("door");
			}
			door.gameObject.GetComponent<tk2dSprite>().SetSprite(doorName);
			linkedRoom.GetComponent<EventSounds>().ReceiveEvent("door_open");
		}
    }
    /// <summary>
    /// Enemies go back to z -11 when isWithZCorrection is true or the room has no door. The close
    /// sound plays when the hero is moving or the room is not Home.
    /// </summary>
    public void closeDoor (bool isWithZCorrection = false) {
		Transform door = linkedRoom.transform.FindChild("door");
		Transform enemies = linkedRoom.transform.FindChild("enemies");
		if (isWithZCorrection)		
		{
			enemies.localPosition = new Vector3(enemies.localPosition.x,enemies.localPosition.y,-11f);
		}
		if (door != null)
		{
			string doorName = "door_close";
			if (name=="home_trigger")
			{
				DbObject homeData = DbManager.instance.fetch("home_progress")[0] as DbObject;
				doorName = "door_closed_"+homeData.getDataValue("door");
			}
			door.gameObject.GetComponent<tk2dSprite>().SetSprite(doorName);
			
			if (Character.getInstance().pathfinder.isMoving || linkedRoom.name!="Home")
			{
				linkedRoom.GetComponent<EventSounds>().ReceiveEvent("door_close");
			}
		}
		else
		{
			enemies.localPosition = new Vector3(enemies.localPosition.x,enemies.localPosition.y,-11f);
		}
	}
 
	
}
