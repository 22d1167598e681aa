/*
 * Enemy whose attack has a 40-in-101 chance to be a double-damage "attack_2". Otherwise it does a
 * plain attack at its base damage.
 */
using System;
using UnityEngine;

public class EnemyFour : BaseEnemy{

	private int hardDamagePercents = 40;
	private float nativeDamage;

	public EnemyFour(){}

	public override void configurate(DbObject DbObject_in, bool isKnownRoom){
		base.configurate(DbObject_in, isKnownRoom);
		if(!isKnownRoom)return;
		initialize();
		nativeDamage = damage;
	}


	public override void attack (bool isNative = true){
		var rnd = new System.Random();
		if(rnd.Next(0,101) < hardDamagePercents){
			damage = nativeDamage * 2;
			changeState("attack_2", true);
			eventSounds.ReceiveEvent(enemyType + "_hit2");
			base.attack (false);
		}else{
			damage = nativeDamage;
			base.attack(true);
		}
	}


}
