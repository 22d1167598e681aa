using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class TradingMachineTests
	{
		[Fact]
		public void theMachineWantsACoinThenTakesItAndDropsAnItemOfItsPool()
		{
			Character hero = WorldScene.hero("floor_5");
			WorldScene.floor(5);
			GameObject machine = WorldScene.place(5, "center", "trading_machine_food");
			WorldScene.enter(5, "center");
			Object asked = null;
			NotificationCenter.getI.addCallback("uiShowTradingMachineSureMenu", sender => asked = sender);

			machine.GetComponent<tk2dUIItem>().SimulateClick();
			Assert.Equal(WorldScene.text("Talk: COINS_PHRASE"), WorldScene.said(hero));
			Assert.Null(asked);

			hero.model.addInventoryItem("coin", 1);
			machine.GetComponent<tk2dUIItem>().SimulateClick();
			Assert.Same(machine.GetComponent<TradingMachine>(), asked);

			machine.GetComponent<TradingMachine>().Pay();
			Assert.Equal(-1, hero.model.checkInventoryContainsItem("coin"));
			Assert.Single(hero.model.getInventory());
			Assert.Contains((hero.model.getInventory()[0] as DbObject).getDataValue("identity"), new[] { "water", "chocolate", "cola", "nut", "milk", "overdue_milk" });
		}
	}
}
