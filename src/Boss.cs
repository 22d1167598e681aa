/*
 * Scripts a boss fight as a state machine kept in the integer state. Clicks on the three tk2d
 * click areas walk the character to a waypoint, and the three BossTrigger events fire on arrival
 * to play the boss reaction for the current state. Entering the left trigger in state 0 sets up
 * the fight and scrolls the camera in, which plays the boss appearance. The winning route is
 * center, left, center, right, center, right (states 1 through 8). Any other choice sets state -1,
 * where arrival plays a boss hit, the character dies and the fight restarts from state 1. Timed
 * steps are chained through Invoke by method name, so renaming those methods breaks the chain
 * without a compile error.
 */
using UnityEngine;
using System.Collections;

public class Boss : MonoBehaviour
{
	public SkeletonAnimation head;
	public SkeletonAnimation leftPart;
	public SkeletonAnimation centerPart;
	public SkeletonAnimation centerTwoPart;

	public tk2dUIItem leftClickArea;
	public tk2dUIItem rightClickArea;
	public tk2dUIItem centerClickArea;

	public BossTrigger leftTrigger;
	public BossTrigger rightTrigger;
	public BossTrigger centerTrigger;

	public EventSounds evntSounds;
	public DoorToBoss door;
	/// <summary>
	/// Stays 0 until the first left-trigger arrival; -1 marks a losing move, and 1 to 8 track
	/// progress along the winning route.
	/// </summary>
	private int state;

	private LevelViewer levelViewer;

	private void Start()
	{
		// Handlers are attached once here; the scene must contain an object named LevelViewer, or
		// GetComponent is called on null and throws.
		levelViewer = GameObject.Find("LevelViewer").GetComponent<LevelViewer>();

		leftTrigger.onCharHere_evnt += onCharCameToLeftTrigger;
		rightTrigger.onCharHere_evnt += onCharCameToRightTrigger;
		centerTrigger.onCharHere_evnt += onCharCameToCenterTrigger;

		leftClickArea.OnUp += onLeftClickArea;
		rightClickArea.OnUp += onRightClickArea;
		centerClickArea.OnUp += onCenterClickArea;
	}
	
	/// <summary>
	/// Shared by first entry and restart: disables the door collider, offers only the center
	/// choice, and puts the character back at the left waypoint, with that waypoint as its current
	/// path node so the next findPath starts from there.
	/// </summary>
	void defaultConfiguration()
	{
		door.GetComponent<Collider>().enabled = false;
		state = 1;
		leftClickArea.gameObject.SetActive(false);
		centerClickArea.gameObject.SetActive(true);
		rightClickArea.gameObject.SetActive(false);
		Character.getInstance().transform.position = transform.FindChild("left_waypoint").position;
		Character.getInstance().pathfinder.currentWayPoint = transform.FindChild("left_waypoint").gameObject;
	}

	#region Флаг перемещения персонажа к триггеру боссов
	private void onCharCameToLeftTrigger(BossTrigger targetTrigger)
	{
		Debug.Log("char came");
		switch (state)
		{

			// Only the first arrival, while state is still 0, starts the fight; later arrivals in
			// state 1 match no case.
			case 0:
				defaultConfiguration();
				charHere();
				break;
			// Reached after the left choice from state 3: the head strikes and the center area
			// reopens, and clicking it moves to state 5.
			case 4:
				headHit();
				centerClickArea.gameObject.SetActive(true);
				break;
			// Losing move: the left part strikes and charDeath runs 0.5 s later, so showDeathLayer
			// follows at 1.5 s and restart at 2.5 s.
			case -1:
				leftHit();
				Invoke("charDeath", 0.5f);
				break;
		} 
	}

	private void onCharCameToRightTrigger(BossTrigger targetTrigger)
	{
		switch (state)
		{
			// Losing move from state 3: the head strikes and the death sequence starts at once.
			case -1:
				headHit();
				charDeath();
				break;
			// Right choice from state 5: the left part strikes and the character counterattacks;
			// with state 6, attacked() plays hurt rather than death.
			case 6:
				leftHit();
				charAttack();
				break;
			// Final right choice from state 7: the attack lands with state 8, so the boss dies and
			// the door opens.
			case 8:
				charAttack();
				break;
		} 
	}

