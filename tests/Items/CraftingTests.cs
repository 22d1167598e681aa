/*
 * Drives the crafting panel through its UI objects, then checks the character's inventory, sound
 * events and database rows. The static helpers read the recipe cells under the inventory's recipe
 * list and find one by its result_identity value. They also read a craft slot's selected identity
 * and press the craft button followed by one 0.1 second engine step; HomeUpgradesTests reuses
 * them. Each test builds a hero with ItemsScene.build, selects a recipe by sending OnMouseDown to
 * its cell, then crafts and inspects the outcome.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class CraftingTests
	{
		/// <summary>
		/// The recipe cells of the open category, in grid order.
		/// </summary>
		internal static List<UI_PC_Recipe> recipes()
		{
			List<UI_PC_Recipe> cells = new List<UI_PC_Recipe>();
			foreach (Transform cell in ItemsScene.ui.Find("Inventory/recipes/ScrollableArea/Content"))
				cells.Add(cell.GetComponent<UI_PC_Recipe>());
			return cells;
		}

		/// <summary>
		/// Returns null when no cell in the open category has that result, which HomeUpgradesTests
		/// uses to assert that a recipe is not listed.
		/// </summary>
		internal static UI_PC_Recipe recipe(string result)
		{
			return recipes().Find(cell => cell.getData().getDataValue("result_identity") == result);
		}

		/// <summary>
		/// Slots are found by the name ingredient_ plus the index, and these tests address slots 1
		/// and 2. After a successful craft a slot reads as the empty string.
		/// </summary>
		internal static string slot(int index)
		{
			return ItemsScene.ui.Find("Inventory/craft/ingredient_" + index).GetComponent<CraftSlot>().selectedIdentity;
		}

		internal static void craft()
		{
			ItemsScene.ui.Find("Inventory/craft/craft_button").GetComponent<tk2dUIItem>().SimulateClick();
			// The step lets the click take effect before the caller asserts on inventory, slots or
			// sounds.
			Engine.Step(0.1f);
		}

		[Fact]
		public void theWorkbenchOpensTheKnownRecipesAndCraftsWhatTheSlotsHold()
		{
			Character hero = ItemsScene.build("wood", "nails", "stick");
			GameObject workbench = new GameObject("workbench");
			workbench.AddComponent<Workbranch>();
			workbench.GetComponent<tk2dUIItem>().SimulateClick();
			Engine.Step(0.1f);
			Transform craftPanel = ItemsScene.ui.Find("Inventory/craft");
			Assert.True(craftPanel.gameObject.activeInHierarchy);

			// Weapons first: the recipes the workbench allows, then those it does not yet allow.
			List<string> shown = recipes().ConvertAll(cell => cell.getData().getDataValue("result_identity"));
			Assert.Equal(new[] { "bat", "hammer", "spear", "tube_with_keenly", "spike_knuckles", "mace" }, shown);
			// spear shows its unknown marker, and bat's icon is plain white while hammer's is
			// tinted, which is how the cells tell the recipes apart here.
			Assert.True(recipe("spear").transform.Find("unknown").gameObject.activeSelf);
			Assert.Equal(Color.white, recipe("bat").icon.color);
			Assert.NotEqual(Color.white, recipe("hammer").icon.color);

			// A recipe with something missing marks it, and crafting fails.
			recipe("hammer").gameObject.SendMessage("OnMouseDown");
			// hammer needs a stick, which the hero holds, and a mechanism, which he does not, so
			// slot 2 is marked unavailable and shows the mechanism sprite.
			Assert.Equal("stick", slot(1));
			CraftSlot missing = craftPanel.Find("ingredient_2").GetComponent<CraftSlot>();
			Assert.True(missing.isUnavailable);
			Assert.Equal("mechanism", missing.transform.Find("ingredient_icon").GetComponent<tk2dSprite>().CurrentSprite.name);
			craft();
			// The failed craft uses nothing up: no hammer appears, the stick stays, and the first
			// recorded sound event is craft_fail.
			Assert.Equal(-1, hero.model.checkInventoryContainsItem("hammer"));
			Assert.NotEqual(-1, hero.model.checkInventoryContainsItem("stick"));
			Assert.Equal("craft_fail", craftPanel.GetComponent<EventSounds>().receivedEvents[0]);

			recipe("bat").gameObject.SendMessage("OnMouseDown");
			Assert.Equal("wood", slot(1));
			Assert.Equal("nails", slot(2));
			Assert.False(craftPanel.Find("ingredient_2").GetComponent<CraftSlot>().isUnavailable);
			craft();
			// wood and nails are used up and the bat comes after the remaining stick; slot 1 is
			// cleared and the result icon shows the bat.
			Assert.Equal(new[] { "stick", "bat" }, inventory(hero));
			Assert.Equal("", slot(1));
			Assert.Equal("bat", craftPanel.Find("result/result_icon").GetComponent<tk2dSprite>().CurrentSprite.name);
			Assert.Equal("craft_succesful", craftPanel.GetComponent<EventSounds>().receivedEvents[1]);
			// The successful craft also leaves achievement_5 marked unlocked in the achievements
			// table.
			Assert.Equal("True", DbManager.instance.getDataFromTable("achievements", "name", "achievement_5").getDataValue("is_unlocked"));
		}

		[Fact]
		public void homeOnlyRecipesAreCraftedOnlyAtHome()
		{
			Character hero = ItemsScene.build("milk", "f1_apple", "sugar");
			// On floor_12 the milk_shake recipe already shows its need-home icon in the food
			// category.
			hero.model.floor_name = "floor_12";
			Transform inventory = ItemsScene.openInventory();
			inventory.Find("recipes/categories/food").GetComponent<tk2dUIItem>().SimulateClick();
			Assert.True(recipe("milk_shake").needHomeIcon.activeSelf);

			recipe("milk_shake").gameObject.SendMessage("OnMouseDown");
			Assert.Equal("f1_apple", slot(2));
			craft();
			// Crafting away from Home shows the need_home notice and yields nothing; once
			// floor_name is Home the same recipe succeeds and milk, apple and sugar are all used
			// up.
			Assert.True(inventory.Find("craft/need_home").gameObject.activeSelf);
			Assert.Equal(-1, hero.model.checkInventoryContainsItem("milk_shake"));

			hero.model.floor_name = "Home";
			recipe("milk_shake").gameObject.SendMessage("OnMouseDown");
			craft();
			// The class name is needed because the local Transform named inventory hides this
			// method.
			Assert.Equal(new[] { "milk_shake" }, CraftingTests.inventory(hero));
		}

		/// <summary>
		/// Lists the identity of each inventory row in the order getInventory returns them, so
		/// assertions check order as well as content.
		/// </summary>
		internal static string[] inventory(Character hero)
		{
			List<string> items = new List<string>();
			foreach (DbObject item in hero.model.getInventory())
				items.Add(item.getDataValue("identity"));
			return items.ToArray();
		}
	}
}
