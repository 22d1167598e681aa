/*
 * Enemy with extra fight and flee behaviour. On the first wake it takes a knife, or a magnum on
 * floors below 30, and the magnum doubles its damage. Its idle animations play once each and then
 * chain into one another. After an attack on floors above 20 it may flee to a room three floors
 * away by way of its Pathfinder. It saves that new place to the database and locks the character
 * until a delayed release. The Pathfinder's onMovingEnded callback then puts it at its stored spot
 * and sends it back to sleep.
 */
using System;
using UnityEngine;

public class EnemyFive : BaseEnemy{

	private bool wasUniqueIdle;

	private System.Random rnd = new System.Random();
	private int goAwayChance = 30;
	private bool isHardAttack;
	private int hardAttackChance = 30;
	private bool isBlocked;
	private float nativeDamage;
	private Pathfinder pathfinder;
	private bool weaponIsChecked;
	private int uniqueIdleChance = 30;
	private RoomTrigger charRoomTrigger;
	private bool isAlone;
	private int emptyRoomFloorNum;

	public EnemyFive(){}

	public override void configurate(DbObject DbObject_in, bool isKnownRoom){
		pathfinder = GetComponent<Pathfinder>();
		pathfinder.checkFlipX += checkFlipX;
		pathfinder.onMovingEnded += onMovingEnded;
		nativeDamage = damage;
		// Floors below 30 get the magnum and doubled damage.
		isHardAttack = floorNum < 30;
		base.configurate(DbObject_in, isKnownRoom);
		if(!isKnownRoom)return;
		initialize();

	}


	public override void sleep (bool isSleep_in){
		base.sleep (isSleep_in);
		// The weapon is chosen once, on the first wake of a living enemy.
		if(!isSleep_in && !weaponIsChecked && !isDead)checkWeapon();
	}

	public override void changeState(string stateName, bool isLoopAnimation){
		// The handler is removed first, so repeated idle changes never add it twice.
		animationGraphix.skeletonAnimation.state.End -= onIdleEnded;
		if(stateName == "idle" || stateName == "idle2"){
			if(!wasUniqueIdle){
				// Next(0, 101) yields 0 to 100, so "idle" is picked for 30 of the 101 values.
				// After one "idle" the next one is always "idle2".
				if(rnd.Next(0, 101) < uniqueIdleChance){
					stateName = "idle";
					wasUniqueIdle = true;
				}else{
					stateName = "idle2";
					wasUniqueIdle = false;
				}
			}else{
				stateName = "idle2";
				wasUniqueIdle = false;
			}
			// Idle animations don't loop. onIdleEnded calls back here when each one ends, to
			// choose the next.
			isLoopAnimation = false;
		}
		base.changeState(stateName, isLoopAnimation);
		if(stateName == "idle" || stateName == "idle2")animationGraphix.skeletonAnimation.state.End += onIdleEnded;
	}


	private void onIdleEnded(Spine.AnimationState state, int trackIndex){
		changeState("idle", true);
	}

	private void checkWeapon(){
		weaponIsChecked = true;
		string weaponAttachmentName = "knife";
		if(isHardAttack)weaponAttachmentName = "enemy5_magnum44";
		// The attachment is set on the skeleton data of both the main and the connected animation,
		// so both show the same weapon.
		animationGraphix.skeletonAnimation.skeleton.Data.FindSlot("weapon").AttachmentName = weaponAttachmentName;
		animationGraphix.connectedAnimation.skeletonAnimation.skeleton.Data.FindSlot("weapon").AttachmentName = weaponAttachmentName;
		changeState("idle", true);
	}

	public override void attack (bool isNative){
		// isBlocked stays set from the start of a flight until onMovingEnded, so the enemy can't
		// attack or act while running.
		if(isBlocked)return;
		if(isHardAttack){
			damage = nativeDamage * 2;
			changeState("attack_2", true);
			eventSounds.ReceiveEvent(enemyType + "_hit2");
			base.attack (false);
		}else{
			damage = nativeDamage;
			base.attack(true);
		}
	}

	public override void action (){
		if(isBlocked)return;
		base.action ();
	}

	public override void onAttackComplete (BaseSkeletonAnimation animation_in){
		base.onAttackComplete (animation_in);
		// goAwayChance drops by 15 on each flight, from 30 to 15 to 0. Next never returns a
		// negative number, so the enemy flees at most twice.
		if(rnd.Next(0,101) < goAwayChance && floorNum > 20){
			isBlocked = true;
			isInAttackNow = true;
			isAlone = true;
			// isAlone stays true only if no other living enemy shares this enemy's parent.
			for(int i = 0; i < transform.parent.childCount; i++){
				if(transform.parent.GetChild(i).GetComponent<BaseEnemy>() != this && !transform.parent.GetChild(i).GetComponent<BaseEnemy>().isDead){
					isAlone = false;
					break;
				}
			}
			// Removes the five-letter "room_" prefix: "room_left" gives "left_trigger", and
			// "room_center" becomes "center_trigger", which is then mapped to "hall_trigger".
			string triggerName = transform.parent.parent.name.Substring(5) + "_trigger";
			if(triggerName == "center_trigger")triggerName = "hall_trigger";
			Debug.Log(triggerName);
			charRoomTrigger = transform.parent.parent.parent.FindChild(triggerName).GetComponent<RoomTrigger>();
            Character.getInstance().isLockedForMoving = true;
			beginGoAway();
		}
	}

