/*
 * Exercises the inventory window: its layout by category, stack counts and tooltips, and using
 * items by dragging them onto the character panel. It also covers when the window may open and the
 * other drag targets: other items, fight slots and the trash. Tests build a hero with items
 * through ItemsScene or CombatScene and open the window. They act through mouse messages,
 * simulated clicks, keys and drags, then read the hero's model and the UI objects. The text helper
 * reads a tk2dTextMesh under a path.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class InventoryTests
	{
		static string text(Transform parent, string path)
		{
			return parent.Find(path).GetComponent<tk2dTextMesh>().text;
		}

		[Fact]
		public void opensWithTheItemsByCategoryAndTheirCountsAndHoverShowsTheTooltip()
		{
			Character hero = ItemsScene.build("knife", "water", "water", "water", "bandage", "wood");
			Transform items = ItemsScene.openInventory().Find("InventoryList/ScrollableArea/Content/ITEMS");

			var headers = new System.Collections.Generic.List<string>();
			// Headers are told apart from item icons by the missing UI_PC_InventoryItem; this
			// hero's items give three categories.
			foreach (Transform child in items)
				if (child.GetComponent<UI_PC_InventoryItem>() == null)
					headers.Add(child.GetComponent<tk2dTextMesh>().text);
			Assert.Equal(new[] { "Weapons:", "Healthy:", "Other:" }, headers);

			GameObject knife = ItemsScene.icon("knife");
			// The positions show the grid: each category row sits 64 units below the last (-14,
			// -78, -142), and water and bandage share the Healthy row 59 units apart.
			Assert.Equal(new Vector3(0, -14, 0), knife.transform.localPosition);
			Assert.Equal(new Vector3(0, -78, 0), ItemsScene.icon("water").transform.localPosition);
			Assert.Equal(new Vector3(59, -78, 0), ItemsScene.icon("bandage").transform.localPosition);
			Assert.Equal(new Vector3(0, -142, 0), ItemsScene.icon("wood").transform.localPosition);
			// Three waters stack into one icon with counter 3, while the single knife's counter is
			// hidden.
			Assert.Equal("3", text(ItemsScene.icon("water").transform, "counter"));
			Assert.False(knife.transform.Find("counter").gameObject.activeSelf);
			Assert.Equal("water", ItemsScene.icon("water").transform.Find("icon").GetComponent<tk2dSprite>().CurrentSprite.name);

			// Hovering opens item_info filled from the knife's data, and exiting hides it again.
			knife.SendMessage("OnMouseOver");
			Transform info = knife.transform.Find("item_info/info_content");
			Assert.True(info.parent.gameObject.activeSelf);
			Assert.Equal("Knife", text(info, "name_txt"));
			Assert.Equal("Damage: 2 - 4", text(info, "item_param"));
			Assert.Equal("Skills: dex(1) ", text(info, "item_skills"));
			Assert.Equal("+0.5", text(info, "bonus/TextMesh0"));
			knife.SendMessage("OnMouseExit");
			Assert.False(info.parent.gameObject.activeSelf);

			GameObject water = ItemsScene.icon("water");
			water.SendMessage("OnMouseOver");
			// The param line depends on the item: Hunger for water, Health for the bandage.
			Assert.Equal("Hunger: 5", text(water.transform, "item_info/info_content/item_param"));
			ItemsScene.icon("bandage").SendMessage("OnMouseOver");
			Assert.Equal("Health: 10", text(ItemsScene.icon("bandage").transform, "item_info/info_content/item_param"));
		}

		[Fact]
		public void foodFeedsMedicineHealsAndTheAntidoteCuresPoison()
		{
			Character hero = ItemsScene.build("water", "water", "bandage", "antidote", "knife");
			// Starting at 50 food and 50 health with poison set leaves room to see each effect.
			hero.model.food = 50;
			hero.model.health = 50;
			hero.model.isPoison = true;
			Transform inventory = ItemsScene.openInventory();
			Transform body = inventory.Find("char_info");

			ItemsScene.drag("water", body);
			// One water dropped on char_info adds 5 food (50 to 55), and the first row, the water
			// stack, drops from 2 to 1.
			Assert.Equal(55f, hero.model.food);
			Assert.Equal("1", (hero.model.getInventory()[0] as DbObject).getDataValue("count"));

			ItemsScene.drag("bandage", body);
			// The bandage adds 10 health, and since the hero had only one, its row is removed.
			Assert.Equal(60f, hero.model.health);
			Assert.Equal(-1, hero.model.checkInventoryContainsItem("bandage"));

			ItemsScene.drag("antidote", body);
			Assert.False(hero.model.isPoison);
			// The antidote clears poison and also adds 5 health, from 60 to 65.
			Assert.Equal(65f, hero.model.health);

			// A weapon is not used up: its icon comes back to its place.
			ItemsScene.drag("knife", body);
			Assert.NotEqual(-1, hero.model.checkInventoryContainsItem("knife"));
			Assert.True(ItemsScene.icon("knife").transform.Find("icon").gameObject.activeSelf);
		}

		[Fact]
		public void theBagAndTheIKeyOpenTheInventoryAwayFromHomeButNotInAFightOrOverThePauseMenu()
		{
			// Speed 0: the enemy strikes first, so the fight begins as he comes in.
			Character hero = CombatScene.build(60, "room_left", new[] { "speed", "0" }, "center:enemy_1");
			ItemsScene.camera();
			hero.model.addInventoryItem("water", 1);
			hero.model.food = 50;
			// The markers tutorial is clicked away before the inventory is used.
			QuestTests.click(ItemsScene.ui, "Modal/tutorials/markers");

			Transform inventory = ItemsScene.openInventory();
			ItemsScene.drag("water", inventory.Find("char_info"));
			Assert.Equal(55f, hero.model.food);
			QuestTests.key(KeyCode.I);
			Assert.False(inventory.gameObject.activeSelf);
			QuestTests.key(KeyCode.I);
			Assert.True(inventory.gameObject.activeSelf);
			QuestTests.key(KeyCode.I);

			System.Action neitherOpens = () =>
			{
				Assert.False(ItemsScene.openInventory().gameObject.activeSelf);
				QuestTests.key(KeyCode.I);
				Assert.False(inventory.gameObject.activeSelf);
			};
			// Escape opens the pause menu; resume closes it before the walk to the center starts
			// the fight.
			QuestTests.key(KeyCode.Escape);
			neitherOpens();
			QuestTests.click(ItemsScene.ui, "Modal/system_menu/resume");
			CombatScene.walkTo(60, "center");
			QuestTests.click(ItemsScene.ui, "Modal/tutorials/attack");
			Assert.True(hero.fightingManager.fightingIsBegin);
			neitherOpens();
		}

		[Fact]
		public void draggingSwapsItemsEquipsAFightSlotOrThrowsIntoTheTrash()
		{
			Character hero = ItemsScene.build("knife", "bat", "water");
			Transform inventory = ItemsScene.openInventory();

			// Dropping the knife on the bat swaps them: bat becomes the first row and its icon
			// takes the first spot at (0, -14).
			ItemsScene.drag("knife", ItemsScene.icon("bat").transform);
			Assert.Equal("bat", (hero.model.getInventory()[0] as DbObject).getDataValue("identity"));
			Assert.Equal(new Vector3(0, -14, 0), ItemsScene.icon("bat").transform.localPosition);

			// weapons_changer is a sibling of the inventory window, so it is found through the
			// parent.
			Transform slot = inventory.parent.Find("weapons_changer/item_2");
			ItemsScene.drag("knife", slot);
			Assert.Equal("knife", hero.model.fightingItemSecond);
			Assert.Equal("knife", slot.Find("icon").GetComponent<tk2dSprite>().CurrentSprite.name);

			Transform trash = inventory.Find("trash");
			tk2dSprite bin = trash.Find("icon").GetComponent<tk2dSprite>();
			GameObject craftSlotPlus = inventory.Find("craft/ingredient_1/plus").gameObject;
			// A click picks the bat up and holds it, which is why the craft slot's plus marker can
			// be checked while it is held.
			ItemsScene.icon("bat").GetComponent<tk2dUIItem>().SimulateClick();
			// A held item marks the empty craft slots it could go into.
			Assert.True(craftSlotPlus.activeSelf);
			trash.gameObject.SendMessage("OnMouseOver");
			Assert.Equal(Color.red, bin.color);
			// A press and then a release over the trash drop the held bat there, with a step after
			// each so both mouse states are processed.
			Engine.SetMouse(trash.position, true);
			Engine.Step(0.1f);
			Engine.SetMouse(trash.position, false);
			Engine.Step(0.1f);
			trash.gameObject.SendMessage("OnMouseExit");
			Assert.Equal(Color.white, bin.color);
			// The bat is gone from the inventory and the trash sound event is recorded.
			Assert.Equal(-1, hero.model.checkInventoryContainsItem("bat"));
			Assert.Equal(3, hero.model.getInventory().Count);
			Assert.Contains("trash", inventory.GetComponent<EventSounds>().receivedEvents);

			// Let go over nothing, the item stays and its icon comes back.
			ItemsScene.drag("water", inventory.Find("CloseInvButton"));
			Assert.True(ItemsScene.icon("water").transform.Find("icon").gameObject.activeSelf);
			// Letting go also clears the craft slot markers the held item showed.
			Assert.False(craftSlotPlus.activeSelf);
		}
	}
}