	private void onCharCameToCenterTrigger(BossTrigger targetTrigger)
	{
		Debug.Log(state);
		switch (state)
		{

			// The first center arrival advances to 3 and offers both sides; states 5 and 7 offer
			// them without changing state, because the click handler already set it.
			case 2:
				state = 3;
				
				leftClickArea.gameObject.SetActive(true);
				rightClickArea.gameObject.SetActive(true);
				
				break;
			case 5:
				
				leftClickArea.gameObject.SetActive(true);
				rightClickArea.gameObject.SetActive(true);
				break;
			case 7:
				
				leftClickArea.gameObject.SetActive(true);
				rightClickArea.gameObject.SetActive(true);
				break;
		} 
	}
	#endregion

	void charHere()
	{
		// GameObject.Find only finds active objects, so clouds must still be active when this
		// runs.
		GameObject.Find("clouds").SetActive(false);
		state = 1;
		StartCoroutine("moveCameraToBoss");
	}

	IEnumerator moveCameraToBoss()
	{
		for (;;)
		{
			// Scrolls the view left by 10 units every 0.01 s, which is at least one frame each,
			// until levelX drops below -1086. Starting from levelX 0 this takes 109 steps and ends
			// at -1090, because 108 steps leave -1080.
			levelViewer.levelX -= 10;
			Debug.Log(levelViewer.levelX);
			if (levelViewer.levelX < -1086)
			{
				break;
			}
			yield return new WaitForSeconds(0.01f);
		}
		// The boss comes forward once; a restart replays the appearance where it stands.
		transform.position += new Vector3(0,0,-2f);
		cameraMovedIn();
	}

	private void cameraMovedIn()
	{
		
		evntSounds.ReceiveEvent("boss_appearance");
		Character.getInstance().eventSounds.ReceiveEvent("fighting");
		
		// Replays the boss entrance: hides the unknown object, shows the left part and gives the
		// head the two-head skin.
		transform.FindChild("unknown").gameObject.SetActive(false);
		leftPart.gameObject.SetActive(true);
		leftPart.AnimationName = "appearance";
		// The skin is set between two Resets so that the second one rebuilds the head with
		// 2_heads; restart relies on this to undo the 1_head skin set after a hurt.
		head.Reset();
		head.initialSkinName = "2_heads";
		head.AnimationName = "appearance";
		head.Reset();
		
		// The idle handlers are added on each call, restart included, and are not removed, so they
		// also run when later one-shot animations complete.
		leftPart.state.Complete += leftPartIdle;
		head.state.Complete += headIdle;
	}

	private void headIdle(Spine.AnimationState state, int trackIndex, int loop)
	{
		head.loop = true;
		head.AnimationName = "idle";
		head.Reset();
		evntSounds.ReceiveEvent("boss_idle");
	}
	
	private void leftPartIdle(Spine.AnimationState state, int trackIndex, int loop)
	{
		leftPart.loop = true;
		leftPart.AnimationName = "idle";
		leftPart.Reset();
	}
	
	#region Demo
	private void onLeftClickArea()
	{
		// Every branch follows the same steps: unlock, set the next state, path to the left
		// waypoint, walk, hide both side areas, lock again. From 3, left is the correct move
		// (state 4); from 5 and 7 it is the losing move (state -1).
		switch (state)
		{
			case 3:
				//move char to left

				Character.getInstance().isLockedForMoving = false;
				state = 4;
				Character.getInstance().pathfinder.findPath(null, transform.FindChild("left_waypoint").gameObject);
				Character.getInstance().walk();
				leftClickArea.gameObject.SetActive(false);
				rightClickArea.gameObject.SetActive(false);
				Character.getInstance().isLockedForMoving = true;
				break;
			case 5:
				state = -1;
				Character.getInstance().isLockedForMoving = false;
				Character.getInstance().pathfinder.findPath(null, transform.FindChild("left_waypoint").gameObject);
				Character.getInstance().walk();
				leftClickArea.gameObject.SetActive(false);
				rightClickArea.gameObject.SetActive(false);
				Character.getInstance().isLockedForMoving = true;
				break;
			case 7:
				state = -1;
				Character.getInstance().isLockedForMoving = false;
				Character.getInstance().pathfinder.findPath(null,transform.FindChild("left_waypoint").gameObject);
				Character.getInstance().walk();
				leftClickArea.gameObject.SetActive(false);
				rightClickArea.gameObject.SetActive(false);
				Character.getInstance().isLockedForMoving = true;
				break;
		}
	}

