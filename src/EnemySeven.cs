/*
 * Enemy whose first idle plays "appearance" once before normal idling. Each finished first attack
 * has a 30-in-101 chance to chain one "attack_2" at 1.5 times damage. attackPhase stops a
 * follow-up from chaining another.
 */
using System;
using UnityEngine;

public class EnemySeven : BaseEnemy {

	private System.Random rnd = new System.Random();

	private int attackPhase;
	private float nativeDamage;
	private bool isKnown;

	public EnemySeven(){}

	public override void configurate(DbObject DbObject_in, bool isKnownRoom){
		base.configurate(DbObject_in, isKnownRoom);
		if(!isKnownRoom)return;
		initialize();
		nativeDamage = damage;
	}

	private void onKnown(Spine.AnimationState state, int trackIndex){
		isKnown = true;
		animationGraphix.getSkeletonAnimation().state.End -= onKnown;
		changeState("idle", true);
	}

	public override void attack (bool isNative = true){
		if(isNative){
			damage = nativeDamage;
			base.attack(true);
		}else{
			damage = nativeDamage * 1.5f;
			changeState("attack_2", true);
			eventSounds.ReceiveEvent(enemyType + "_hit2");
			base.attack (false);
		}
	}

	public override void onAttackComplete (BaseSkeletonAnimation animation_in){
		// The handler is removed before a possible follow-up, so the base completion runs only
		// once per chain.
		animationGraphix.onAnimationFinished_evnt -= onAttackComplete;
		if(attackPhase == 0 && rnd.Next(0,101) < 30){
			attackPhase = 1;
			attack(false);
		}else{
			attackPhase = 0;
			base.onAttackComplete (animation_in);
		}
	}

	public override void idle(){
		if(!isKnown){
			changeState("appearance", false);
			animationGraphix.getSkeletonAnimation().state.End += onKnown;
		}else{
			base.idle();
		}
	}

}
