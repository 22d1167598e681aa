/*
 * Drives one enemy in a room: it loads its stats from enemy data, keeps its clickable collider and
 * cursor in step with its state, and plays its animations, sounds and shadow effects. Players
 * reach it through mouse callbacks into action, which either asks the fight UI to start an attack
 * or, once the enemy is dead, hands out its drop. Combat runs through notifications: attack and
 * attacked start animations, and animation handlers post the follow-up messages when a hit lands
 * or an animation ends. The state string moves a living enemy to "dead_not_used" on death and to
 * "dead" once it has been looted.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class BaseEnemy : BaseInteractiveComponent 
{
	/// <summary>
	/// Raised by sendEventAboutDeath after the fight notification, with this enemy as the argument.
	/// </summary>
	public event Action<BaseEnemy> onDeath_evnt;
	/// <summary>
	/// Private and only ever set to true, so CharacterChangeWeapon re-equips the hero's weapon at
	/// most once per enemy.
	/// </summary>
	private bool isShowWeapon = false;
	public float initiative = 1; 
	/// <summary>
	/// Full health after the stream and difficulty scaling in addConfigFromBase; EnemyEight divides
	/// current health by it to pick its phase.
	/// </summary>
	public float baseHealth = 0;
	/// <summary>
	/// Kept to one decimal place by attacked; reaching zero or below triggers death.
	/// </summary>
	public float health = 0;
	public float damage = 10;
	public int exp;
	public bool isCanAttackNow = true;
	/// <summary>
	/// Set by attack and attacked, and cleared by idle or endAttackAfterZero; while it is true,
	/// action won't open the zone selection UI.
	/// </summary>
	public bool isInAttackNow = false;

	/// <summary>
	/// Starts as the object's name; EnemyEight replaces it with its own zone-set names.
	/// </summary>
	public string zoneName = "";

	public bool isDead = false;
	public bool isMissedLastHit = false;

	protected BaseSkeletonAnimation animationGraphix;

	/// <summary>
	/// When true, the hero stays locked after the shadow shrink finishes instead of being released.
	/// </summary>
	public bool toLockHeroAfterDeath = false;

    protected DropGeneragor dropGenerator;

	protected bool isCorrectedScaleX = false;

	private bool isInitialized = false;

	/// <summary>
	/// Animation name that the hover handlers darken and restore; it stays empty until the enemy
	/// dies or is configured as dead, and while empty hovering does nothing.
	/// </summary>
	public string deadAnimName = string.Empty;

	/// <summary>
	/// Parallel arrays with one entry per hit zone, filled by checkZones with one to three entries
	/// of matching length.
	/// </summary>
	public float[] zonesPercents;
	public float[] zonesDamageMods;
	public string enemyType;
	protected EventSounds eventSounds;
	protected CharacterEffectsManager effectsManager;
	/// <summary>
	/// Template colliders kept inactive; switchClickZone copies their size and center onto the
	/// enemy's own collider.
	/// </summary>
	protected BoxCollider clickZoneAttack;
	protected BoxCollider clickZoneDead;

    void Awake()
    {
        zoneName = transform.name;
    }

    /// <summary>
    /// The flag is set before any work so that the nested configurate call at the end, which calls
    /// back into initialize, returns at once instead of recursing.
    /// </summary>
    protected virtual void initialize()
    {
		if (isInitialized)
		{
			return;
		}

		isInitialized = true;

        addConfigFromBase();
        
		// Requires an "effects" child carrying a CharacterEffectsManager and an
		// EnemyAnimsAssistant on this object; if either is missing, this throws.
		effectsManager =  base.transform.FindChild("effects").GetComponent<CharacterEffectsManager>();
		animationGraphix = gameObject.GetComponent<EnemyAnimsAssistant>().mainAnimation;
		animationGraphix.gameObject.SetActive(true);

		animationGraphix.randomSkin();

        
        dropGenerator = (DropGeneragor)GetComponent(typeof(DropGeneragor));

		createHoverHighlights();
        createClickZone();
		eventSounds = GetComponent<EventSounds>();

        configurate(dbObj, true);
    }

    /// <summary>
    /// Stats are looked up by the GameObject name, so that name must match an entry in the enemy
    /// data. Example: base_health 100, a stream modifier of 1.5 and a difficulty factor of 1.2 give
    /// 100 → 150 → 180, rounded to a whole number by Convert.ToInt32.
    /// </summary>
    private void addConfigFromBase()
    {
		DbObject enemyData = EnemiesManager.getI.getEnemyDataByName(name);
		
		baseHealth = Convert.ToInt32(enemyData.getDataValue("base_health"));
		
		if (LivestreamGlobal.getI.isConnected)
		{
			baseHealth *= LivestreamGlobal.getI.enemiesHealthModification;
		}
		
		baseHealth = Convert.ToInt32(baseHealth * SavesManager.getI.currentDifficultyKoeff);
		// Every load starts the enemy at full health.
		health = baseHealth;
		damage = Convert.ToInt32(enemyData.getDataValue("damage"));
		exp = Convert.ToInt32(enemyData.getDataValue("exp"));
		// The type is also the object name; it serves as the prefix for sound event names.
		enemyType = name;
    }

    protected override void createHoverHighlights()
    {

    }

    /// <summary>
    /// Sets the cursor to attack and hides both template zones, because the enemy's own collider is
    /// what receives the clicks.
    /// </summary>
    protected override  void createClickZone()
    {
        base.createClickZone();

        clickZone.cursorState = "attack";

		clickZoneAttack = transform.FindChild("touchzone_attack").GetComponent<BoxCollider>();
		clickZoneAttack.gameObject.SetActive(false);
		clickZoneDead = transform.FindChild("touchzone_dead").GetComponent<BoxCollider>();
		clickZoneDead.gameObject.SetActive(false);
    }

    /// <summary>
    /// With no argument, the own collider is disabled, so the enemy can't be clicked or hovered.
    /// Given a template, the own collider takes its size and center and is enabled again. Example:
    /// configurate first disables it, then passes clickZoneAttack for a live enemy.
    /// </summary>
    protected virtual void switchClickZone(BoxCollider newClickZone_in = null)
	{
	    if (newClickZone_in == null)
	    {
	        GetComponent<BoxCollider>().enabled = false;
	    }
	    else
	    {
	        BoxCollider clickZone = GetComponent<BoxCollider>();
	        clickZone.size = newClickZone_in.size;
	        clickZone.center = newClickZone_in.center;
	        clickZone.enabled = true;
	    }
        
	}

	/// <summary>
	/// Unity calls this on release over the enemy's collider; the click is ignored unless the
	/// object is both active and checked.
	/// </summary>
	void OnMouseUp()
	{

		if (!isActive || !isChecked)
		{
			return;
		}

        action();
    }

    void OnMouseEnter()
    {
        onHoverOver();
    }

    void OnMouseExit()
    {
        onHoverOut();
    }

    /// <summary>
    /// Only an unlooted corpse reacts: its dead animation is swapped for the "_dark" variant and
    /// restarted.
    /// </summary>
    protected override void onHoverOver()
    {
		if (!isActive) return;
		

		if (state == "dead_not_used"  ||  state == "dead_not_used_2")
		{
			if (deadAnimName != string.Empty)
            {
				animationGraphix.getSkeletonAnimation().AnimationName = deadAnimName + "_dark";
				animationGraphix.getSkeletonAnimation().Reset();
            }
		}
    }

    /// <summary>
    /// Restores the plain dead animation for any dead enemy, so leaving the hover undoes
    /// onHoverOver.
    /// </summary>
    protected override  void onHoverOut()
    {
        
		if (!isActive)
        {
            return;
        }

		if (isDead && deadAnimName != string.Empty)
        {
            animationGraphix.getSkeletonAnimation().AnimationName = deadAnimName;
			animationGraphix.getSkeletonAnimation().Reset();
        }
    }
    
    /// <summary>
    /// Clears the hero's pending weapon-out event and, if the hero isn't ready to attack, re-equips
    /// the current weapon.
    /// </summary>
    protected void CharacterChangeWeapon()
    {
        if (Character.getInstance() != null)
        {
            Character.getInstance().ClearWeaponOutEvent();

            if (!Character.getInstance().IsReadyForAttack && !isShowWeapon)
            {
                isShowWeapon = true;

                Character.getInstance().changeWeapon(Character.getInstance().weaponsControl.currentWeaponName);
            }
        }
    }

	/// <summary>
	/// Builds the enemy's state from its stored record. The collider is first disabled, then
	/// enabled again with the template that fits the state, and the enemy ends up asleep. An
	/// unlooted corpse ("dead_not_used") stays active with the dead click zone; a looted one
	/// ("dead") is made non-active and keeps its collider disabled. Both dead states destroy the
	/// shadow object if there is one.
	/// </summary>
	public override void  configurate(DbObject DbObject_in, bool isKnownRoom)
	{
		base.configurate(DbObject_in, isKnownRoom);
		
		initialize();
		switchClickZone();

		switch (state)
		{
		case "live":
			switchClickZone(clickZoneAttack);
			break;

		case "dead_not_used": 
			switchClickZone(clickZoneDead);
			isDead = true;
			isActive = true;
			animationGraphix.getSkeletonAnimation().loop = false;
			if (animationGraphix.connectedAnimation != null)
			{
				GameObject.Destroy(animationGraphix.connectedAnimation.gameObject);
			}
			deadAnimName = "dead";
			animationGraphix.getSkeletonAnimation().AnimationName = "dead";
			// The non-looping dead animation is set to a time of currentGameplaySpeed rather than
			// played from its start.
			animationGraphix.getSkeletonAnimation().skeleton.Time = 1 * EnemiesManager.getI.currentGameplaySpeed;
			break;

		case "dead":
			nonActive();
			deadAnimName = "dead";
			isDead = true;
			isActive = false;
			animationGraphix.getSkeletonAnimation().loop = false;
			animationGraphix.getSkeletonAnimation().AnimationName = "dead";
			if (animationGraphix.connectedAnimation != null)
			{
				GameObject.Destroy(animationGraphix.connectedAnimation.gameObject);
			}
			animationGraphix.getSkeletonAnimation().skeleton.Time = 1 * EnemiesManager.getI.currentGameplaySpeed;
			break;
		}

		checkIcon();
        // Mirrors the enemy only on the first call per object; see flipX.
        flipX(false);

        NotificationCenter.getI.postNotification("refreshIconForItem",this.gameObject);

		shadowScale = animationGraphix.connectedAnimation.transform.localScale.x;

		checkZones();

		// Every configured enemy starts asleep, and waking it goes through sleep(false).
		sleep(true);
    }

	float shadowScale;

	/// <summary>
	/// Zones are read as a prefix. A zero zone 2 percent leaves one zone and ignores zone 3, and a
	/// zero zone 3 percent leaves two. Example: percents 70, 30, 0 give zonesPercents {70, 30}.
	/// </summary>
	private  void checkZones()
	{
		DbObject enemyData = EnemiesManager.getI.getEnemyDataByName(name);

		float zone1Percent = float.Parse(enemyData.getDataValue("zone_1_prcnt"));
		float zone1Mod = float.Parse(enemyData.getDataValue("zone_1_koeff"));
		float zone2Percent = float.Parse(enemyData.getDataValue("zone_2_prcnt"));
		float zone2Mod = float.Parse(enemyData.getDataValue("zone_2_koeff"));
		float zone3Percent = float.Parse(enemyData.getDataValue("zone_3_prcnt"));
		float zone3Mod = float.Parse(enemyData.getDataValue("zone_3_koeff"));

		if (zone2Percent != 0)
		{
			if (zone3Percent != 0)
			{
				zonesPercents = new float[]{zone1Percent, zone2Percent, zone3Percent};
				zonesDamageMods = new float[]{zone1Mod, zone2Mod, zone3Mod};
			}
			else
			{
				zonesPercents = new float[]{zone1Percent, zone2Percent};
				zonesDamageMods = new float[]{zone1Mod, zone2Mod};
			}
		}
		else
		{
			zonesPercents = new float[]{zone1Percent};
			zonesDamageMods = new float[]{zone1Mod};
		}
	}

	/// <summary>
	/// Appends the suffix once while dead; initialize re-enters configurate, so this runs twice on
	/// the first configuration.
	/// </summary>
	private void checkIcon()
	{
		
		if (isDead && !(GetComponent<RoomObject>().iconName ?? string.Empty).EndsWith("_dead"))
        {
            GetComponent<RoomObject>().iconName += "_dead";
        }
	}

    /// <summary>
    /// Clears the attack flag and returns to the idle animation; the attack, hurt and wake-up paths
    /// all end here.
    /// </summary>
    public virtual void idle()
	{
		isInAttackNow = false;

		changeState("idle");
	}
    
    /// <summary>
    /// A living enemy reacts only when the hero is ready to attack, while a corpse only needs to be
    /// checked and active. For a living enemy with isSight, the zone UI opens unless an attack or
    /// fight iteration is running; without isSight the attack starts directly. For a corpse, the
    /// drop is given and the enemy becomes inactive.
    /// </summary>
    public override void action()
    {
        if (!isDead)
		{
            if (!Character.getInstance().isReadyForAttack)
			{
				return;
			}
		}

		if (!isChecked)
		{
			return;
		}

		if (!isActive)
		{
			return;
		}


        if (!isDead)
        {

            if (Character.getInstance().isSight)
            {
                if (!isInAttackNow && !Character.getInstance().fightingManager.fightingIterationIsInProgress)
                {
                    NotificationCenter.getI.postNotification("showZonesAttackUI", this);
                }
            }
            else
            {
                NotificationCenter.getI.postNotification("beginAttack", this);
            }
        }
        else
        {
            getDrop();

			isActive = false;

			// Looting turns an unlooted corpse into its looted state, sets the hand cursor and
			// disables the collider. The "_2" pair does the same with the "dead2" animation.
			if (state == "dead_not_used")
			{
				state = "dead";
				deadAnimName = "dead";
				nonActive();
				checkClickZone();
				switchClickZone();
			}

			if (state == "dead_not_used_2")
			{
				state = "dead_2";
				deadAnimName = "dead2";
				nonActive();
				checkClickZone();
				switchClickZone();
			}
        }
    }

    public virtual void getDrop()
    {
		GetComponent<DropGeneragor>().getDrop("NOTHING");
    }

	
	/// <summary>
	/// Cancels a pending miss timeout so it can't clear isInAttackNow in the middle of an attack.
	/// Passing isNative as false leaves the animation and sound to the caller, as EnemyEight does
	/// for its second attack.
	/// </summary>
	public virtual void attack(bool isNative = true)
    {
		CancelInvoke("endAttackAfterZero");

        isInAttackNow = true;


		if (isNative)
		{
        	changeState("attack");

			eventSounds.ReceiveEvent(enemyType + "_hit");
		}




		if (!isDead)
		{
			// Removing before adding keeps onAttackMoment subscribed only once, even if attack is
			// called again before it fires.
			animationGraphix.onAnimationEvent_evnt -= onAttackMoment;
			animationGraphix.onAnimationEvent_evnt += onAttackMoment;
		}
        animationGraphix.onAnimationFinished_evnt += onAttackComplete;
    }


	/// <summary>
	/// Maps a state to its animation. "attack" plays "hit" and "attack_2" plays "hit2"; hurt,
	/// attack, attack_2 and death are forced not to loop, and idle also sends the idle sound. Any
	/// other name plays as given, with the caller's loop flag.
	/// </summary>
	public virtual void changeState(string stateName, bool isLoopAnimation = true)
    {
		string animName = stateName;

		switch (stateName)
		{
		case "idle": 
			eventSounds.ReceiveEvent(enemyType + "_idle");
			break;

		case "hurt": 
			isLoopAnimation = false;
			break;

		case "attack": 
			animName = "hit";
			isLoopAnimation = false;
			break;

		case "attack_2": 
			animName = "hit2";
			isLoopAnimation = false;
			break;

		case "death": 
			animName = "death";
			isLoopAnimation = false;
			break;
		}

        animationGraphix.changeAnimation(animName, isLoopAnimation);
       
    }

    /// <summary>
    /// Fired by the attack animation's event; it unsubscribes itself first, so one attack posts one
    /// EnemyAttackMoment.
    /// </summary>
    protected void onAttackMoment(string eventText_in)
    {
        animationGraphix.onAnimationEvent_evnt -= onAttackMoment;
        NotificationCenter.getI.postNotification("EnemyAttackMoment", this);
	}

    /// <summary>
    /// Runs when the attack animation ends: it announces the end of the iteration, returns to idle,
    /// then calls the endAttackItaration hook.
    /// </summary>
    public virtual void onAttackComplete(BaseSkeletonAnimation animation_in)
    {
        animationGraphix.onAnimationFinished_evnt -= onAttackComplete;

		NotificationCenter.getI.postNotification("enemyAttackIterationIsOver", this);

		idle();

		endAttackItaration();
    }



	//------------------------------------------------------------------------------------------


    public virtual bool attacked(float damage_in)
	{
		// Applies a hit and returns whether it killed the enemy. A positive hit plays the hurt
		// animation, and onAttackedByHeroComplete posts EnemyGetDamageIsEnded when it finishes.
		// Zero or negative damage posts the same message after a 0.5 s invoke.
		CancelInvoke("endAttackAfterZero");

		isInAttackNow = true;

        health -= damage_in;
        // Rounds to one decimal: 57.37 becomes ToInt32(573.7) = 574, then 57.4.
        health = Convert.ToInt32(health * 10) / 10f;

        addAttackedDamageText(damage_in);
        
		if (health <= 0)
		{
			death();
		}
		else
		{
			if (damage_in > 0)
			{
				effectsManager.playEffect("blood_in_fight_1");
				changeState("hurt");

				animationGraphix.onAnimationFinished_evnt += onAttackedByHeroComplete;

				eventSounds.ReceiveEvent(enemyType + "_hurt");
			}
			else
			{
				Invoke("endAttackAfterZero", 0.5f);
			}
		}

		return isDead;
    }

	/// <summary>
	/// Delayed end of a miss; attack, attacked and sleep cancel it, so a stale timer can't fire
	/// over a newer action.
	/// </summary>
	private void endAttackAfterZero()
	{
		NotificationCenter.getI.postNotification("EnemyGetDamageIsEnded", this);

		isInAttackNow = false;
	}

    /// <summary>
    /// Fires when the hurt animation ends; it returns to idle and tells the fight that the damage
    /// step is done.
    /// </summary>
    public virtual void onAttackedByHeroComplete(BaseSkeletonAnimation animationGraphix_in)
    {
		idle();
        animationGraphix.onAnimationFinished_evnt -= onAttackedByHeroComplete;
		
        NotificationCenter.getI.postNotification("EnemyGetDamageIsEnded", this);
    }

    /// <summary>
    /// Locks the hero's movement, stops running coroutines and attack handlers, starts the shadow
    /// shrink, plays the death animation and marks the corpse unlooted.
    /// </summary>
    protected virtual void death()
    {
		if (Character.getInstance().model.current_weapon == "hands")
		{
			SelvolioAchievementsManager.getI.achievementUnlocked("achievement_1");
		}

		if (Character.getInstance().fightingManager.isFirstPunch && enemyType == "enemy_3")
		{
			SelvolioAchievementsManager.getI.achievementUnlocked("achievement_10");
		}


		NotificationCenter.getI.postNotification("removeEnemyUI",this);

		isActive = false;

		Character.getInstance().isLockedForMoving = true;
		StopAllCoroutines();



        // Both the movement unlock at the end of shadowToSmall and the afterDeath step depend on a
        // shadow object being present.
        if (animationGraphix.connectedAnimation != null)
        {
            StartCoroutine("shadowToSmall");
        }

		// Drops pending attack handlers so a half-played attack can't post its moment or
		// completion after death.
		animationGraphix.onAnimationEvent_evnt -= onAttackMoment;
        animationGraphix.onAnimationFinished_evnt -= onAttackComplete;

		health = 0;
		isDead = true;
		changeState("death");


		
		postEventAboutDeath();

		state = "dead_not_used";

		if (animationGraphix.connectedAnimation != null)
		{
			animationGraphix.onAnimationFinished_evnt += afterDeath;
		}

		eventSounds.ReceiveEvent(enemyType + "_death");
    }
	
	/// <summary>
	/// The fight notification goes out before the C# event; overrides can change either step.
	/// </summary>
	protected virtual void postEventAboutDeath()
	{
		NotificationCenter.getI.postNotification("EnemyDeathInFight", this);

		sendEventAboutDeath();
	}

	protected virtual void sendEventAboutDeath()
	{
		if (onDeath_evnt != null)
		{
			onDeath_evnt(this);
		}
	}

	/// <summary>
	/// Runs once the death animation finishes. The corpse becomes clickable again with the dead
	/// click zone and hand cursor, the kill is reported to quests and to the room, and experience
	/// is granted.
	/// </summary>
	protected virtual void afterDeath(BaseSkeletonAnimation animation_in)
    {
        isActive = true;

        dropGenerator.enabled = true;


		checkClickZone();
		switchClickZone(clickZoneDead);

		QuestsManager.getI.enemyKilled(this);

		animationGraphix.onAnimationFinished_evnt -= afterDeath;

		// Expects the enemy to sit two levels below the object that receives the room lock check.
		NotificationCenter.getI.postNotification("checkRoomsAroundForLock", transform.parent.parent.gameObject);

		deadAnimName = "dead";

		ExperienceManager.getI.addExperience(exp);



    }

    /// <summary>
    /// Shrinks the shadow's x and y by 1% per frame until x reaches 75% of its starting value;
    /// 0.99^29 ≈ 0.747, so this takes about 29 frames. It then removes the shadow if the enemy is
    /// dead and releases the hero unless toLockHeroAfterDeath is set.
    /// </summary>
    IEnumerator shadowToSmall()
    {
		float scaleXBefore = animationGraphix.connectedAnimation.transform.localScale.x;
        for ( ; ; )
		{
			animationGraphix.connectedAnimation.transform.localScale = new Vector3(animationGraphix.connectedAnimation.transform.localScale.x * 0.99f, animationGraphix.connectedAnimation.transform.localScale.y * 0.99f, animationGraphix.connectedAnimation.transform.localScale.z);

			if (animationGraphix.connectedAnimation.transform.localScale.x <= scaleXBefore * 0.75f)
			{
				break;
			}
        	// Unity resumes the coroutine on the next frame for any value that isn't a
        	// YieldInstruction; the delta time value itself isn't used.
        	yield return Time.deltaTime;
		}

		if (isDead)
		{
			Destroy(animationGraphix.connectedAnimation.gameObject);
		}
		

		if (!toLockHeroAfterDeath)
		{
			Character.getInstance().isLockedForMoving = false;
		}
    }

	/// <summary>
	/// Grows a shrunken shadow back: it is snapped to 0.75 and scaled up 1% per frame until y
	/// reaches 1, which takes about 29 frames since 0.75 × 1.01^29 ≈ 1.002. A shadow already at
	/// full height is left alone.
	/// </summary>
	IEnumerator shadowToBig()
	{
		if (animationGraphix.connectedAnimation.transform.localScale.y < 1)
		{
			animationGraphix.connectedAnimation.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
			
			for (;;)
			{
				animationGraphix.connectedAnimation.transform.localScale = new Vector3(animationGraphix.connectedAnimation.transform.localScale.x * 1.01f, animationGraphix.connectedAnimation.transform.localScale.y * 1.01f, animationGraphix.connectedAnimation.transform.localScale.z);

				if (animationGraphix.connectedAnimation.transform.localScale.y >= 1)
				{
					break;
				}
				yield return Time.deltaTime;
			}
		}
	}

	/// <summary>
	/// Runs at most once per object. An enemy whose grandparent's name contains "left" gets a
	/// mirrored x scale; any other enemy keeps its scale.
	/// </summary>
	public void flipX(bool isFlip)
	{
		if (isCorrectedScaleX)
		{
			return;
		}

		isCorrectedScaleX = true;

		if (transform.parent.parent.name.Contains("left"))
		{
			gameObject.transform.localScale = new Vector3(-1, 1 , 1);
		}
	}

	/// <summary>
	/// Spawns a floating label under the "UI" object at the enemy's position. It shows the
	/// localized miss text for zero damage, or "-" followed by the amount otherwise.
	/// </summary>
	protected void addAttackedDamageText(float damage_in)
	{
		GameObject DamageText = Instantiate(Resources.Load("UI/attack/damage_text")) as GameObject;
		tk2dTextMesh textLabel = DamageText.transform.FindChild("text").GetComponent<tk2dTextMesh>();
		if (damage_in == 0)
		{
			textLabel.text = LanguageManager.Instance.GetTextValue("miss");
		}
		else
		{
			textLabel.text = "-" + damage_in;
		}
		// Commit rebuilds the tk2d mesh so the new text shows.
		textLabel.Commit();
	
		DamageText.transform.parent = GameObject.Find("UI").transform;
		DamageText.transform.position = this.transform.position;
		// Keeps the local x and y that come from the world placement and sets local z to 0.
		DamageText.transform.localPosition = new Vector3(DamageText.transform.localPosition.x, DamageText.transform.localPosition.y);
		
    }

	/// <summary>
	/// Puts the enemy to sleep or wakes it. Asleep, its click zone is off, its animation is paused,
	/// its shadow is shrunk to 0.75 and hidden, and its sounds are muted. Awake, the shadow grows
	/// back, animations resume and the enemy goes idle. A dead enemy only updates its click zone
	/// and skips base.sleep; if it is put to sleep while the hero is moving, its shadow is removed.
	/// </summary>
	public override void sleep(bool isSleep_in = false)
    {
        initialize();

		CancelInvoke("endAttackAfterZero");

		checkClickZone(isSleep_in);

		if (isDead)
		{
			if (Character.getInstance().pathfinder.isMoving && isSleep_in)
			{
				StopCoroutine("shadowToSmall");
				if (animationGraphix.connectedAnimation != null)
				{
					GameObject.Destroy(animationGraphix.connectedAnimation.gameObject);
				}
			}
			return;
		}

		base.sleep(isSleep_in);
		

        if (isSleep_in)
        {
            animationGraphix.pause();
			animationGraphix.connectedAnimation.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);

            if (animationGraphix.connectedAnimation != null && animationGraphix.connectedAnimation.gameObject.activeInHierarchy)
            {
				animationGraphix.connectedAnimation.getSkeletonAnimation().enabled = false;
                animationGraphix.connectedAnimation.gameObject.SetActive(false);
            }

			eventSounds.ReceiveEvent("enemy_mute");
        }
        else
        {
			// Stopping first keeps only one grow coroutine running.
			StopCoroutine("shadowToBig");
			StartCoroutine("shadowToBig");

			animationGraphix.getSkeletonAnimation().enabled = true;
			animationGraphix.play();
			
			if (animationGraphix.connectedAnimation != null && !isDead)
            {
				animationGraphix.connectedAnimation.gameObject.SetActive(true);
				animationGraphix.connectedAnimation.getSkeletonAnimation().enabled = true;
            }
            idle();
        }
	}

	/// <summary>
	/// The collider reacts only while the enemy is active and awake; the cursor shows a hand over a
	/// corpse and the attack cursor otherwise.
	/// </summary>
	protected void checkClickZone(bool isSleep = false)
	{
		clickZone.isActive = (isActive && !isSleep)?true:false;
		if (isDead)
		{
			clickZone.cursorState = "hand";
		}
		else
		{
			clickZone.cursorState = "attack";
		}
	}

	/// <summary>
	/// Hook called at the end of onAttackComplete; it is empty here.
	/// </summary>
	public virtual void endAttackItaration()
	{
		
	}

	/// <summary>
	/// Uses the same floating-label placement as addAttackedDamageText, with arbitrary text and a
	/// different prefab.
	/// </summary>
	public void addInfoText(string text_in)
	{
		
		GameObject infoText = Instantiate(Resources.Load("UI/pc/ui_pc_info_text")) as GameObject;
		tk2dTextMesh textLabel = infoText.transform.FindChild("text").GetComponent<tk2dTextMesh>();
		textLabel.text = text_in;
		textLabel.Commit();

		infoText.transform.parent = GameObject.Find("UI").transform;
		infoText.transform.position = this.transform.position;
		infoText.transform.localPosition = new Vector3(infoText.transform.localPosition.x, infoText.transform.localPosition.y);
	}
}
