/*
 * Drives the player character: it moves the character between rooms, switches its animations and
 * weapons, runs its side of combat and hunger, and shows floating text over it. Awake wires the
 * sibling components: Pathfinder reports direction, floor and arrival through callbacks, and
 * FightingManager signals when to strike. It also registers NotificationCenter listeners, so most
 * behaviour runs as reactions to posted events rather than per-frame updates. changeState turns a
 * state name into an animation, a sound and weapon visibility, and nearly every flow ends by
 * calling it. Several handlers subscribe to an animation or weapon event and remove themselves
 * when it fires, which chains the attack, hurt and weapon steps.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

/// <summary>
/// Класс, описывающий поведение текущего связанного с игроком персонажа - отвечает за перемещение, переключение анимаций,
/// смену оружия и остальные функции.
/// </summary>
public class Character : MonoBehaviour
{
	/// <summary>
	/// Состояние персонажа (анимации).
	/// </summary>
	public enum ActionState
	{
		/// <summary>
		/// changeState turns its string argument into one of these members with Enum.Parse, so
		/// every name passed there must match a member exactly.
		/// </summary>
		none,
		idle,
		walk,
		walk_stairs_down,
		walk_stairs_up,
		hit,
		hurt,
		death_hungry,
		death_battle,
		
		Count
	}

	[HideInInspector]
	public Pathfinder pathfinder;														// Объект главного персонажа для поиска пути.
	/// <summary>
	/// goToRoom ignores clicks while this is set. It is set when fleeing or when an enemy room is
	/// entered during movement, and cleared on arrival outside a fight or when a delayed flight
	/// starts.
	/// </summary>
	public bool isLockedForMoving;														// Перемещение заблокированно.
	[HideInInspector]
	public BaseSkeletonAnimation animationGraphix;										// Анимация главного персонажа.
	public WeaponsControl weaponsControl;												// Управление оружием.
	[HideInInspector]
	public FightingManager fightingManager;												// Объект, управляющий боем.
	/// <summary>
	/// Set by weaponIsChanged once the weapon is drawn, and cleared by every walking state and by
	/// weaponIsOut. In idle near an enemy it decides between redrawing the weapon and playing the
	/// weapon-typed idle.
	/// </summary>
	public bool isReadyForAttack;														// Состояние готовности атаковать.
	/// <summary>
	/// Set by showWeapon. Cleared when walking off through goToRoom and after the weapon is put
	/// away in weaponIsOut.
	/// </summary>
	public bool isNearEnemy;															// Персонаж находится рядом с противником.
	public bool isNearBoss;																// Состояние наличия босса.
	/// <summary>
	/// changeState, heroAttackIsEnded and noEnemyInRoom return at once while this is true.
	/// </summary>
	private bool isDeath;																// Состояние смерти.
	/// <summary>
	/// Full name of the last animation played. It may carry a weapon-type prefix, so showWeapon
	/// tests it with Contains("idle") rather than equality.
	/// </summary>
	private string currentState = string.Empty;											// Текущая анимация персонажа.
	private System.Object currentArea;													// Местоположение персонажа.
	public DbObject takedInventoryItem;													// Инвентарный объект.
	public EventSounds eventSounds;														// Звук при перемещении и действиях. 
	public bool firstRoomFlag;															// Флаг первой комнаты.
	[HideInInspector]
	public bool isSight;
	/// <summary>
	/// Holds either "gameplay" or "fighting", so the music event is sent only when the track
	/// actually changes.
	/// </summary>
	public string currentGlobalTrack = "gameplay";
	/// <summary>
	/// Filled lazily by the model property. Several methods read _model directly, so they rely on
	/// model having been read first, which Awake does.
	/// </summary>
	private CharacterData _model;														// Данные модели персонажа.
	public Talker talker;																// Объект, осуществляющий связь с диалоговым окном.
	private CharacterEffectsManager effectsManager;										// Объект, управляющий эффектами персонажа.
	/// <summary>
	/// Counts consecutive zero-damage hits against the hero. Any hit that deals damage resets it.
	/// </summary>
	private int enemyMissedCounter;			
	private static Character _instance;
	/// <summary>
	/// Возвращает состояние готовности персонажа к атаке.
	/// </summary>
	public bool IsReadyForAttack { get { return isReadyForAttack; } set { isReadyForAttack = value; } }
	

	/// <summary>
	/// Only eat draws from this generator.
	/// </summary>
	private System.Random rnd = new System.Random();
	/// <summary>
	/// Возвращает модель данных игрока.
	/// </summary>
	public CharacterData model
	{
		// The first read calls configurate on the CharacterData component and caches the result
		// for all later reads.
		get
		{
			if (_model == null)
				_model = GetComponent<CharacterData>().configurate();

			return _model;
		}
	}
	
	/// <summary>
	/// Returns false only when the local y is above -21240 and the floor is "Home" or has a numeric
	/// suffix above 0. "floor_" is six characters, so "floor_3" gives Substring(6) "3", 3 &gt; 0,
	/// and the result is false; "floor_0" gives true. hunge repeats the same test to gate its
	/// drains.
	/// </summary>
	public bool IsLockHP
	{
		get
		{
			if (transform.localPosition.y > -21240)
			{
				if (_model.floor_name == "Home" || int.Parse(_model.floor_name.Substring(6)) > 0)
				{
					return false;
				}
			}
			return true;
		}
	}

	/// <summary>
	/// Looks the object up by the scene name "Character" and caches its component. If nothing is
	/// found it returns null and tries again on the next call.
	/// </summary>
	public static Character getInstance() {
		if (_instance == null) {
			GameObject o = GameObject.Find("Character");
			if(o != null) _instance = GameObject.Find("Character").GetComponent<Character>();
		}

		return _instance;
	}

	/// <summary>
	/// Reads only the cache, so it stays true until getInstance has found the object.
	/// </summary>
	public static bool IsNull {
		get {
			return _instance == null;
		}
	}
	private ActionState state;														// Состояние Enum анимации.
	private string missText = string.Empty;
	private string expText = string.Empty;
	public ActionState State
	{
		set { state = value; }
		get { return state; }
	}

	/// <summary>
	/// Stops afterAttacked from scheduling heroCanGoAfterRunningFromEnemies more than once while a
	/// flight is pending.
	/// </summary>
	private bool isGoAfterRunnning;													// Убегает герой.

	/// <summary>
	/// Each of these prefabs is loaded from Resources on first use and then reused.
	/// </summary>
	private UnityEngine.Object damageTextItemPrefab = null;
	private UnityEngine.Object textItemInfoPrefab = null;
	private UnityEngine.Object lostItemPrefab = null;

	/// <summary>
	/// Подготовительная функция Unity
	/// </summary>
	private void Awake()
	{
		// Задаём: объект анимации главного персонажа, WeaponsControl, помощник данных о оружии, состояние оружия,
		animationGraphix = transform.FindChild("main").GetComponent<BaseSkeletonAnimation>();
		// The weapon control is configured with the animation object found just above, so that
		// lookup has to come first. Reading model here also fills _model before the pathfinder
		// callbacks and other methods use it directly.
		weaponsControl = this.gameObject.GetComponent<WeaponsControl>();
		weaponsControl.configurate(animationGraphix, model.current_weapon);
		fightingManager = this.gameObject.GetComponent<FightingManager>();
		fightingManager.configurate();
		//пути 
		pathfinder = GetComponent<Pathfinder>();
		pathfinder.checkFlipX += checkFlipX;
		pathfinder.checkYDirection += checkYDirection;
		pathfinder.onMovingEnded += onMovingEnded;
		pathfinder.checkFloorAndWaypoint += checkFloorAndWaypoint;
		// gameplaySpeedChanged later updates this copy together with the model's value.
		pathfinder.moveSpeed = model.moveSpeed;

		talker = GetComponent<Talker>();
		effectsManager = transform.FindChild("effects").GetComponent<CharacterEffectsManager>();
		
		eventSounds = GetComponent<EventSounds>();
		
		// Listeners are registered before the stats post below, so checkStats is already attached
		// when it is posted.
		addListeners();
		// вывод информации
		NotificationCenter.getI.postNotification("updateCharacterStats", this);
	}
	
	/// <summary>
	/// Функция Unity, вызываемая перед первым кадром.
	/// </summary>
	private void Start()
	{
		weaponsControl.Clear();
		if (SettingsManager.getI.passivePerk == "PASSIVE_PERK_10")
		{
			eventSounds.ReceiveEvent("gameplay_PASSIVE_PERK_10");
		}
		else
		{
			eventSounds.ReceiveEvent("gameplay");
		}

		// isNearEnemy is false at this point, so the plain idle animation plays.
		changeState("idle");
		
		// Проверить комнату левая?
		if (model.room_name.Contains("left")) {
			animationGraphix.changeFlipX(true);
		}

		GetComponent<BoxCollider>().enabled = true;
		
		checkShadowMasks();

		// The connected animation stays hidden until enemyInRoom starts shadowToBig.
		animationGraphix.connectedAnimation.gameObject.SetActive(false);
		
		Debug.Log("doctor_wear_taked = " + PlayerPrefs.GetString("doctor_wear_taked"));

		// The stored preference is compared as the literal string "True".
		if (PlayerPrefs.GetString("doctor_wear_taked") == "True")
		{
			animationGraphix.changeSkin("med");
		}
	}
	
	/// <summary>
	/// Вызов слушателей
	/// </summary>
	private void addListeners()
	{
		// Each callback is keyed by an event name that other objects post. The FightingManager
		// event below starts each strike through attack.
		NotificationCenter.getI.addCallback("areaClicked", goToRoom);
		NotificationCenter.getI.addCallback("enemyInRoom", enemyInRoom);
		NotificationCenter.getI.addCallback("noEnemyInRoom", noEnemyInRoom);
		NotificationCenter.getI.addCallback("hungerIteration", hungeIteration);
		NotificationCenter.getI.addCallback("liftIteration", liftIteration);
		NotificationCenter.getI.addCallback("weaponChangedByChanger", weaponChangedByChanger);
		NotificationCenter.getI.addCallback("updateCharacterStats", checkStats);
		NotificationCenter.getI.addCallback("clickedLockedRoom", lockedRoomClicked);
		NotificationCenter.getI.addCallback("gameplaySpeedChanged", gameplaySpeedChanged);
		NotificationCenter.getI.addCallback("newExperienceLevel", newLevelText);

		fightingManager.attackEnemyNow_evnt += attack;
	}
	
	/// <summary>
	/// Переход в выбранную комнату.
	/// </summary>
	/// <param name="inArea">Место, куда направляется герой.</param>
	private void goToRoom(System.Object inArea)
	{
		if (isLockedForMoving) return;
		// With this passive perk active, room clicks are ignored for the whole fight.
		if (SettingsManager.getI.passivePerk == "PASSIVE_PERK_1" && fightingManager.fightingIsBegin) return;

		clearShadowMasks();
		//во время боя герой убегает от противников
		if (fightingManager.fightingIsBegin)
		{
			Debug.Log("go away");
			isLockedForMoving = true;
			isReadyForAttack = false;

			pathfinder.currentArea = inArea;

			NotificationCenter.getI.postNotification("heroWantToRunFromEnemy", this);
			NotificationCenter.getI.postNotification("heroAttackIsEnded", this);
			// Turns the hero to face away from the current side.
			animationGraphix.changeFlipX(!animationGraphix.isFlippedX);
			NotificationCenter.getI.postNotification("showBagButton", this);
			return;
		}
		else
		{
			GameObject area = inArea as GameObject;
			
			// If no path is found, nothing changes: no walk, no music switch, no door.
			if (!pathfinder.findPath(inArea))
				return;
			
			walk();
			
			// Leaving the room drops the enemy flag and returns the music to the gameplay track if
			// a fight track was playing.
			isNearEnemy = false;
			if (currentGlobalTrack == "fighting")
			{
				if (SettingsManager.getI.passivePerk == "PASSIVE_PERK_10")
				{
					eventSounds.ReceiveEvent("gameplay_PASSIVE_PERK_10");
				}
				else
				{
					eventSounds.ReceiveEvent("gameplay");
				}
				currentGlobalTrack = "gameplay";
			}
			
			NotificationCenter.getI.postNotification("hideWeaponsChanger", this);
			
			// The checks run left, right, then Home, and a later match overwrites an earlier one,
			// so "Home" wins if a name contains several of these words.
			string direction = string.Empty;
			if (model.room_name.Contains("left"))
			{
				direction = "left_trigger";
			}
			if (model.room_name.Contains("right"))
			{
				direction = "right_trigger";
			}
			if (model.room_name.Contains("Home"))
			{
				direction = "home_trigger";
			}
			//открываем дверь комнаты, из которой уходит персонаж
			if (direction != string.Empty)
			{
				// The door is reached through two parents up, then the floor named in the model,
				// then the trigger child. It is opened only if the trigger reports the character
				// as inside.
				RoomTrigger roomTrigger =
					transform.parent.parent.FindChild(model.floor_name).FindChild(direction).GetComponent<RoomTrigger>();
				if (roomTrigger.charIsHere)
				{
					roomTrigger.openDoor();
				}
			}
		}
	}
	
	/// <summary>
	/// Герой может начинать убегать от противников
	/// </summary>
	private void heroCanGoAfterRunningFromEnemies()
	{
		isLockedForMoving = false;
		// goToRoom chooses its branch again from fightingIsBegin. currentArea is cleared only
		// after that call returns.
		goToRoom(pathfinder.currentArea);
		pathfinder.currentArea = null;
		
		isGoAfterRunnning = false;
	}
	
	/// <summary>
	/// Проверить X поворота персонажа
	/// </summary>
	/// <param name="newFlipX">Новый X</param>
	public void checkFlipX(bool newFlipX)
	{
		// Меняем поворот, если он отличается от текущего
		if (newFlipX != animationGraphix.isFlippedX)
			animationGraphix.changeFlipX(newFlipX);
	}
	
	/// <summary>
	/// Проверяем Y-направление движения для смены анимации
	/// </summary>
	/// <param name="directionY">Направление по Y.</param>
	private void checkYDirection(int directionY)
	{
		// Выбираем анимацию движения
		string s_newAnimation = string.Empty;
		// 0 maps to flat walking, 1 to walking up stairs and -1 to walking down stairs.
		switch (directionY)
		{
		case 0:
			s_newAnimation = "walk";
			break;
		case 1:
			s_newAnimation = "walk_stairs_up";
			break;
		case -1:
			s_newAnimation = "walk_stairs_down";
			break;
		}
		
		// Проверяем имя текущей анимации
		if (s_newAnimation != animationGraphix.skeletonAnimation.AnimationName)
			changeState(s_newAnimation);
	}

	/// <summary>
	/// Проверить этаж и комнату
	/// </summary>
	/// <param name="floorWaypointInfo">Информация об этаже и комнате.</param>
	private void checkFloorAndWaypoint(Dictionary<string, string> floorWaypointInfo)
	{
		// Writes _model directly. Pathfinder reports each floor change here, and reaching
		// "floor_50" unlocks an achievement.
		_model.floor_name = floorWaypointInfo["floorName"];
		_model.room_name = floorWaypointInfo["roomName"];

		if(_model.floor_name == "floor_50") {
			SelvolioAchievementsManager.getI.achievementUnlocked("achievement_35");
		}
	}
	
	/// <summary>
	/// Окончание движения.
	/// </summary>
	/// <param name="pathfinder">Pathfinder</param>
	public void onMovingEnded(Pathfinder pathfinder = null)
	{
		// Movement is unlocked only outside a fight. Near an ordinary enemy, but not near a boss,
		// the enemies get to check whether they strike first.
		this.pathfinder.isMoving = false;
		
		if (!fightingManager.fightingIsBegin)
		{
			isLockedForMoving = false;
		}
		
		if (isNearEnemy && !isNearBoss)
			fightingManager.checkEnemiesAttackFirst();
		
		// If an enemy is near and no weapon is ready, this idle call starts the weapon draw
		// through the idle branch of changeState.
		changeState("idle");
		
		checkShadowMasks();
		
		NotificationCenter.getI.postNotification("characterComesToRoom", this);
		
		// Закрываем двери
		string direction = string.Empty;
		if (model.room_name.Contains("left"))
		{
			direction = "left_trigger";
		}
		if (model.room_name.Contains("right"))
		{
			direction = "right_trigger";
		}
		if (model.room_name.Contains("Home"))
		{
			direction = "home_trigger";
		}
		if (direction != string.Empty)
			transform.parent.parent.FindChild(model.floor_name).FindChild(direction).GetComponent<RoomTrigger>().closeDoor(false);

		// Example: a name with "center" and none of left/right/Home skips the door close above,
		// then gets "hall_trigger" here for the charHere call.
		if (model.room_name.Contains("center"))
			direction = "hall_trigger";
		// The room trigger is told the character left it only when no enemy is near.
		if (direction != string.Empty && !isNearEnemy)
			transform.parent.parent.FindChild(model.floor_name).FindChild(direction).GetComponent<RoomTrigger>().charHere(false);
		
		if (model.room_name.Contains("center"))
			checkFlipX(false);
	}
	
	/// <summary>
	/// Switches off every child under "shadow_masks", and checkShadowMasks then turns one back on.
	/// </summary>
	public void clearShadowMasks()
	{
		for(int i = 0; i < transform.FindChild("shadow_masks").childCount;i++) {
			transform.FindChild("shadow_masks").GetChild(i).gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Включение маски тени текущей комнаты.
	/// </summary>
	private void checkShadowMasks()
	{
		// The mask is chosen from the name of the current waypoint's parent, testing left, then
		// right, then center. If none match, every mask stays off.
		clearShadowMasks();
		
		if (pathfinder.currentWayPoint.transform.parent.name.Contains("left"))
		{
			transform.FindChild("shadow_masks").FindChild("left_room_mask").gameObject.SetActive(true);
		}
		else if (pathfinder.currentWayPoint.transform.parent.name.Contains("right"))
		{
			transform.FindChild("shadow_masks").FindChild("right_room_mask").gameObject.SetActive(true);
		}
		else if (pathfinder.currentWayPoint.transform.parent.name.Contains("center"))
		{
			transform.FindChild("shadow_masks").FindChild("center_room_mask").gameObject.SetActive(true);
		}
	}
	
	/// <summary>
	/// Устанавливаем текущую точку пути
	/// </summary>
	/// <param name="inPoint">Точка пути (WayPoint).</param>
	public void setCurrentWayPoint(GameObject inPoint)
	{
		pathfinder.currentWayPoint = inPoint;
	}
	
	/// <summary>
	/// Переход в состояние ходьбы.
	/// </summary>
	public void walk()
	{
		changeState("walk");
	}
	
	/// <summary>
	/// Меняем состояние
	/// </summary>
	/// <param name="stateName">Имя состояния.</param>
	public void changeState(string stateName, bool isHard_in = false)
	{
		if (isDeath)
		{
			return;
		}
		
		bool loop = true;
		string newAnimationName = stateName;
		string newName = string.Empty;
		
		State = (ActionState)Enum.Parse(typeof(ActionState), stateName);
		switch (State)
		{
		case ActionState.idle:
			eventSounds.ReceiveEvent("hero_idle");

			// When not yet ready, this returns without playing anything. After the weapon change,
			// weaponIsChanged sets readiness and calls idle again, and this branch then plays
			// weaponType + "_idle".
			if (isNearEnemy)
			{
				if (!IsReadyForAttack)
				{
					changeWeapon(weaponsControl.currentWeaponName);
					return;
				}
				else
				{
					if (!IsReadyForAttack)
					{
						weaponsControl.hideWeapon();
					}
					newName = weaponsControl.currentWeaponType + "_";
					newAnimationName = newName + "idle";
				}
			}
			break;
		case ActionState.walk:
			// Each walking state hides the weapon and clears readiness. Its sound is sent only
			// when entering it from another state, not on every direction callback.
			IsReadyForAttack = false;
			weaponsControl.hideWeapon();
			if (currentState != "walk")
			{
				eventSounds.ReceiveEvent("hero_walk");
			}
			break;
		case ActionState.walk_stairs_down:
			IsReadyForAttack = false;
			weaponsControl.hideWeapon();
			if (currentState != "walk_stairs_down")
			{
				eventSounds.ReceiveEvent("hero_walk_down");
			}
			break;
		case ActionState.walk_stairs_up:
			IsReadyForAttack = false;
			weaponsControl.hideWeapon();
			if (currentState != "walk_stairs_up")
			{
				eventSounds.ReceiveEvent("hero_walk_up");
			}
			break;
		case ActionState.hit:
			// The sound clip is "cold_hit" when the prefixed name contains "cold", otherwise the
			// prefixed name itself. For example, type X gives animation "X_hit" and sound
			// "hero_X_hit".
			string clipNameForSound = "cold_" + newAnimationName;
			newAnimationName = weaponsControl.currentWeaponType + "_" + newAnimationName;
			loop = false;
			if (!newAnimationName.Contains("cold"))
			{
			   clipNameForSound = newAnimationName;
			}
			
			eventSounds.ReceiveEvent("hero_" + clipNameForSound);
			break;
		case ActionState.hurt:
			// Removing the handler before adding it keeps repeated hurts from stacking
			// subscriptions. With no weapon type, the animation is plain "hurt".
			animationGraphix.onAnimationFinished_evnt -= hurtIsComplete;
			if (weaponsControl.currentWeaponType != string.Empty)
			{
				newName = weaponsControl.currentWeaponType + "_";
			}
			newAnimationName = newName + "hurt";
			loop = false;

			eventSounds.ReceiveEvent("hero_hurt");
			
			if (!isDeath)
			{
				animationGraphix.onAnimationFinished_evnt += hurtIsComplete;
			}
			break;
		case ActionState.death_hungry:
			loop = false;
			break;
		case ActionState.death_battle:
			loop = false;
			break;
		}
		
		animationGraphix.changeAnimation(newAnimationName, loop, isHard_in);
		currentState = newAnimationName;
	}
	
	/// <summary>
	/// One-shot handler: it unsubscribes itself and returns to idle when the hurt animation
	/// finishes.
	/// </summary>
	private void hurtIsComplete(BaseSkeletonAnimation animationGraphix_in)
	{
		animationGraphix.onAnimationFinished_evnt -= hurtIsComplete;
		
		changeState("idle");
	}
	
	/// <summary>
	/// Смена оружия из инвентаря.
	/// </summary>
	/// <param name="itemConfig_in">Инвентарный конфиг.</param>
	public void weaponChangedByInventory(Dictionary<string, string> itemConfig_in)
	{
		// Записываем оружие в модель игрока
		model.useWeapon(itemConfig_in);
		
		if (isNearEnemy)
		{
			weaponsControl.changeWeapon(itemConfig_in["name"]);
		}
		else
		{
			weaponsControl.currentWeaponName = itemConfig_in["name"];
		}
	}

	/// <summary>
	/// Сменить оружия по его названию
	/// </summary>
	/// <param name="weaponName_in">Название оружия.</param>
	public void changeWeapon(string weaponName_in)
	{
		model.current_weapon = weaponName_in;

		if (isNearEnemy)
		{
			weaponsControl.changeWeapon(weaponName_in);
			// The subscription is added after changeWeapon starts. weaponIsChanged removes it,
			// sets readiness and replays idle with the weapon-typed animation.
			weaponsControl.onWeaponIsChanged_evnt += weaponIsChanged;
		}
		else
		{
			weaponsControl.currentWeaponName = weaponName_in;
		}
	}

	private void weaponIsChanged(WeaponsControl weaponsControl_in)
	{
		weaponsControl.onWeaponIsChanged_evnt -= weaponIsChanged;

		isReadyForAttack = true;
		changeState("idle");
	}

	/// <summary>
	/// Принимает слушатель о наличии противника в комнате.
	/// </summary>
	/// <param name="areaObjects_in">Объект, в котором описывается конкретно где находится герой.</param>
	private void enemyInRoom(System.Object areaObjects_in)
	{
		// Entering an enemy room restarts the shadow growth, redirects a move that was heading to
		// another waypoint, and locks further clicks if still moving. It then draws the weapon,
		// hands the room's enemies to the FightingManager and switches to the fight music.
		Debug.Log("enemy in room");
		
		// The tutorial flag is read from the first row of the "settings" table.
		if ((DbManager.instance.fetch("settings")[0] as DbObject).getDataValue("tutorial") == "True" && SettingsManager.getI.letMeShowTutorial(2))
		{
			NotificationCenter.getI.postNotification("uiShowTutorialAttack", this);
		}
		
		// Both coroutines are stopped before the restart so that only one scales the shadow at a
		// time.
		StopCoroutine("shadowToSmall");
		StopCoroutine("shadowToBig");

		StartCoroutine("shadowToBig");
				
		model.floor_name = (areaObjects_in as AreaObjects).transform.parent.name;
		
		if (pathfinder.targetWayPoint != ((AreaObjects)areaObjects_in).transform.FindChild("waypoint") && pathfinder.isMoving)
		{
			Debug.Log("go to enemy room");
			goToRoom(((AreaObjects)areaObjects_in).gameObject);
		}

		if (pathfinder.isMoving)
		{
			isLockedForMoving = true;
		}
		
		showWeapon();
		NotificationCenter.getI.postNotification("showWeaponsChanger", this);
		
		fightingManager.currentEnemies = ((AreaObjects)areaObjects_in).enemies;
		
		if (currentGlobalTrack == "gameplay")
		{
			if (SettingsManager.getI.passivePerk == "PASSIVE_PERK_10")
			{
				eventSounds.ReceiveEvent("fighting_PASSIVE_PERK_10");
			}
			else
			{
				eventSounds.ReceiveEvent("fighting");
			}
			currentGlobalTrack = "fighting";
		}
		
		if (model.room_name.Contains("center"))
			checkFlipX(false);
	}

	/// <summary>
	/// Detaches weaponIsOut, which heroAttackIsEnded attaches before putting the weapon away.
	/// </summary>
	public void ClearWeaponOutEvent()
	{
		weaponsControl.onWeaponIsOutComplete_evnt -= weaponIsOut;
	}

	/// <summary>
	/// Отображение оружия. 
	/// </summary>
	public void showWeapon()
	{
		Debug.Log("showWeapon");
		
		// The flag is set first so that changeWeapon takes its animated branch. If the hero is
		// still walking, the draw happens later, when onMovingEnded calls idle.
		isNearEnemy = true;
		
		if (currentState.Contains("idle"))
		{
			changeWeapon(weaponsControl.currentWeaponName);
		}
	}
	
	/// <summary>
	/// Атака.
	/// </summary>
	/// <param name="enemy_in">Противник.</param>
	private void attack(BaseEnemy enemy_in)
	{
		// The attack chain has three steps: attack, then heroAttackMoment on the first animation
		// event, then attackEnd when the animation finishes. Each step removes its own
		// subscription.
		animationGraphix.onAnimationEvent_evnt += heroAttackMoment;
		
		changeState("hit");
	}
	
	/// <summary>
	/// Момент удара при атаке.
	/// </summary>
	/// <param name="animEventName_in">Имя события анимации.</param>
	private void heroAttackMoment(string animEventName_in)
	{
		// Any animation event counts as the strike moment, and only the first one is handled.
		animationGraphix.onAnimationEvent_evnt -= heroAttackMoment;
		
		NotificationCenter.getI.postNotification("HeroAttackMoment", this);
		
		animationGraphix.onAnimationFinished_evnt += attackEnd;
	}
	
	/// <summary>
	/// Конец атаки.
	/// </summary>
	/// <param name="anim_in">Анимация.</param>
	private void attackEnd(BaseSkeletonAnimation anim_in)
	{
		animationGraphix.onAnimationFinished_evnt -= attackEnd;
		
		// Returns to idle only while the fight continues. After fightingIsEnded, heroAttackIsEnded
		// handles the end instead.
		if (fightingManager.fightingIsBegin)
		{
			changeState("idle");
		}
	}
	
	/// <summary>
	/// Конец боя.
	/// </summary>
	public void fightingIsEnded()
	{
		fightingManager.fightingIsBegin = false;

		// attackEnd is swapped for heroAttackIsEnded, so the end of the current animation puts the
		// weapon away. The lock check is posted with the current floor's "room_center" object.
		animationGraphix.onAnimationFinished_evnt -= attackEnd;
		animationGraphix.onAnimationFinished_evnt += heroAttackIsEnded;
		
		NotificationCenter.getI.postNotification("hideWeaponsChanger", this);
		NotificationCenter.getI.postNotification("checkRoomsAroundForLock", transform.parent.parent.FindChild(model.floor_name).FindChild("room_center").gameObject);
	}
	
	private void heroAttackIsEnded(BaseSkeletonAnimation animation_in)
	{
		if (isDeath)
		{
			return;
		}
		
		animationGraphix.onAnimationFinished_evnt -= attackEnd;
		animationGraphix.onAnimationFinished_evnt -= heroAttackIsEnded;
		
		NotificationCenter.getI.postNotification("heroAttackIsEnded", this);
		
		// weaponIsOut is attached before outWeapon is called so that its completion is not missed.
		weaponsControl.onWeaponIsOutComplete_evnt += weaponIsOut;
		weaponsControl.outWeapon();
		
		if (currentGlobalTrack == "fighting")
		{
			if (SettingsManager.getI.passivePerk == "PASSIVE_PERK_10")
			{
				eventSounds.ReceiveEvent("gameplay_PASSIVE_PERK_10");
			}
			else
			{
				eventSounds.ReceiveEvent("gameplay");
			}
			currentGlobalTrack = "gameplay";
		}
	}

	private void weaponIsOut(WeaponsControl weaponsControl_in)
	{
		weaponsControl.onWeaponIsOutComplete_evnt -= weaponIsOut;
		
		// Both flags are cleared before idle, so the plain idle animation plays instead of a
		// redraw.
		isReadyForAttack = false;
		isNearEnemy = false;

		changeState("idle");
	}

	/// <summary>
	/// Слушатель когда атакован.
	/// </summary>
	/// <param name="damage_in">Повреждения.</param>
	public void attacked(float damage_in)
	{
		// The damage text is shown first. The stats post can reach checkStats, which loads the
		// death scene once health is 0 or below.
		addAttackedDamageText(damage_in);

		_model.health -= damage_in;

		NotificationCenter.getI.postNotification("updateCharacterStats", this);

		// Hurt plays only for nonzero damage while standing. A hit taken while moving changes
		// health but neither plays hurt nor resumes a flight.
		if (!isDeath && !pathfinder.isMoving)
		{
			if (damage_in != 0)
			{
				effectsManager.playEffect("blood_in_fight_1");
				changeState("hurt");
			}

			afterAttacked();
		}
	}

	/// <summary>
	/// Запускаетя если атакован.
	/// </summary>
	public void afterAttacked()
	{
		// A pending flight target is dropped if its area is locked, and in a center room the hero
		// turns to the flipped side. Otherwise the move is resumed once, 1 second later.
		if (pathfinder.currentArea != null)
		{
			if (((GameObject)pathfinder.currentArea).GetComponent<AreaClick>().isLocked)
			{
				if (model.room_name.Contains("center"))
					checkFlipX(true);
				pathfinder.currentArea = null;
			}
			else if (!isGoAfterRunnning)
			{
				isGoAfterRunnning = true;
				Invoke("heroCanGoAfterRunningFromEnemies", 1f);
			}
		}
	}
	
	/// <summary>
	/// Установка текста урона (то есть на сколько урона снизилась шкала жизни).
	/// </summary>
	/// <param name="damage_in">Повреждения.</param>
	private void addAttackedDamageText(float damage_in)
	{
		// Отсчёт урона каждый раз когда атакован (представлен в UI)
		
		if (missText == string.Empty)
		{
			// The localized strings are fetched once and then cached.
			missText = LanguageManager.Instance.GetTextValue("miss");
		}
		
		if (damageTextItemPrefab == null)
		{
			damageTextItemPrefab = Resources.Load("UI/attack/damage_text");
		}
		
		GameObject damageTextItem = Instantiate(damageTextItemPrefab) as GameObject;
		
		tk2dTextMesh text = damageTextItem.transform.FindChild("text").GetComponent<tk2dTextMesh>();
		
		// Three zero-damage hits in a row unlock the achievement. For example, hits of 0, 0, 5, 0
		// leave the counter at 1.
		if (damage_in == 0)
		{
			enemyMissedCounter++;
			if (enemyMissedCounter >= 3)
			{
				SelvolioAchievementsManager.getI.achievementUnlocked("achievement_29");
			}

			text.text = missText;
		}
		else
		{
			enemyMissedCounter = 0;

			text.text = "-" + damage_in.ToString();
		}
		
		text.Commit();
		
		damageTextItem.transform.parent = GameObject.Find("UI").transform;
		
		damageTextItem.transform.position = this.transform.position;
		// The world position is copied first. Rebuilding localPosition with two components then
		// sets the local z to 0.
		damageTextItem.transform.localPosition = new Vector3(damageTextItem.transform.localPosition.x, damageTextItem.transform.localPosition.y);
	}

	public void addExperienceText(int experienceNum_in)
	{
		if (expText == string.Empty)
		{
			expText = LanguageManager.Instance.GetTextValue("exp");
		}

		// For 15 points the text is "+15 " followed by the localized experience word.
		addInfoText("+" + experienceNum_in + " " + expText);
	}

	public void addInfoText(string text_in, bool isPoisoned = false)
	{
		if (textItemInfoPrefab == null)
		{
			textItemInfoPrefab = Resources.Load("UI/pc/ui_pc_info_text");
		}

		GameObject textItemInfo;
		// The poison variant loads its prefab on every call instead of caching it.
		if (isPoisoned)
		{
			textItemInfo = Instantiate(Resources.Load("UI/pc/ui_pc_poison_text")) as GameObject;
		}
		else
		{
			textItemInfo = Instantiate(textItemInfoPrefab) as GameObject;
		}
		
		tk2dTextMesh text = textItemInfo.transform.FindChild("text").GetComponent<tk2dTextMesh>();
		
		text.text = text_in;

		text.Commit();

		textItemInfo.transform.parent = GameObject.Find("UI").transform;
		
		textItemInfo.transform.position = transform.position;
		textItemInfo.transform.localPosition = new Vector3(textItemInfo.transform.localPosition.x, textItemInfo.transform.localPosition.y);
	}	

	public void addLostItemInfo(string identity)
	{
		if (lostItemPrefab == null)
		{
			lostItemPrefab = Resources.Load("UI/lost_item");
		}
		
		GameObject lostItemInfo = Instantiate(lostItemPrefab) as GameObject;

		tk2dSprite lostItemSprite = lostItemInfo.transform.FindChild("item").GetComponent<tk2dSprite>();
		lostItemSprite.SetSprite(identity);
		
		lostItemInfo.transform.parent = GameObject.Find("UI").transform;
		
		lostItemInfo.transform.position = transform.position;
		// The lost-item icon sits 40 units higher than the other floating texts.
		lostItemInfo.transform.localPosition = new Vector3(lostItemInfo.transform.localPosition.x, lostItemInfo.transform.localPosition.y + 40);

	}
	
	private void hungeIteration(System.Object sender_in)
	{
		hunge();
		NotificationCenter.getI.postNotification("updateCharacterStats", this);
	}
	
	/// <summary>
	/// Выдача голода.
	/// </summary>
	private void hunge()
	{
		// An active perk skips the whole tick when its state is a number above 90; "95" skips and
		// "90" continues. PASSIVE_PERK_2 halves every drain. With no food, PASSIVE_PERK_5 raises
		// the factor to 5.
		PerksManager.getI.characterPathIteration();
		if (SettingsManager.getI.activePerk == "ACTIVE_PERK_1"
			&& PerksManager.getI.getStateOfCurrentActivePerk() != "ready"
			&& Convert.ToInt32(PerksManager.getI.getStateOfCurrentActivePerk()) > 90)
		{
			return;
		}
		
		float mustHungeFactor = 1f;
		if (SettingsManager.getI.passivePerk == "PASSIVE_PERK_2")
		{
			mustHungeFactor = 0.5f;
		}

		if (_model.food == 0)
		{
			if (SettingsManager.getI.passivePerk == "PASSIVE_PERK_5")
			{
				mustHungeFactor = 5f;
			}
			
			if (transform.localPosition.y > -21240)
			{
				if (_model.floor_name == "Home" || int.Parse(_model.floor_name.Substring(6)) > 0)
				{
					// Example: with hungeFactor 2, hungeToHealthFactor 1.5 and factor 1, health
					// drops by 3 per tick. Every drain here is gated by the same position and
					// floor test as IsLockHP, while the clamps to 0 always run.
					_model.health -= _model.hungeFactor * _model.hungeToHealthFactor * mustHungeFactor;
				}
			}
			if (_model.health < 0)
			{
				_model.health = 0; 
			}
		}
		else
		{
			if (transform.localPosition.y > -21240)
			{
				if (_model.floor_name == "Home" || int.Parse(_model.floor_name.Substring(6)) > 0)
				{
					_model.food -= _model.hungeFactor * mustHungeFactor;
				}
			}
			if (_model.food < 0)
			{
				_model.food = 0; 
			}
		}
		
		if (_model.isPoison)
		{
			// Poison posts its own event each tick and removes 1 health under the same gate.
			NotificationCenter.getI.postNotification("poisonIteration", this);
			
			if (transform.localPosition.y > -21240)
			{
				if (_model.floor_name == "Home" || int.Parse(_model.floor_name.Substring(6)) > 0)
				{
					_model.health--;
				}
			}
			if (_model.health < 0)
			{
				_model.health = 0; 
			}
		}
	}

	/// <summary>
	/// Runs the same tick as hungeIteration but posts no stats update afterwards.
	/// </summary>
	private void liftIteration(System.Object sender_in)
	{
		hunge();
	}
	
	public void poisoned()
	{
		_model.isPoison = true;
		
		addInfoText(LanguageManager.Instance.GetTextValue("Poisoned!"), true);

		NotificationCenter.getI.postNotification("updateCharacterStats", this);
	}
	
	/// <summary>
	/// Сменить оружия.
	/// </summary>
	/// <param name="sender_in">Who.</param>
	private void weaponChangedByChanger(System.Object sender_in)
	{
		// Определяем, какой переключатель сменил оружие
		if (sender_in is UI_PC_WeaponsChanger)
		{
			UI_PC_WeaponsChanger weaponsChanger = sender_in as UI_PC_WeaponsChanger;
			changeWeapon(weaponsChanger.currentWeaponName);
		}
		else
		{
			WeaponsChanger weaponsChanger = sender_in as WeaponsChanger;
			changeWeapon(weaponsChanger.currentWeaponName);
		}
		
	}
	
	private void checkStats(System.Object sender_in)
	{
		// Health is clamped to 0 and the "Death" scene is loaded.
		if (model.health <= 0)
		{
			model.health = 0;
			death();
		}
	}

	/// <summary>
	/// Реализация смерти.
	/// </summary>
	private void death()
	{
		Application.LoadLevel("Death");
	}
	/// <summary>
	/// One-shot handler that unsubscribes itself and posts "death".
	/// </summary>
	private void onDeathAnimationCompleted(BaseSkeletonAnimation animation_in)
	{
		animationGraphix.onAnimationFinished_evnt -= onDeathAnimationCompleted;

		NotificationCenter.getI.postNotification("death", this);
	}
	
	/// <summary>
	/// Если комнаты заблокированы.
	/// </summary>
	/// <param name="sender_in">Who.</param>
	private void lockedRoomClicked(System.Object sender_in)
	{
		AreaClick p = sender_in as AreaClick;

		// Shows the area's problem text through the Talker, passing 4f as the second argument.
		talker.talk(p.problem, 4f);
	}
	
	public void eat(string identity_in, bool isPoison)
	{
		Dictionary<string,string> config = InventoryItemsConfigsBase.getI.getConfigForItem(identity_in);


		float energyAdd = float.Parse(config["energy"].ToString ());
		model.food += energyAdd;
		
		model.removeInventoryItem(identity_in);
		
		GetComponent<EventSounds>().ReceiveEvent("eat");
		
		// rnd.Next(0, 101) yields 0 to 100, so 25 of the 101 values take health away by the food
		// energy gained, keeping health at least 1.
		if (PerksManager.getI.passivePerk == "PASSIVE_PERK_2")
		{
			float probability = rnd.Next(0, 100 + 1);
			if (probability < 25)
			{
				_model.health -= energyAdd;
				if (_model.health <= 0) 
					_model.health = 1;
				
				NotificationCenter.getI.postNotification("updateCharacterStats", this);
				GetComponent<EventSounds>().ReceiveEvent("hero_hurt");
			}
		}
		
		if (isPoison)
		{
			// The poison penalty has no lower clamp; the stats post lets checkStats deal with
			// health at or below 0.
			_model.health -= 8;
			NotificationCenter.getI.postNotification("updateCharacterStats", this);
			GetComponent<EventSounds>().ReceiveEvent("hero_hurt");
		}
	}

	public void useMedical(string identity_in)
	{
		Dictionary<string, string> config = InventoryItemsConfigsBase.getI.getConfigForItem(identity_in);
		// The item's "health" value is converted to an integer and added to health.
		model.health += Convert.ToInt32(config["health"]);

		model.removeInventoryItem(identity_in);
		
		GetComponent<EventSounds>().ReceiveEvent("healthy");
	}
	
	private void gameplaySpeedChanged(System.Object sender_in)
	{
		// Example: a speed scale of 1.5 gives a move speed of 3, which is copied to the Pathfinder
		// too.
		model.moveSpeed = (sender_in as UI_PC_SpeedSwitcher).currentGameplaySpeedScale * 2;
		pathfinder.moveSpeed = model.moveSpeed;
	}
	
	/// <summary>
	/// Увеличение тени.
	/// </summary>
	private IEnumerator shadowToBig()
	{
		animationGraphix.connectedAnimation.gameObject.SetActive(true);
		
		if (animationGraphix.connectedAnimation.transform.localScale.y < 1f)
		{
			// Growth restarts at 0.75 while keeping the sign of x, so a flipped shadow stays
			// flipped. Each frame scales by 1.01 until y reaches 1, which takes 29 frames from
			// 0.75.
			float scaleX = animationGraphix.connectedAnimation.transform.localScale.x > 0 ? 0.75f : -0.75f;
			animationGraphix.connectedAnimation.transform.localScale = new Vector3(scaleX, 0.75f, 0.75f);
			
			while (true)
			{
				animationGraphix.connectedAnimation.transform.localScale = new Vector3(
					animationGraphix.connectedAnimation.transform.localScale.x * 1.01f,
					animationGraphix.connectedAnimation.transform.localScale.y * 1.01f,
					animationGraphix.connectedAnimation.transform.localScale.z);
				if (animationGraphix.connectedAnimation.transform.localScale.y >= 1)
				{
					break;
				}

				// Yielding a number only waits until the next frame.
				yield return Time.deltaTime;
			}
		}
	}

	/// <summary>
	/// Реализация если в комнате нет врагов.
	/// </summary>
	/// <param name="sender_in">Who.</param>
	private void noEnemyInRoom(System.Object sender_in)
	{
		if (isDeath)
		{
			return;
		}

		// Stopping both coroutines first keeps the grow and shrink loops from running together.
		StopCoroutine("shadowToBig");
		StopCoroutine("shadowToSmall");

		StartCoroutine("shadowToSmall");

		if ((DbManager.instance.fetch("settings")[0] as DbObject).getDataValue("tutorial") == "True" && SettingsManager.getI.letMeShowTutorial(0))
		{
			NotificationCenter.getI.postNotification("uiShowTutorialMarkers", this);
		}
	}
	
	/// <summary>
	/// Уменьшение тени.
	/// </summary>
	private IEnumerator shadowToSmall()
	{
		// Shrinks by 0.99 per frame until y is at most 0.75, which takes 29 frames from 1, then
		// hides the object. It does nothing if the object is already inactive.
		if (animationGraphix.connectedAnimation.gameObject.activeInHierarchy)
		{
			while (true)
			{
				animationGraphix.connectedAnimation.transform.localScale = new Vector3(
					animationGraphix.connectedAnimation.transform.localScale.x * 0.99f,
					animationGraphix.connectedAnimation.transform.localScale.y * 0.99f,
					animationGraphix.connectedAnimation.transform.localScale.z);
				if (animationGraphix.connectedAnimation.transform.localScale.y <= 0.75f)
				{
					break;
				}

				yield return Time.deltaTime;
			}
			
			animationGraphix.connectedAnimation.gameObject.SetActive(false);
		}
	}
	
	private void newLevelText(System.Object sender_in)
	{
		// The level-up text appears 1 second later through Invoke by method name.
		Invoke("addNewLevelText", 1f);
	}
	
	private void addNewLevelText()
	{
		addInfoText(LanguageManager.Instance.GetTextValue("New level!"));
	}

	private void OnDestroy()
	{
		weaponsControl.Clear();
	}
}
