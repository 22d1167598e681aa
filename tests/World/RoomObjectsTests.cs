/*
 * Checks that a room object reacts only once the hero is in its room and is used up by a single
 * click. It also checks that the use is reported to the interactiveObjectUsed quest after a delay,
 * and that the object is rebuilt from its saved room_objects state as used and inactive.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class RoomObjectsTests
	{
		static string questDone()
		{
			return DbManager.instance.getDataFromTable("quests", "goal", "interactiveObjectUsed").getDataValue("done");
		}

		[Fact]
		public void aClickedContainerIsSearchedOnceToldToTheQuestsAndStaysUsedWhenBuiltAgain()
		{
			Character hero = WorldScene.hero("floor_5");
			WorldScene.floor(5);
			// Registers the used sprite's name so the fridge can switch to it.
			tk2dSpriteCollectionData.shared.Add("fridge_used");
			GameObject fridge = WorldScene.place(5, "left", "fridge");
			GameObject guitar = WorldScene.place(5, "left", "guitar");

			// Not in the room yet: the click does nothing.
			fridge.GetComponent<tk2dUIItem>().SimulateClick();
			Assert.Equal("not_used", fridge.GetComponent<BaseInteractiveComponent>().state);

			WorldScene.enter(5, "left");
			DbObject quest = DbManager.instance.getDataFromTable("quests", "goal", "interactiveObjectUsed");
			quest.setDataValue("state", "active");
			// The quest must be active for the use to count.
			DbManager.instance.save(quest);
			fridge.GetComponent<tk2dUIItem>().SimulateClick();
			Assert.Equal("fridge_used", fridge.GetComponent<tk2dSprite>().CurrentSprite.name);
			Assert.False(fridge.GetComponent<BoxCollider>().enabled);
			// The quest counter only moves after some time has passed; 1.1 s is enough.
			Assert.Equal("0", questDone());
			Engine.Run(1.1f);
			Assert.Equal("1", questDone());

			// Used once: a second click finds nothing and tells no one.
			fridge.GetComponent<tk2dUIItem>().SimulateClick();
			Engine.Run(1.1f);
			Assert.Equal("1", questDone());

			guitar.GetComponent<tk2dUIItem>().SimulateClick();
			Assert.Equal(WorldScene.text("Talk: Yeah!"), WorldScene.said(hero));
			Assert.Equal("used", guitar.GetComponent<BaseInteractiveComponent>().state);

			// Sets the hero and floor up again and rebuilds both objects, so their state can only
			// come from the saved table.
			WorldScene.hero("floor_5", false);
			WorldScene.floor(5);
			fridge = WorldScene.rebuild(5, "fridge");
			Assert.Equal("used", DbManager.instance.getDataFromTable("room_objects", "name", "fridge").getDataValue("state"));
			Assert.Equal("fridge_used", fridge.GetComponent<tk2dSprite>().CurrentSprite.name);
			Assert.False(fridge.GetComponent<BaseInteractiveComponent>().isActive);
			Assert.False(WorldScene.rebuild(5, "guitar").GetComponent<BaseInteractiveComponent>().isActive);
		}
	}
}
