using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The hero's fight loop. A click on a living enemy ("beginAttack") starts an exchange: the hero
/// swings (attackEnemyNow_evnt), his blow lands at "HeroAttackMoment", and once the enemy has taken
/// it ("EnemyGetDamageIsEnded") or died ("EnemyDeathInFight") every living enemy of the room that
/// may strike this turn attacks in turn ("EnemyAttackMoment" lands the blow,
/// "enemyAttackIterationIsOver" passes to the next). The exchanges go on until the hero dies (the
/// hero's own stats check), every enemy is dead, or the hero runs ("heroWantToRunFromEnemy": the
/// enemies get one last strike at his back and the fight is over).
/// Each blow of the hero hits one of the enemy's body zones, picked at random: the zone's percent
/// plus the hero's accuracy is the hit chance, and a hit takes a roll in the weapon's damage range
/// (WeaponsChecker, from the hero's specs) times the zone's factor. Dexterity lets the hero dodge,
/// speed lets him strike first when he comes to enemies.
/// </summary>
public class FightingManager : MonoBehaviour
{
	public event Action<BaseEnemy> attackEnemyNow_evnt;

	public bool fightingIsBegin;
	public bool fightingIterationIsInProgress;
	public bool isFirstPunch;
	/// <summary>
	/// When false, one enemy death does not end the fight (a creature is about to appear).
	/// </summary>
	public bool isCheck = true;
	public ArrayList currentEnemies = new ArrayList();

	private BaseEnemy target;
	private BaseEnemy attacker;
	private List<BaseEnemy> enemiesTurn = new List<BaseEnemy>();
	private bool isEnemiesTurn;
	private bool isLastStrike;
	private bool isStruckAtBack;
	private Character character;
	private System.Random rnd = new System.Random();

	public void configurate()
	{
		character = GetComponent<Character>();

		NotificationCenter.getI.addCallback("beginAttack", beginAttack);
		NotificationCenter.getI.addCallback("HeroAttackMoment", heroAttackMoment);
		NotificationCenter.getI.addCallback("EnemyGetDamageIsEnded", enemyGetDamageIsEnded);
		NotificationCenter.getI.addCallback("EnemyDeathInFight", enemyDeathInFight);
		NotificationCenter.getI.addCallback("EnemyAttackMoment", enemyAttackMoment);
		NotificationCenter.getI.addCallback("enemyAttackIterationIsOver", enemyAttackIterationIsOver);
		NotificationCenter.getI.addCallback("heroWantToRunFromEnemy", heroWantToRunFromEnemy);
		NotificationCenter.getI.addCallback("noEnemyInRoom", noEnemyInRoom);
	}

	/// <summary>
	/// The hero comes to enemies: unless his speed lets him strike first, they attack at once.
	/// </summary>
	public void checkEnemiesAttackFirst()
	{
		if (fightingIterationIsInProgress || livingEnemies().Count == 0)
			return;

		if (rnd.Next(0, 100) < spec("speed") * spec("speed_factor"))
			return;

		beginFight();
		fightingIterationIsInProgress = true;
		startEnemiesTurn();
	}

	private void beginFight()
	{
		if (fightingIsBegin)
			return;

		fightingIsBegin = true;
		isFirstPunch = true;
		isCheck = true;
	}

	private void beginAttack(UnityEngine.Object sender_in)
	{
		BaseEnemy enemy = sender_in as BaseEnemy;
		if (fightingIterationIsInProgress || enemy == null || enemy.isDead || character.model.health <= 0)
			return;

		beginFight();
		fightingIterationIsInProgress = true;
		target = enemy;
		// A creature that appeared during the fight (EnemySecond's) is fought like the others.
		if (!currentEnemies.Contains(enemy))
			currentEnemies.Add(enemy);

		if (attackEnemyNow_evnt != null)
			attackEnemyNow_evnt(enemy);
	}

	/// <summary>
	/// The hero's blow lands on a random zone of the target: a hit takes the weapon's damage times
	/// the zone's factor (and the livestream's bonus), a miss takes 0.
	/// </summary>
	private void heroAttackMoment(UnityEngine.Object sender_in)
	{
		if (target == null)
			return;

		int zone = rnd.Next(0, target.zonesPercents.Length);
		float hitChance = target.zonesPercents[zone] + spec("accuracy") * spec("accuracy_factor");
		float damage = 0f;
		if (rnd.Next(0, 100) < hitChance)
		{
			Dictionary<string, string> weaponDamage = WeaponsChecker.getI.getDamageForWeapon(character.weaponsControl.currentWeaponName);
			float min = float.Parse(weaponDamage["damage_min"]);
			float max = float.Parse(weaponDamage["damage_max"]);
			damage = (min + (float)rnd.NextDouble() * (max - min)) * target.zonesDamageMods[zone];
			// On a livestream the viewers who typed the fight code (damageKoeff, 0-1) add up to
			// the configured extra damage.
			if (LivestreamGlobal.getI.isConnected)
				damage *= 1 + LivestreamGlobal.getI.damageKoeff * LivestreamGlobal.getI.heroDamageExtraModification;
			damage = Convert.ToInt32(damage * 10) / 10f;
		}
		// An enemy killed by this blow still sees it as the fight's first punch.
		target.attacked(damage);
		isFirstPunch = false;
	}