	private void beginGoAway(){
		checkClickZone(true);
		NotificationCenter.getI.postNotification("removeEnemyUI", this);
		goAwayChance -= 15;
		StartCoroutine("shadowToSmall");
		// Moves the enemy up to the room object. After this, transform.parent.parent in goAway is
		// the floor, and transform.parent has the room's waypoint.
		transform.parent = transform.parent.parent;
		goAway();
	}

	private void letCharacterGo(){
		charRoomTrigger.charHere(false);
	    // The character is released only when this was the room's last living enemy and the
	    // character is not walking.
	    if (isAlone && Character.getInstance().State != Character.ActionState.walk)
	    {
	        Character.getInstance().isLockedForMoving = false;
	        NotificationCenter.getI.postNotification("showBagButton", this);
	        NotificationCenter.getI.postNotification("checkRoomsAroundForLock", transform.parent.gameObject);
	        Character.getInstance().fightingIsEnded();
	        NotificationCenter.getI.postNotification("noEnemyInRoom", this);
	    }
	}

	private void goAway(){
        Character.getInstance().isLockedForMoving = true;
        // Releases the character 0.9 seconds after the run starts.
        Invoke("letCharacterGo", 0.9f);
		Debug.Log("GO AWAY");
		eventSounds.ReceiveEvent("enemy_5_run");
		animationGraphix.onAnimationFinished_evnt -= onAttackComplete;
		changeState("run", true);
		var roomTransform = transform.parent.parent;
		// The floor object's name is "floor_" followed by its index. That index is read here.
		var floorIndex = Convert.ToInt32(roomTransform.name.Substring("floor_".Length));
		var emptyRoom = findAnEmptyRoom(floorIndex);
		// findAnEmptyRoom must run first, because it sets emptyRoomFloorNum.
		dbObj.setDataValue("floor_index", emptyRoomFloorNum.ToString());
		dbObj.setDataValue("room", emptyRoom.name.Substring("room_".Length));
		DbManager.instance.save(dbObj);
		pathfinder.currentWayPoint = transform.parent.FindChild("waypoint").gameObject;
		pathfinder.moveSpeed = 8;
		pathfinder.findPath(emptyRoom, null);
		// Puts the enemy under the target room's "enemies" object, so it counts as being in that
		// room.
		transform.parent = pathfinder.targetWayPoint.transform.parent.FindChild("enemies");
	}

	private GameObject findAnEmptyRoom(int currentFloorNum){
		// Floors 0 to 2 send the enemy three floors up, and the others send it three down.
		// Example: floor 1 gives floor 4, and floor 7 gives floor 4.
		var emptyFloorNum = currentFloorNum < 3 ? currentFloorNum + 3 : currentFloorNum - 3;
		var floor = GameObject.Find("Level").transform.FindChild("floor_" + emptyFloorNum);
		GameObject emptyRoom;
		if(floor.FindChild("room_center").FindChild("enemies").childCount == 0){
			emptyRoom = floor.FindChild("room_center").gameObject;
		}else if(floor.FindChild("room_left").FindChild("enemies").childCount == 0){
			emptyRoom = floor.FindChild("room_left").gameObject;
		}else{
			emptyRoom = floor.FindChild("room_right").gameObject;
		}
		emptyRoomFloorNum = emptyFloorNum;
		return emptyRoom;
	}


	private void checkFlipX(bool newFlipX){
		var flipSign = newFlipX ? -1 : 1;
		// newFlipX true gives an x scale of 1, and false gives -1.
		gameObject.transform.localScale = new Vector3(-flipSign, 1, 1);
	}

	private void checkYDirection(int directionY){
		var animName = string.Empty;
		var soundName = string.Empty;
		switch(directionY){
			case 0:
				animName = "run";
				soundName = "enemy_5_run";
			break;
			case 1:
				animName = "stairs_up";
				soundName = "enemy_5_stairs_up";
			break;
			case -1:
				animName = "stairs_down";
				soundName = "enemy_5_stairs_down";
			break;
		}
		if(animName != animationGraphix.skeletonAnimation.AnimationName){
			changeState(animName, true);
			eventSounds.ReceiveEvent(soundName);
		}
	}

	private void onMovingEnded(Pathfinder pthfndr){
		Debug.Log("moving_ended");
		// Example: "room_left" gives "left".
		string roomPart = transform.parent.parent.name.Substring("room_".Length);
		DbManager.instance.addEqualCriteria("name", enemyType);
		var items = DbManager.instance.fetch("enemies");
		var data = (DbObject)items[0];
		// The x for each room part comes from the row in the "enemies" table that matches
		// enemyType, in the column "<part>_x", such as "left_x".
		transform.localPosition = new Vector3(float.Parse(data.getDataValue(roomPart + "_x")), 0, 0);
		dbObj.setDataValue("x", transform.localPosition.x);
		dbObj.setDataValue("y", transform.localPosition.y);
		DbManager.instance.save(dbObj);
		changeState("idle", true);
		gameObject.transform.localScale = new Vector3(1, 1, 1);
		isCorrectedScaleX = false;
		flipX(false);
		sleep(true);
		isBlocked = false;
	}

}
