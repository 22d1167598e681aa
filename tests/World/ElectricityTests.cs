/*
 * Drives a full repair of two broken floor shields through the real UI and checks the saved floor
 * data it changes. Every floor from 10 down to 2 is first switched off. A shield on floor 10 is
 * then repaired with its part, and one on floor 5 is paid for with food and health. The helpers
 * read floor power back from the floors table as the strings "True" and "False", and they find
 * modal panels under the UI object by name.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class ElectricityTests
	{
		static string power(int floor)
		{
			return DbManager.instance.getDataFromTable("floors", "name", "floor_" + floor).getDataValue("shield_enabled");
		}

		static GameObject panel(string name)
		{
			return GameObject.Find("UI").transform.Find("Modal/" + name).gameObject;
		}

		static void click(string panelName, string button)
		{
			// One 0.05 s step runs before each click, so the click lands after a frame has passed
			// on the panel just opened.
			Engine.Step(0.05f);
			panel(panelName).transform.Find(button).GetComponent<tk2dUIItem>().SimulateClick();
		}

		[Fact]
		public void aBrokenShieldIsRepairedWithItsPartOrAtARandomCostAndPowersTheFloorsBelow()
		{
			Character hero = WorldScene.hero("floor_10");
			for (int n = 10; n > 1; n--)
			{
				DbObject row = DbManager.instance.getDataFromTable("floors", "name", "floor_" + n);
				row.setDataValue("shield_enabled", "False");
				DbManager.instance.save(row);
				// Refreshes each floor's look after the switch-off, so a no_electricity object
				// exists under it for the later check that the repair removes it.
				WorldScene.floor(n).GetComponent<Floor>().checkElectrecity(Resources.Load("Floor/no_electricity"));
			}
			GameObject upper = WorldScene.place(10, "center", "electricity_shield");
			GameObject lower = WorldScene.place(5, "center", "electricity_shield");
			InteractiveElectricityShield shield = upper.GetComponent<InteractiveElectricityShield>();
			// The characters after the first nine of the shield's state name the part it needs.
			string part = shield.state.Substring(9);
			Assert.Contains(part, new[] { "wires", "scotch", "copper_wires", "mechanism", "generator" });
			WorldScene.enter(10, "center");
			WorldScene.enter(5, "center");

			// Without the part the shield asks for it in the risky dialog.
			upper.GetComponent<tk2dUIItem>().SimulateClick();
			Assert.True(panel("elevator_dialog").activeSelf);
			Assert.Equal("- " + WorldScene.text("InventoryItemName: " + part), panel("elevator_dialog").transform.Find("item_name").GetComponent<tk2dTextMesh>().text);
			click("elevator_dialog", "no");
			Assert.False(panel("elevator_dialog").activeSelf);

			// With the part in the bag the sure menu repairs it with the part.
			hero.model.addInventoryItem(part, 1);
			upper.GetComponent<tk2dUIItem>().SimulateClick();
			Assert.True(panel("elevator_sure_menu").activeSelf);
			click("elevator_sure_menu", "yes");
			Assert.False(panel("elevator_sure_menu").activeSelf);
			Assert.Equal("used", shield.state);
			Assert.Equal(-1, hero.model.checkInventoryContainsItem(part));
			Engine.Step(0.05f);
			// Power runs down from the repaired shield to floor 6 and stops at floor 5, whose own
			// shield is still broken, so the achievement stays locked.
			for (int n = 10; n > 5; n--)
			{
				Assert.Equal("True", power(n));
				Assert.Null(GameObject.Find("Level").transform.Find("floor_" + n + "/no_electricity"));
			}
			Assert.Equal("False", power(5));
			Assert.Equal("False", DbManager.instance.getDataFromTable("achievements", "name", "achievement_2").getDataValue("is_unlocked"));

			// Without the part: food pays first, then health; it may take a few tries.
			hero.model.food = 3;
			lower.GetComponent<tk2dUIItem>().SimulateClick();
			click("elevator_dialog", "yes");
			// Three food cannot cover the cost, so food falls to zero and the rest is taken from
			// health.
			Assert.Equal(0f, hero.model.food);
			Assert.InRange(hero.model.health, 89f, 98f);
			hero.model.food = 100;
			// Food is refilled so each try is paid from it; the repair can fail, so it is retried
			// up to 30 times until the state reads used.
			for (int i = 0; i < 30 && lower.GetComponent<BaseInteractiveComponent>().state != "used"; i++)
			{
				lower.GetComponent<tk2dUIItem>().SimulateClick();
				click("elevator_dialog", "yes");
			}
			Assert.Equal("used", lower.GetComponent<BaseInteractiveComponent>().state);
			Assert.Equal(WorldScene.text("Talk: electricity_shield_repaired"), WorldScene.said(hero));
			for (int n = 5; n > 1; n--)
				Assert.Equal("True", power(n));
			// Every floor has power again.
			Assert.Equal("True", DbManager.instance.getDataFromTable("achievements", "name", "achievement_2").getDataValue("is_unlocked"));
		}
	}
}