	private void enemyGetDamageIsEnded(UnityEngine.Object sender_in)
	{
		if (sender_in != target)
			return;

		target = null;
		startEnemiesTurn();
	}

	private void enemyDeathInFight(UnityEngine.Object sender_in)
	{
		BaseEnemy enemy = sender_in as BaseEnemy;
		if (enemy == target)
			target = null;
		enemiesTurn.Remove(enemy);
		bool isCreatureComing = !isCheck;
		isCheck = true;

		if (livingEnemies().Count == 0)
		{
			if (isCreatureComing)
				// A creature takes the dead one's place; the fight goes on with it.
				fightingIterationIsInProgress = false;
			else
				endFight();
		}
		else if (!isEnemiesTurn)
		{
			isEnemiesTurn = true;
			enemiesTurn = livingEnemies();
			StartCoroutine(nextEnemyAttackAfterDeath());
		}
		else if (enemy == attacker)
		{
			// It died of its own strike: the next one strikes.
			StartCoroutine(nextEnemyAttackAfterDeath());
		}
	}

	/// <summary>
	/// Right after a death the room puts its living enemies to sleep and wakes them (idle), which
	/// would cut short a strike begun at once: the next one strikes a frame later.
	/// </summary>
	private IEnumerator nextEnemyAttackAfterDeath()
	{
		yield return null;
		if (isEnemiesTurn)
			nextEnemyAttack();
	}

	private void startEnemiesTurn()
	{
		isEnemiesTurn = true;
		enemiesTurn = livingEnemies();
		nextEnemyAttack();
	}

	/// <summary>
	/// The next enemy of the turn strikes; one that may not strike this turn rests and may strike
	/// next turn. With nobody left the hero's turn begins.
	/// </summary>
	private void nextEnemyAttack()
	{
		while (enemiesTurn.Count > 0)
		{
			BaseEnemy enemy = enemiesTurn[0];
			enemiesTurn.RemoveAt(0);
			if (enemy.isDead)
				continue;
			if (!enemy.isCanAttackNow)
			{
				enemy.isCanAttackNow = true;
				continue;
			}
			attacker = enemy;
			enemy.attack();
			return;
		}

		attacker = null;
		isEnemiesTurn = false;
		fightingIterationIsInProgress = false;
		if (isLastStrike)
		{
			isLastStrike = false;
			// Nobody struck: the hero goes on at once.
			if (!isStruckAtBack)
				character.afterAttacked();
		}
	}

	/// <summary>
	/// An enemy's blow lands: the hero dodges it by his dexterity or takes its damage.
	/// </summary>
	private void enemyAttackMoment(UnityEngine.Object sender_in)
	{
		BaseEnemy enemy = sender_in as BaseEnemy;
		if (enemy == null)
			return;

		if (isLastStrike)
			isStruckAtBack = true;
		enemy.isMissedLastHit = rnd.Next(0, 100) < spec("dexterity") * spec("dexterity_factor");
		character.attacked(enemy.isMissedLastHit ? 0f : enemy.damage);
	}

	private void enemyAttackIterationIsOver(UnityEngine.Object sender_in)
	{
		if (!isEnemiesTurn)
			return;

		if (character.model.health <= 0)
		{
			isEnemiesTurn = false;
			return;
		}
		nextEnemyAttack();
	}

	/// <summary>
	/// The hero turns to run: the enemies strike at his back once, then the fight is over and he
	/// walks away (Character goes on once struck).
	/// </summary>
	private void heroWantToRunFromEnemy(UnityEngine.Object sender_in)
	{
		target = null;
		fightingIsBegin = false;
		isLastStrike = true;
		isStruckAtBack = false;
		if (!isEnemiesTurn)
		{
			fightingIterationIsInProgress = true;
			startEnemiesTurn();
		}
	}

	/// <summary>
	/// The room was left or emptied (a fleeing enemy): nothing is fought any longer.
	/// </summary>
	private void noEnemyInRoom(UnityEngine.Object sender_in)
	{
		stopExchange();
		isLastStrike = false;
		currentEnemies = new ArrayList();
	}

	private void endFight()
	{
		stopExchange();
		if (fightingIsBegin)
			character.fightingIsEnded();
	}

	private void stopExchange()
	{
		target = null;
		enemiesTurn.Clear();
		isEnemiesTurn = false;
		fightingIterationIsInProgress = false;
	}

	private List<BaseEnemy> livingEnemies()
	{
		List<BaseEnemy> result = new List<BaseEnemy>();
		if (currentEnemies == null)
			return result;
		foreach (BaseEnemy enemy in currentEnemies)
		{
			if (enemy != null && !enemy.isDead)
				result.Add(enemy);
		}
		return result;
	}

	private float spec(string name)
	{
		return float.Parse(character.model.getSpecs().getDataValue(name));
	}
}
