/*
 * Checks the food trading machine: each click opens a sure menu showing a coin, no keeps the coin,
 * and yes spends one coin for one item drawn from a pool of six. With no coin left, the hero
 * speaks a phrase and the menu stays shut.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class TradingMachineTests
	{
		[Fact]
		public void theMachineSellsAnItemOfItsPoolForEachCoinTheHeroAgreesToPay()
		{
			Character hero = WorldScene.hero("floor_5");
			WorldScene.floor(5);
			GameObject machine = WorldScene.place(5, "center", "trading_machine_food");
			WorldScene.enter(5, "center");
			Transform menu = GameObject.Find("UI").transform.Find("Modal/trading_machine_sure_menu");
			hero.model.addInventoryItem("coin", 2);

			// "No" keeps the coin.
			machine.GetComponent<tk2dUIItem>().SimulateClick();
			// The menu is checked after one frame's step.
			Engine.Step(1 / 30f);
			Assert.True(menu.gameObject.activeSelf);
			Assert.Equal("coin", menu.Find("item_image").GetComponent<tk2dSprite>().CurrentSprite.name);
			menu.Find("no").GetComponent<tk2dUIItem>().SimulateClick();
			Assert.False(menu.gameObject.activeSelf);
			// The coin is the only inventory row so far, and its count is stored as a string.
			Assert.Equal("2", (hero.model.getInventory()[0] as DbObject).getDataValue("count"));

			for (int i = 0; i < 2; i++)
			{
				machine.GetComponent<tk2dUIItem>().SimulateClick();
				menu.Find("yes").GetComponent<tk2dUIItem>().SimulateClick();
				Assert.False(menu.gameObject.activeSelf);
			}
			Assert.Equal(-1, hero.model.checkInventoryContainsItem("coin"));
			int bought = 0;
			// Every coin was spent, so the inventory holds only bought items, two in all.
			foreach (DbObject item in hero.model.getInventory())
			{
				Assert.Contains(item.getDataValue("identity"), new[] { "water", "chocolate", "cola", "nut", "milk", "overdue_milk" });
				bought += int.Parse(item.getDataValue("count"));
			}
			Assert.Equal(2, bought);

			machine.GetComponent<tk2dUIItem>().SimulateClick();
			Assert.Equal(WorldScene.text("Talk: COINS_PHRASE"), WorldScene.said(hero));
			Assert.False(menu.gameObject.activeSelf);
		}
	}
}
