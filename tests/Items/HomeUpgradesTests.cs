/*
 * Checks one home upgrade chain from start to end: a Home component with five child sprites is
 * built and refreshed through the refreshHome notification. The bed upgrade is then crafted twice
 * from the inventory's upgrades category. After each craft the home_progress row, the craft table,
 * the recipe list and the furniture sprites are checked. Recipe lookup and crafting reuse the
 * CraftingTests helpers.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class HomeUpgradesTests
	{
		[Fact]
		public void craftingAnUpgradeRaisesItsLevelMakesTheNextOneKnownAndTheHomeShowsIt()
		{
			Character hero = ItemsScene.build("rag", "wood", "nails");
			GameObject home = new GameObject("home_furniture");
			Home furniture = home.AddComponent<Home>();
			// Each furniture field gets its own child sprite so that the refresh has a sprite to
			// set.
			furniture.bed = sprite(home, "bed");
			furniture.table = sprite(home, "table");
			furniture.door = sprite(home, "door");
			furniture.kitchen = sprite(home, "kitchen");
			furniture.vase = sprite(home, "vase");
			// Before any upgrade, the refresh shows the bed at level 1.
			NotificationCenter.getI.postNotification("refreshHome", null);
			Assert.Equal("bed_1", furniture.bed.CurrentSprite.name);

			Transform inventory = ItemsScene.openInventory();
			inventory.Find("recipes/categories/upgrades").GetComponent<tk2dUIItem>().SimulateClick();
			UI_PC_Recipe bed = CraftingTests.recipe("bed_2");
			Assert.Equal("vip_recipe_1_2", bed.vipIndicator.GetComponent<tk2dSprite>().CurrentSprite.name);
			// bed_3 is not listed until bed_2 has been crafted.
			Assert.Null(CraftingTests.recipe("bed_3"));

			bed.gameObject.SendMessage("OnMouseDown");
			CraftingTests.craft();

			DbObject progress = DbManager.instance.fetch("home_progress")[0] as DbObject;
			Assert.Equal("2", progress.getDataValue("bed"));
			Assert.Empty(hero.model.getInventory());
			// The equality criterion applies to the next fetch, so an empty result means the
			// crafted recipe's row has left the craft table.
			DbManager.instance.addEqualCriteria("result_identity", "bed_2");
			Assert.Empty(DbManager.instance.fetch("craft"));
			Assert.Equal("bed_2", furniture.bed.CurrentSprite.name);
			// The bed upgrade also changes the door sprite, to door_opened_1.
			Assert.Equal("door_opened_1", furniture.door.CurrentSprite.name);
			Assert.Equal("vip_recipe_2_2", CraftingTests.recipe("bed_3").vipIndicator.GetComponent<tk2dSprite>().CurrentSprite.name);

			// The last level: the best bed gives its achievement and leaves no recipe behind.
			foreach (string item in new[] { "rag", "rag", "wood", "glue" })
				hero.model.addInventoryItem(item, 1);
			CraftingTests.recipe("bed_3").gameObject.SendMessage("OnMouseDown");
			CraftingTests.craft();
			Assert.Equal("bed_3", furniture.bed.CurrentSprite.name);
			Assert.Equal("True", DbManager.instance.getDataFromTable("achievements", "name", "achievement_21").getDataValue("is_unlocked"));
			Assert.Null(CraftingTests.recipe("bed_3"));
		}

		/// <summary>
		/// Parents the new sprite under home so that it sits inside the furniture object.
		/// </summary>
		static tk2dSprite sprite(GameObject home, string name)
		{
			GameObject part = new GameObject(name);
			part.transform.parent = home.transform;
			return part.AddComponent<tk2dSprite>();
		}
	}
}
