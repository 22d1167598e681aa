using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class SleepTests
	{
		static void setRow(string table, string key, string keyValue, string field, string value)
		{
			DbObject row = DbManager.instance.getDataFromTable(table, key, keyValue);
			row.setDataValue(field, value);
			DbManager.instance.save(row);
		}

		static string hud(string path)
		{
			return GameObject.Find("UI").transform.Find("CharacterInfo/" + path + "/text_info").GetComponent<tk2dTextMesh>().text;
		}

		/// <summary>
		/// Sleeps hours from the bed's menu and waits for the night's screen; returns its text.
		/// </summary>
		static tk2dTextMesh sleep(GameObject bed, int hours)
		{
			bed.GetComponent<tk2dUIItem>().SimulateClick();
			Transform menu = GameObject.Find("UI").transform.Find("Modal/sleeping_manager");
			for (int i = 1; i < hours; i++)
				menu.Find("plus").GetComponent<tk2dUIItem>().SimulateClick();
			menu.Find("sleep").GetComponent<tk2dUIItem>().SimulateClick();
			Assert.False(menu.gameObject.activeSelf);
			Engine.Run(2f);
			return GameObject.Find("preload_overlay").transform.Find("sleep/texts/event_text").GetComponent<tk2dTextMesh>();
		}

		static void dismiss()
		{
			Engine.PressKey(KeyCode.Space);
			Engine.Step(0.05f);
			Engine.ReleaseKey(KeyCode.Space);
			Engine.Step(0.05f);
			Assert.Null(GameObject.Find("preload_overlay"));
		}

		/// <summary>
		/// Every night is bad and brings one of these; the events manager reads them anew (it
		/// reads the table once per run).
		/// </summary>
		static void onlyBadEvents(params string[] kept)
		{
			setRow("random_generation_vars", "name", "bad_events_percent", "value", "101");
			System.Collections.ArrayList events = DbManager.instance.fetch("events");
			for (int i = events.Count - 1; i >= 0; i--)
			{
				string name = (events[i] as DbObject).getDataValue("name");
				if (name.StartsWith("BAD") && System.Array.IndexOf(kept, name) < 0)
					DbManager.instance.delete(events[i] as DbObject);
			}
			new EventsManager();
		}

		static GameObject bed()
		{
			GameObject bed = new GameObject("bed");
			bed.AddComponent<tk2dSprite>();
			bed.AddComponent<Bed>();
			return bed;
		}

		[Fact]
		public void aNightThatTakesFoodLeavesNoneWhenTheHeroHasLessThanItTakes()
		{
			Character hero = WorldScene.hero();
			hero.model.food = 10;
			onlyBadEvents("BAD_EVENT_3");
			sleep(bed(), 1);
			Assert.Equal("BAD_EVENT_3", EventsManager.getI.currentEventName);
			Assert.Equal(0f, hero.model.food);
			dismiss();
		}

		[Fact]
		public void theBedsMenuProjectsTheHoursAndSleepingBringsTheNightsEventAppliedOnDismiss()
		{
			Character hero = WorldScene.hero();
			GameObject bed = SleepTests.bed();
			hero.model.health = 50;
			// The perk that halves hunger, and poisoned.
			SettingsManager.getI.passivePerk = "PASSIVE_PERK_2";
			hero.model.isPoison = true;
			// Only two bad events, and every night is bad.
			onlyBadEvents("BAD_EVENT_2", "BAD_EVENT_6");

			bed.GetComponent<tk2dUIItem>().SimulateClick();
			Transform menu = GameObject.Find("UI").transform.Find("Modal/sleeping_manager");
			Assert.True(menu.gameObject.activeSelf);
			Assert.Equal("1", menu.Find("hours_txt").GetComponent<tk2dTextMesh>().text);
			menu.Find("plus").GetComponent<tk2dUIItem>().SimulateClick();
			menu.Find("plus").GetComponent<tk2dUIItem>().SimulateClick();
			Assert.Equal("3", menu.Find("hours_txt").GetComponent<tk2dTextMesh>().text);
			// Each hour: one hunger step (2 food, halved by the perk; 1 health for the poison) and 5
			// health per bed level.
			Assert.Equal("97/100", hud("energy_info"));
			Assert.Equal("62/100", hud("health_info"));
			menu.Find("close").GetComponent<tk2dUIItem>().SimulateClick();
			Assert.False(menu.gameObject.activeSelf);
			Assert.Equal("100 / 100", hud("energy_info"));
			Assert.Equal("50 / 100", hud("health_info"));

			hero.model.isPoison = false;
			tk2dTextMesh night = sleep(bed, 2);
			Assert.Equal(98f, hero.model.food);
			string first = EventsManager.getI.currentEventName;
			Assert.Equal(WorldScene.text(first), night.text);
			Assert.True(night.color.r > night.color.g);
			Assert.False(hero.model.isPoison);
			dismiss();
			Assert.Equal(first == "BAD_EVENT_6", hero.model.isPoison);

			night = sleep(bed, 1);
			Assert.NotEqual(first, EventsManager.getI.currentEventName);
			dismiss();
			Assert.True(hero.model.isPoison);

			// The door's level takes 15 points each from the bad chance: 45 with door 4 is none.
			setRow("random_generation_vars", "name", "bad_events_percent", "value", "45");
			DbObject home = DbManager.instance.fetch("home_progress")[0] as DbObject;
			home.setDataValue("door", "4");
			DbManager.instance.save(home);
			night = sleep(bed, 1);
			Assert.StartsWith("GOOD_EVENT_", EventsManager.getI.currentEventName);
			Assert.True(night.color.g > night.color.r);
			dismiss();
		}
	}
}
