/*
 * Builds the boss floor by hand, as the House scene lays it out, and plays the fight with clicks
 * on three click areas, running the engine clock between them. build chains floor_-4's waypoints
 * left, center and right, with the right one leading to floor_-5, and puts a trigger box and a
 * click area at each spot. It gives the boss four skeleton parts and an inactive door out. The
 * hero is placed at the left spot, and the floor is switched on last. choose clicks an area and
 * waits until the hero stops walking.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class BossFightTests
	{
		/// <summary>
		/// The parent is set before localPosition, so x is relative to the parent: the waypoint on
		/// floor_-5, placed at 0, lands at world x 1000.
		/// </summary>
		static GameObject child(Transform parent, string name, float x)
		{
			GameObject go = new GameObject(name);
			go.transform.parent = parent;
			go.transform.localPosition = new Vector3(x, 0, 0);
			return go;
		}

		/// <summary>
		/// The boss floor (floor_-4) and the floor after it, as the House scene holds them, with the
		/// hero arriving at the boss's left spot.
		/// </summary>
		static Boss build()
		{
			TestSetup.firstStart();
			new GameObject("THE_GAME").AddComponent<GameplayUI>();
			new GameObject("LevelViewer").AddComponent<LevelViewer>();
			new GameObject("clouds");
			Transform level = new GameObject("Level").transform;
			GameObject bossFloor = child(level, "floor_-4", 0);
			// The floor stays inactive while it is filled, so Boss and the other components on it
			// wake only at the end of build, once every field below is set.
			bossFloor.SetActive(false);
			bossFloor.AddComponent<Floor>().isSuperSecretFloor = true;
			Boss boss = bossFloor.AddComponent<Boss>();
			GameObject[] points = { child(bossFloor.transform, "left_waypoint", -300), child(bossFloor.transform, "center_waypoint", 0), child(bossFloor.transform, "right_waypoint", 300) };
			GameObject afterBoss = child(level, "floor_-5", 1000);
			afterBoss.AddComponent<Floor>().isSuperSecretFloor = true;
			GameObject exit = child(afterBoss.transform, "waypoint", 0);
			exit.AddComponent<WayPoint>().connectedPoints = new[] { points[2] };
			points[0].AddComponent<WayPoint>().connectedPoints = new[] { points[1] };
			points[1].AddComponent<WayPoint>().connectedPoints = new[] { points[0], points[2] };
			points[2].AddComponent<WayPoint>().connectedPoints = new[] { points[1], exit };
			BossTrigger[] triggers = new BossTrigger[3];
			for (int i = 0; i < 3; i++)
			{
				// Names become left_trigger, center_trigger and right_trigger, and their x values
				// match the waypoints: i = 0 gives -300, i = 2 gives 300.
				GameObject trigger = child(bossFloor.transform, points[i].name.Replace("waypoint", "trigger"), -300 + 300 * i);
				BoxCollider box = trigger.AddComponent<BoxCollider>();
				box.size = new Vector3(60, 200, 1);
				box.isTrigger = true;
				triggers[i] = trigger.AddComponent<BossTrigger>();
			}
			boss.leftTrigger = triggers[0];
			boss.centerTrigger = triggers[1];
			boss.rightTrigger = triggers[2];
			boss.leftClickArea = child(bossFloor.transform, "left_area", -300).AddComponent<tk2dUIItem>();
			boss.centerClickArea = child(bossFloor.transform, "center_area", 0).AddComponent<tk2dUIItem>();
			boss.rightClickArea = child(bossFloor.transform, "right_area", 300).AddComponent<tk2dUIItem>();
			foreach (string part in new[] { "head", "leftPart", "centerPart", "centerTwoPart" })
			{
				SkeletonAnimation anim = child(bossFloor.transform, part, 0).AddComponent<SkeletonAnimation>();
				anim.animationNames = "appearance,idle,hit,hurt,death";
				anim.skinNames = "2_heads,1_head";
				// Reflection sets the Boss field that has the same name as the part, so each part
				// name here must match a public field of Boss.
				typeof(Boss).GetField(part).SetValue(boss, anim);
			}
			boss.leftPart.gameObject.SetActive(false);
			// The aWrongChoice test expects this child to be switched on after the hero dies.
			child(bossFloor.transform, "unknown", 0);
			boss.evntSounds = bossFloor.AddComponent<EventSounds>();
			// The door sits in a room at x 300, on the boss's right. It starts inactive, and the
			// winning test later expects its collider to be enabled.
			GameObject door = child(child(bossFloor.transform, "room", 300).transform, "door", 0);
			door.AddComponent<BoxCollider>();
			door.AddComponent<UI_PC_ClickZone>();
			boss.door = door.AddComponent<DoorToBoss>();
			boss.door.isDoorFromBoss = true;
			boss.door.isActive = false;

			GameObject container = child(level, "Character_container", 0);
			// The hero comes from the "Character" resource. He gets floor_-4 as floor and room and
			// the left waypoint as his current one, all before the floor wakes.
			GameObject hero = Object.Instantiate(Resources.Load("Character")) as GameObject;
			hero.name = "Character";
			hero.transform.parent = container.transform;
			hero.transform.position = points[0].transform.position;
			Character character = hero.GetComponent<Character>();
			character.model.floor_name = "floor_-4";
			character.model.room_name = "floor_-4";
			character.setCurrentWayPoint(points[0]);
			bossFloor.SetActive(true);
			return boss;
		}

		static void choose(Boss boss, tk2dUIItem area)
		{
			// A click on a hidden area fails the test here instead of doing nothing.
			Assert.True(area.gameObject.activeSelf);
			area.SimulateClick();
			CombatScene.runWhile(() => Character.getInstance().pathfinder.isMoving, 10f);
			// After he stops, the fight gets another 0.2 s to answer his arrival.
			Engine.Run(0.2f);
		}

		[Fact]
		public void theCameraMovesToTheBossAndTheWinningOrderKillsIt()
		{
			Boss boss = build();
			LevelViewer viewer = GameObject.Find("LevelViewer").GetComponent<LevelViewer>();
			// One 1/30 s step removes the clouds. After 4 s more, the camera has panned to the
			// boss (levelX below -1086) and the head plays its appearance with two heads.
			Engine.Step(1f / 30);
			Assert.Null(GameObject.Find("clouds"));
			Engine.Run(4f);
			Assert.True(viewer.levelX < -1086);
			Assert.Equal("appearance", boss.head.AnimationName);
			Assert.Equal("2_heads", boss.head.initialSkinName);

			choose(boss, boss.centerClickArea);
			Assert.True(boss.leftClickArea.gameObject.activeSelf);
			boss.leftClickArea.SimulateClick();
			// The center is offered again as he reaches the left spot: taken at once, it turns him
			// round at his own pace, one walk at a time.
			CombatScene.runWhile(() => !boss.centerClickArea.gameObject.activeSelf, 10f);
			Assert.Equal("hit", boss.head.AnimationName);
			Pathfinder walker = Character.getInstance().pathfinder;
			float x = walker.transform.position.x;
			boss.centerClickArea.SimulateClick();
			Engine.Run(0.5f);
			// Within 0.5 s he has moved at least 1 unit toward the center. The upper bound,
			// moveSpeed × 70 × 0.6, keeps the move to a walk and not a jump.
			Assert.InRange(walker.transform.position.x - x, 1f, walker.moveSpeed * 70 * 0.6f);
			CombatScene.runWhile(() => walker.isMoving, 10f);
			Engine.Run(0.2f);
			choose(boss, boss.rightClickArea);
			// 3.5 s after the right spot is reached, the head's skin has changed from 2_heads to
			// 1_head.
			Engine.Run(3.5f);
			Assert.Equal("1_head", boss.head.initialSkinName);
			choose(boss, boss.centerClickArea);
			choose(boss, boss.rightClickArea);
			Engine.Run(1.6f);
			Assert.Equal("death", boss.head.AnimationName);
			Assert.Contains("boss_death", boss.evntSounds.receivedEvents);
			Engine.Run(1.6f);
			Assert.True(boss.door.GetComponent<Collider>().enabled);

			// The door out walks the hero to the next floor and pans the camera there.
			boss.door.action();
			CombatScene.runWhile(() => Character.getInstance().pathfinder.isMoving, 10f);
			// The camera pan to floor_-5 is read through levelX going below -2225, with up to 25 s
			// allowed.
			CombatScene.runWhile(() => viewer.levelX >= -2225, 25f);
			Assert.Equal("floor_-5", Character.getInstance().model.floor_name);
			Assert.True(viewer.levelX < -2225);
		}

		[Fact]
		public void aWrongChoiceKillsTheHeroAndTheFightStartsOver()
		{
			Boss boss = build();
			Engine.Run(4f);
			// The boss's depth is saved before the fight, to compare it after the restart.
			float z = boss.transform.position.z;
			choose(boss, boss.centerClickArea);
			// After the center, the right spot is the wrong choice: it brings the boss's right
			// attack and the hero's battle death.
			boss.rightClickArea.SimulateClick();
			CombatScene.runWhile(() => Character.getInstance().State != Character.ActionState.death_battle, 5f);
			Assert.Equal("death_battle", Character.getInstance().animationGraphix.skeletonAnimation.AnimationName);
			Assert.Contains("boss_attack_right", boss.evntSounds.receivedEvents);
			// 1.1 s after the death "unknown" is switched on; after 1 s more the hero is back at x
			// -300, with only the center offered.
			Engine.Run(1.1f);
			Assert.True(boss.transform.Find("unknown").gameObject.activeSelf);
			Engine.Run(1f);
			Assert.Equal(-300f, Character.getInstance().transform.position.x);
			Assert.True(boss.centerClickArea.gameObject.activeSelf);
			Assert.False(boss.rightClickArea.gameObject.activeSelf);
			// The boss appears again where it stood, no nearer the camera.
			Assert.Equal(z, boss.transform.position.z);
		}
	}
}