	private void onRightClickArea()
	{
		// From 3, right loses (-1); from 5 and 7 it is correct and gives 6 and 8, which the right
		// trigger turns into an attack.
		switch (state)
		{
			case 3:
				//move char to right
				Character.getInstance().isLockedForMoving = false;
				state = -1;
				Character.getInstance().pathfinder.findPath(null, transform.FindChild("right_waypoint").gameObject);
				Character.getInstance().walk();
				leftClickArea.gameObject.SetActive(false);
				rightClickArea.gameObject.SetActive(false);
				Character.getInstance().isLockedForMoving = true;
				break;
			case 5:
				Character.getInstance().isLockedForMoving = false;
				state = 6;
				Character.getInstance().pathfinder.findPath(null, transform.FindChild("right_waypoint").gameObject);
				Character.getInstance().walk();
				leftClickArea.gameObject.SetActive(false);
				rightClickArea.gameObject.SetActive(false);
				Character.getInstance().isLockedForMoving = true;
				break;
			case 7:
				Character.getInstance().isLockedForMoving = false;
				state = 8;
				Character.getInstance().pathfinder.findPath(null, transform.FindChild("right_waypoint").gameObject);
				Character.getInstance().walk();
				leftClickArea.gameObject.SetActive(false);
				rightClickArea.gameObject.SetActive(false);
				Character.getInstance().isLockedForMoving = true;
				break;
		}
	}

	private void onCenterClickArea()
	{
		Debug.Log("center_clicked");
		switch (state)
		{
			// Center moves 1 to 2, 4 to 5 and 6 to 7; the area hides itself until the left trigger
			// or afterAttack reopens it.
			case 1:
				//move char to center
				Character.getInstance().isLockedForMoving = false;
				state = 2;
				Character.getInstance().pathfinder.findPath(null, transform.FindChild("center_waypoint").gameObject);
				Character.getInstance().walk();
				centerClickArea.gameObject.SetActive(false);
				Character.getInstance().isLockedForMoving = true;
				break;
			case 4:
				Character.getInstance().isLockedForMoving = false;
				state = 5;
				Character.getInstance().pathfinder.findPath(null, transform.FindChild("center_waypoint").gameObject);
				Character.getInstance().walk();
				centerClickArea.gameObject.SetActive(false);
				Character.getInstance().isLockedForMoving = true;
				break;
			case 6:
				Character.getInstance().isLockedForMoving = false;
				state = 7;
				Character.getInstance().pathfinder.findPath(null, transform.FindChild("center_waypoint").gameObject);
				Character.getInstance().walk();
				centerClickArea.gameObject.SetActive(false);
				Character.getInstance().isLockedForMoving = true;
				break;
		}
	}
	#endregion

	#region Event btns
	private void leftHit()
	{
		// Removing before adding keeps a single subscription if hits repeat before the previous
		// one completes, and onLeftPartAttacked removes itself, so the handler runs once per hit.
		leftPart.state.Complete -= onLeftPartAttacked;
		leftPart.loop = false;
		leftPart.AnimationName = "hit";
		leftPart.Reset();
		leftPart.state.Complete += onLeftPartAttacked;
		evntSounds.ReceiveEvent("boss_attack_left");

	}

	private void onLeftPartAttacked(Spine.AnimationState state, int trackIndex, int loopCount)
	{
		leftPart.state.Complete -= onLeftPartAttacked;

		leftPart.loop = true;
		leftPart.AnimationName = "idle";
		leftPart.Reset();
	}

