/*
 * Enemy whose poison attack kills it. Since poisonChance is 200 and Next(0, 101) is at most 100,
 * the chance test always passes. So the first attack is normal, and every later one is a
 * double-damage poison "attack_2". When any attack other than "hit" ends, the enemy dies, poisons
 * the character unless the last hit missed, and becomes a clickable "dead2" corpse.
 */
using System;
using UnityEngine;

public class EnemySix : BaseEnemy {

	private System.Random rnd = new System.Random();
	public bool isPoison;
	public float poisonDamage;
	private float nativeDamage;
	private bool canAttackWithPoison;
	private int poisonChance = 200;

	public EnemySix(){}

	public override void configurate (DbObject DbObject_in, bool isKnownRoom){
		base.configurate (DbObject_in, isKnownRoom);
		if(!isKnownRoom)return;
		initialize();

		nativeDamage = damage;

		// These two branches restore the corpse states that are saved after death, showing the end
		// of "dead2".
		if(state == "dead_not_used_2"){
			deadAnimName = "dead2";
			switchClickZone(clickZoneDead);
			isDead = true;
			isActive = true;
			animationGraphix.getSkeletonAnimation().loop = false;
			if(animationGraphix.connectedAnimation != null)Destroy(animationGraphix.connectedAnimation.gameObject);
            animationGraphix.getSkeletonAnimation().AnimationName = "dead2";
            animationGraphix.getSkeletonAnimation().skeleton.Time = 1;
		}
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

	public override void attack (bool isNative){
		if(rnd.Next(0, 101) < poisonChance && canAttackWithPoison){
			damage = nativeDamage * 2;
			changeState("attack_2", true);
			eventSounds.ReceiveEvent(enemyType + "_hit2");
			base.attack (false);
			isPoison = true;
		}else{
			canAttackWithPoison = true;
			damage = nativeDamage;
			base.attack(true);
		}
	}

	public override void onAttackComplete(BaseSkeletonAnimation animation_in){
		if(animation_in.skeletonAnimation.AnimationName == "hit"){
			base.onAttackComplete(animation_in);
		}else{
			// Any finished attack animation other than "hit" means the poison attack, and it ends
			// in death.
			death();
		}
	}

	override protected void death(){
		eventSounds.ReceiveEvent("enemy_mute");
		base.death();
		if(isPoison){
			deadAnimName = "dead2";
			eventSounds.ReceiveEvent("enemy_mute");
			isActive = true;
			// The enemy is saved as "dead_not_used_2", so configurate reloads it as a clickable
			// corpse.
			state = "dead_not_used_2";
			if(!isMissedLastHit)Character.getInstance().poisoned();
			changeState("dead2", false);
			checkClickZone(false);	
			switchClickZone(clickZoneDead);
			NotificationCenter.getI.postNotification("checkRoomsAroundForLock", transform.parent.parent.gameObject);
		}
	}

}
