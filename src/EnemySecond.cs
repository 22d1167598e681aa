/*
 * Enemy that attacks in pairs and then idles. Below floor 50 its death plays a "stomach"
 * animation. The first event of that animation spawns an "enemy_3" object next to the corpse,
 * saves it, and adds it to the level. The "dead_2" state stored at that point, and
 * "dead_not_used_2", are rebuilt on load as a finished "dead2" pose.
 */
using System;
using UnityEngine;

public class EnemySecond : BaseEnemy {

	private int slowCounter = 1;
	private bool isWithStomach = true;

	public EnemySecond(){}

	public override void configurate(DbObject DbObject_in, bool isKnownRoom){
		base.configurate(DbObject_in, isKnownRoom);
		if(!isKnownRoom)return;
		initialize();
		// A dead body that can still be clicked: it takes the dead click zone and stays active.
		if(state == "dead_not_used_2"){
			deadAnimName = "dead2";
			switchClickZone(clickZoneDead);
			isDead = true;
			isActive = true;
			Debug.Log(animationGraphix);
			animationGraphix.getSkeletonAnimation().loop = false;
			if(animationGraphix.connectedAnimation != null)Destroy(animationGraphix.connectedAnimation.gameObject);
			animationGraphix.getSkeletonAnimation().AnimationName = "dead2";
			// Skeleton time is set to 1, past the start of "dead2", so the body loads already
			// fallen.
			animationGraphix.getSkeletonAnimation().skeleton.Time = 1;
		}
		// The body left after the stomach spawn is loaded inactive.
		if(state == "dead_2"){
			deadAnimName = "dead2";
			nonActive();
			isDead = true;
			isActive = false;
			animationGraphix.getSkeletonAnimation().loop = false;
            animationGraphix.getSkeletonAnimation().AnimationName = "dead2";
            if(animationGraphix.connectedAnimation != null)Destroy(animationGraphix.connectedAnimation.gameObject);
			animationGraphix.getSkeletonAnimation().skeleton.Time = 1;
		}
	}


	public override void endAttackItaration(){
		base.endAttackItaration();
		// slowCounter runs 1, 0, 1…, so every second attack iteration stops attacks and goes idle.
		if(slowCounter > 0){
			isCanAttackNow = true;
			slowCounter--;
		}else{
			isCanAttackNow = false;
			idle();
			slowCounter = 1;
		}
	}

	protected override void death(){
		isActive = false;
		// Sets toLockHeroAfterDeath before base.death runs.
		checkStomach();
		if(isWithStomach || Character.getInstance().fightingManager.currentEnemies.Count > 1)Character.getInstance().fightingManager.isCheck = false;
		base.death();
		if(isWithStomach)Character.getInstance().isNearEnemy = true;
	}


	/// <summary>
	/// Left empty, so the base version never runs for this enemy.
	/// </summary>
	protected override void postEventAboutDeath(){
	}

	protected override void sendEventAboutDeath (){
		base.sendEventAboutDeath ();
	}



	protected override void afterDeath (BaseSkeletonAnimation animation_in){
		checkClickZone(false);
		switchClickZone(clickZoneDead);
		dropGenerator.enabled = true;
		// With a stomach, the corpse stays inactive while the spawn animation plays. Without one,
		// it stays clickable and sends the death event.
		if(isWithStomach){
			deadAnimName = "dead2";
			isActive = false;
			addStomach();
			NotificationCenter.getI.postNotification("EnemyDeathInFight", this);
		}else{
			deadAnimName = "dead";
			isActive = true;
			sendEventAboutDeath();
			NotificationCenter.getI.postNotification("EnemyDeathInFight", this);
			dropGenerator.enabled = true;
		}
		QuestsManager.getI.enemyKilled(this);
		animationGraphix.onAnimationFinished_evnt -= afterDeath;
		NotificationCenter.getI.postNotification("checkRoomsAroundForLock", transform.parent.parent.gameObject);
		ExperienceManager.getI.addExperience(exp);
	}


	private void checkStomach(){
		isWithStomach = floorNum < 50;
		toLockHeroAfterDeath = isWithStomach;
	}

	private void addStomach(){
		clickZone.isLocked = true;
		switchClickZone(null);
		clickZone.isActive = false;
		deadAnimName = "dead2";
		isActive = false;
		checkClickZone(true);
		// Saving "dead_2" lets configurate restore this corpse as inactive after a reload.
		state = "dead_2";
		animationGraphix.getSkeletonAnimation().loop = false;
		animationGraphix.getSkeletonAnimation().AnimationName = "stomach";
		// The handler removes itself on the first animation event, so only one "enemy_3" is
		// spawned.
		animationGraphix.onAnimationEvent_evnt += onAddStomachMomentEvent;
		eventSounds.ReceiveEvent("enemy_2_stomach");
	}

	private void onAddStomachMomentEvent(string eventText_in){

		animationGraphix.onAnimationEvent_evnt -= onAddStomachMomentEvent;
		DbObject dbItem = new DbObject("room_objects");
		dbItem.setDataValue("floor_index", dbObj.getDataValue("floor_index"));
		dbItem.setDataValue("room", dbObj.getDataValue("room"));
		var newX = transform.localPosition.x;
		// The spawn is offset 30 units: toward +x if the character's room name contains "left",
		// toward -x otherwise. Example: x 100 gives 130 in a left room.
		newX += Character.getInstance().model.room_name.Contains("left")? 30: -30;
		dbItem.setDataValue("x", newX.ToString());
		dbItem.setDataValue("y", transform.localPosition.y.ToString());
		dbItem.setDataValue("name", "enemy_3");
		// The type, prefab, component and starting state are copied from the stored template for
		// "enemy_3".
		DbObject srcData = ObjectStorageDataManager.getI.getDataForItemWithName("enemy_3");
		dbItem.setDataValue("type", srcData.getDataValue("type"));
		dbItem.setDataValue("prefab", srcData.getDataValue("prefab"));
		dbItem.setDataValue("interactive_component", srcData.getDataValue("interactive_component"));
		dbItem.setDataValue("state", srcData.getDataValue("base_state"));
		DbManager.instance.insert(dbItem, true);
		// transform.parent.parent.parent is the floor object that the new room object is added
		// under.
		GameObject.Find("GameData").GetComponent<GameData>().addRoomObject(transform.parent.parent.parent.gameObject, dbItem, Convert.ToInt32(dbObj.getDataValue("floor_index")), null);

	}

}
