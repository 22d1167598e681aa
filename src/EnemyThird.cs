/*
 * Enemy that appears on its first encounter. In the "unknown" state it plays "appearance" with its
 * collider off. When that ends, onKnown enables it and lets the character move and change weapon.
 * action is ignored for 3.5 seconds after Start, while it is not here, and while it plays anything
 * but "idle" before death. Dropping loot only makes the character speak a phrase.
 */
using System;
using UnityEngine;

public class EnemyThird : BaseEnemy {

	private bool isHere;
	private bool isSetWeapon;
	private bool isEnable;

	public EnemyThird(){}


	private void Start(){
		Invoke("SetEnable", 3.5f);
	}

	private void SetEnable(){
		isEnable = true;
	}

	public override void configurate (DbObject DbObject_in, bool isKnownRoom){
		// The collider starts off, and each state branch below turns it back on except "unknown".
		collider.enabled = false;
		base.configurate (DbObject_in, isKnownRoom);
		if(!isKnownRoom)return;
		initialize();
		transform.localPosition += new Vector3(0, 0, -0.001f);
		if(state == "unknown"){
			toLockHeroAfterDeath = true;
			isHere = false;
			// From "unknown" the enemy wakes and is saved as "live", so the appearance plays only
			// once.
			isChecked = true;
			sleep(false);
			state = "live";
			refreshCharInRoom();
			// The character is armed only when it is on this floor and not in the center room.
			if("floor_" + floorNum.ToString() == Character.getInstance().model.floor_name && !Character.getInstance().model.room_name.Contains("center")){
				Character.getInstance().weaponsControl.isWithWeaponNow = false;
				Character.getInstance().isNearEnemy = true;
				CharacterChangeWeapon();
				Character.getInstance().IsReadyForAttack = true;
			}
			animationGraphix.getSkeletonAnimation().loop = false;
			changeState("appearance", false);
			animationGraphix.getSkeletonAnimation().state.End += onKnown;
			animationGraphix.getSkeletonAnimation().skeleton.Time = 1;
			eventSounds.ReceiveEvent("enemy_3_appearance");
			collider.enabled = false;
		}else if(!state.Contains("dead")){
			collider.enabled = true;
			isHere = true;
			toLockHeroAfterDeath = false;
			if("floor_" + floorNum.ToString() == Character.getInstance().model.floor_name && !Character.getInstance().model.room_name.Contains("center")){
				refreshCharInRoom();
				Character.getInstance().isLockedForMoving = false;
				Character.getInstance().weaponsControl.isWithWeaponNow = false;
				Character.getInstance().isNearEnemy = true;
				CharacterChangeWeapon();
				Character.getInstance().IsReadyForAttack = true;
				// Marks the weapon as already changed, so onKnown does not change it again.
				isSetWeapon = true;
			}
		}else{
			toLockHeroAfterDeath = false;
			collider.enabled = true;
			isHere = true;
		}
	}

	public override void action (){
		if(!isEnable)return;
		if(!isHere)return;
		if(animationGraphix.getSkeletonAnimation().AnimationName != "idle" && !isDead)return;
		base.action ();
	}

	private void onKnown(Spine.AnimationState state, int trackIndex){
		// Only reacts when the state's string form is "appearance".
		if(state.ToString() == "appearance"){
			collider.enabled = true;
			isHere = true;
			animationGraphix.getSkeletonAnimation().state.End -= onKnown;
			animationGraphix.getSkeletonAnimation().loop = true;
			changeState("idle", true);
			toLockHeroAfterDeath = false;
			if("floor_" + floorNum.ToString() == Character.getInstance().model.floor_name && !Character.getInstance().model.room_name.Contains("center")){
				Character.getInstance().isLockedForMoving = false;
				if(!isSetWeapon)CharacterChangeWeapon();
			}
		}
	}

	private void refreshCharInRoom(){
		string triggerName = Character.getInstance().model.room_name.Contains("left")? "left_trigger": "right_trigger";
		// The trigger for the character's side room is told the character is gone.
		// transform.parent.parent.parent is the floor that holds the triggers.
		transform.parent.parent.parent.FindChild(triggerName).GetComponent<RoomTrigger>().charHere(false);
	}

	public override void sleep(bool isSleep_in){
		// While the appearance is still playing, sleep requests are ignored, but waking still goes
		// through.
		if(!isHere && isSleep_in)return;
		base.sleep(isSleep_in);
	}


	public override void getDrop(){
		Character.getInstance().talker.talk("EMPTY_PHRASE", 4, true);
	}

}