	private void headHit()
	{
		// Same once-per-hit subscription pattern as leftHit.
		head.state.Complete -= onHeadAttacked;

		head.loop = false;
		head.AnimationName = "hit";
		head.Reset();
		head.state.Complete += onHeadAttacked;
		evntSounds.ReceiveEvent("boss_attack_right");
	}
	
	private void onHeadAttacked(Spine.AnimationState state, int trackIndex, int loopCount)
	{
		head.state.Complete -= onHeadAttacked;
		
		head.loop = true;
		head.AnimationName = "idle";
		head.Reset();
		evntSounds.ReceiveEvent("boss_idle");
	}
	#endregion

	#region State -1
	private void charDeath()
	{
		// Stopping the pathfinder's coroutines halts the walk, so the death animation plays where
		// the character stands.
		Character.getInstance().pathfinder.StopAllCoroutines();
		Character.getInstance().changeState("death_battle", false);
		// Chain: showDeathLayer after 1 s, then restart after another 1 s.
		Invoke("showDeathLayer", 1f);
	}
	
	private void showDeathLayer()
	{
		transform.FindChild("unknown").gameObject.SetActive(true);
		Invoke("restart", 1f);
	}

	private void restart()
	{
		// State returns to 1 and the character returns to the left waypoint, so the fight resumes
		// at the first center choice without scrolling the camera again.
		defaultConfiguration();
		cameraMovedIn();
		Character.getInstance().changeState("idle", false);
		Character.getInstance().checkFlipX(false);
	}
	#endregion

	#region State 8

	private void charAttack()
	{
		// afterAttack later clears isNearEnemy, but isNearBoss is left set.
		Character.getInstance().isNearBoss = true;
		Character.getInstance().isNearEnemy = true;
		Invoke("charAttackNow", 1f);
	}

	private void charAttackNow()
	{
		Character.getInstance().changeState("hit", false);
		// Timing from arrival: the swing comes at 1 s, the boss reaction at 1.5 s and afterAttack
		// at 3 s.
		Invoke("attacked", 0.5f);
	}

	private void attacked()
	{
		head.loop = false;
		centerPart.loop = false;
		centerTwoPart.loop = false;
		// State 8 means the second successful attack: every part, the left one included, plays
		// death once; otherwise only the head and center parts play hurt.
		if (state == 8)
		{
			head.AnimationName = "death";
			centerPart.AnimationName = "death";
			centerTwoPart.AnimationName = "death";
			leftPart.loop = false;
			leftPart.AnimationName = "death";
			leftPart.Reset();
			evntSounds.ReceiveEvent("boss_death");
		}
		else
		{
			head.AnimationName = "hurt";
			centerPart.AnimationName = "hurt";
			centerTwoPart.AnimationName = "hurt";
			
			evntSounds.ReceiveEvent("boss_hurt");
		}
		head.Reset();
		centerPart.Reset();
		centerTwoPart.Reset();
		Invoke("afterAttack", 1.5f);
	}

	private void afterAttack()
	{
		if (state == 8)
		{
			Character.getInstance().isNearEnemy = false;
			Character.getInstance().eventSounds.ReceiveEvent("gameplay");
			Character.getInstance().changeState("idle", false);
			//open door
			door.GetComponent<Collider>().enabled = true;
			door.GetComponent<UI_PC_ClickZone>().cursorState = "hand";
			door.GetComponent<UI_PC_ClickZone>().isActive = true;
			door.isActive = true;
		}
		else
		{
			// After the first successful attack the head drops to the 1_head skin and all parts
			// return to looping idle; reopening the center area lets the player take the step from
			// 6 to 7.
			head.initialSkinName = "1_head";
			head.loop = true;
			head.AnimationName = "idle";
			head.Reset();
			evntSounds.ReceiveEvent("boss_idle");
			
			centerPart.loop = true;
			centerPart.AnimationName = "idle";
			centerPart.Reset();

			centerTwoPart.loop = true;
			centerTwoPart.AnimationName = "idle";
			centerTwoPart.Reset();
			
			Character.getInstance().isNearEnemy = false;
			Character.getInstance().changeState("idle", false);
			centerClickArea.gameObject.SetActive(true);
		}
	}
	#endregion

}
