using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class WalkingTests
	{
		internal static void click(Transform level, string path)
		{
			level.Find(path).gameObject.SendMessage("OnMouseUp");
			Engine.Step(1 / 30f);
			for (int i = 0; i < 900 && Character.getInstance().pathfinder.isMoving; i++)
				Engine.Step(1 / 30f);
		}

		[Fact]
		public void aClickWalksTheHeroFloorByFloorUntilALiveEnemyLocksTheWayDownAndTheViewFollows()
		{
			TestSetup.firstStart();
			LevelBuildTests.addEnemy(98);
			LevelBuildTests.save(DbManager.instance.fetch("settings")[0] as DbObject, "tutorial", "False");
			Transform level = LevelScene.build();
			Character hero = Character.getInstance();
			float top = 218 * (720f / 1280f / 0.5633803f);

			// At Home the wheel cannot lift the view past its bound.
			Engine.SetScroll(new Vector2(0, 50));
			Engine.Step(1 / 30f);
			Assert.Equal(top - 236, level.position.y, 2);

			// A click on the room he stands in moves nothing, and the next click still walks him.
			click(level, "Home");
			Assert.False(hero.pathfinder.isMoving);
			Assert.Equal(Character.ActionState.idle, hero.State);
			click(level, "floor_99/room_right");
			Assert.Equal(level.Find("floor_99/room_right/waypoint").position, hero.transform.position);
			Assert.Equal("floor_99", (DbManager.instance.fetch("character")[0] as DbObject).getDataValue("floor_name"));
			Assert.Equal("room_right", hero.model.room_name);
			Assert.Equal(top - hero.transform.localPosition.y, level.position.y, 2);
			Engine.SetScroll(new Vector2(0, -100));
			Engine.Step(1 / 30f);
			Assert.Equal(top - hero.transform.localPosition.y + 900, level.position.y, 2);

			// The walk to floor 97 stops in the center room of floor 98, where the enemy lives...
			click(level, "floor_97/room_left");
			Assert.Equal("floor_98", hero.model.floor_name);
			Assert.Equal("room_center", hero.model.room_name);
			Assert.Equal(level.Find("floor_98/room_center/waypoint").position, hero.transform.position);

			// ...and the rooms below stay locked: the hero says so and does not move.
			click(level, "floor_97/room_left");
			Assert.Equal("floor_98", hero.model.floor_name);
			Assert.Equal(LanguageManager.Instance.GetTextValue("Talk: MONSTER_STOPPER_PHRASE"), GameObject.Find("UI").transform.Find("talking_text").GetComponent<tk2dTextMesh>().text);
		}
	}
}
