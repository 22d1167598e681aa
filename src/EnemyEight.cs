/*
 * Enemy with two health phases. Above half health it uses one zone set; at or below half it
 * switches to a wounded set with halved damage and wounded animations. On its first idle it plays
 * an appearance animation and becomes attackable only when that animation ends. Idle animations
 * don't loop, and each end re-enters changeState, which sometimes picks a rarer idle. A second
 * kind of attack deals double damage.
 */
using UnityEngine;


using System;
using System.Linq;
using Random = System.Random;
using Spine;

public class EnemyEight : BaseEnemy
{
	private bool wasUniqueIdle = false;
	private int uniqueIdleChance = 20;
	private int attackPhase = 0;
	private float nativeDamage;
	private bool isKnown = false;
    private Random rnd = new Random();

    /// <summary>
    /// nativeDamage is recorded only for known rooms; it is the base from which attack and the
    /// wounded phase derive damage.
    /// </summary>
    public  override void configurate(DbObject DbObject_in, bool isKnownRoom)
	{
		base.configurate(DbObject_in, isKnownRoom);

		if (isKnownRoom)
		{
			initialize();
		}
		else
		{
			return;
		}

        nativeDamage = damage;
    }

	/// <summary>
	/// Spine end-of-animation handler for the appearance animation; it runs once, then unsubscribes
	/// and switches to idle.
	/// </summary>
	private void onKnown(Spine.AnimationState state, int trackIndex)
	{

		switchClickZone(clickZoneAttack);

		isKnown = true;
		
		animationGraphix.getSkeletonAnimation().state.End -= onKnown;
		
		changeState("idle");
	}

    public override void idle()
    {
        checkCurrentAttackZone();

		if (!isKnown)
        { 
			eventSounds.ReceiveEvent("enemy_8_appearance");

			changeState("appearance", false);


			animationGraphix.getSkeletonAnimation().state.End += onKnown;
        }
        else
        {
            base.idle();
        }

		
    }

    /// <summary>
    /// Example: baseHealth 200 and health 100 give 0.5, which is not above half, so the wounded set
    /// is chosen and damage drops to half of nativeDamage. The zone-name check keeps this branch
    /// from repeating while already wounded.
    /// </summary>
    private void checkCurrentAttackZone()
    {
        if (health / baseHealth > 0.5f)
        {
            zoneName = "enemy_8_1";
            zonesPercents = new[] { 60f, 50f };
            zonesDamageMods = new[] { 0.6f, 0.7f };
        }
        else if(zoneName!= "enemy_8_2")
        {
            zoneName = "enemy_8_2";
            zonesPercents = new[] { 40f, 50f };
            zonesDamageMods = new[] { 1.5f, 0.7f };
            damage = nativeDamage / 2;
        }
    }

    /// <summary>
    /// Unlike the base version, health isn't rounded and a miss ends the damage step at once. The
    /// phase is rechecked before the hurt animation so that animation can already use the wounded
    /// variant.
    /// </summary>
    public override bool attacked(float damage_in)
    {
        health -= damage_in;

        addAttackedDamageText(damage_in);

        if (health <= 0)
        {
            death();
        }
        else
        {
            if (damage_in > 0)
            {
                checkCurrentAttackZone();
                effectsManager.playEffect("blood_in_fight_1");
                changeState("hurt");

                animationGraphix.onAnimationFinished_evnt += onAttackedByHeroComplete;

				eventSounds.ReceiveEvent(enemyType + "_hurt");
            }
            else
            {
				NotificationCenter.getI.postNotification("EnemyGetDamageIsEnded", this);
            }
        }

        return isDead;
    }

    /// <summary>
    /// Second attack: with nativeDamage 10, damage becomes 20. This branch plays "attack_2" itself,
    /// and base.attack(false) skips the base hit animation and sound.
    /// </summary>
    public override void attack(bool isNative = true)
    {
        if (isNative)
        {
            damage = nativeDamage;
            base.attack();
        }
        else
        {
            damage = nativeDamage * 2;


            changeState("attack_2");

			eventSounds.ReceiveEvent(enemyType + "_hit2");


            base.attack(false);
        }
    }
	
    public override void changeState(string stateName, bool isLoopAnimation = true)
    {
        // rnd.Next(0, 101) yields 0 to 100, so the rare idle is picked 20 times in 101; right
        // after it plays, plain idle is forced.
        if (stateName == "idle"  ||  stateName == "idle2")
        {
            if (!wasUniqueIdle)
            {
                if (rnd.Next(0, 101) < uniqueIdleChance)
                {
                    stateName = "idle2";
                    wasUniqueIdle = true;
                }
                else
                {
                    stateName = "idle";
                    wasUniqueIdle = false;
                }
            }
            else
            {
                stateName = "idle";
                wasUniqueIdle = false;
            }

            isLoopAnimation = false;
        }

		// In the wounded phase, the first change plays the "wounded" transition in place of the
		// requested state. Later changes are prefixed instead, so "attack" becomes "wounded_hit".
		if (zoneName == "enemy_8_2"  &&  stateName != "wounded"  &&  stateName != "dead")
        {
			if (animationGraphix.getSkeletonAnimation().AnimationName != null && !(animationGraphix.getSkeletonAnimation().AnimationName.Contains("wounded")))
            {
                stateName = "wounded";

				eventSounds.ReceiveEvent("enemy_8_wounded");
            }
            else
            {
                if (stateName == "idle2")
                {
                    stateName = "idle";

					eventSounds.ReceiveEvent("enemy_8_wounded_idle");
                }

                if (stateName == "attack")
                {
					eventSounds.ReceiveEvent("enemy_8_wounded_hit");

                    stateName = "hit";
                }

                

                stateName = "wounded_" + stateName;

                if (stateName == "wounded_death")
                {
                    isLoopAnimation = false;

					eventSounds.ReceiveEvent("enemy_8_wounded_death");
                }
            }
            
        }

		// Unsubscribing before every change and subscribing only for idle names stops the end of
		// an idle from restarting idle after a different animation.
		animationGraphix.skeletonAnimation.state.End -= onIdleEnded;


        base.changeState(stateName, isLoopAnimation);

		if (stateName.Contains("idle"))
		{
			animationGraphix.skeletonAnimation.state.End += onIdleEnded;
		}
    }


	private void onIdleEnded(Spine.AnimationState state, int trackIndex)
	{
		changeState("idle");
	}
	
	public override void sleep(bool isSleep_in)
	{
		base.sleep(isSleep_in);

		// On waking, the phase is rechecked from current health.
		if (!isSleep_in)
        {
            checkCurrentAttackZone();
        }
    }
}
