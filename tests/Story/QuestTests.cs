/*
 * Drives the special quest windows and holds helpers the other story tests share. scene builds the
 * hero at home with the UI and a 2D camera. roomObject inserts a room_objects row and configures
 * an interactive object from it. click opens windows under UI/Modal/quests, key feeds typed text
 * to the terminals, and state, quest and unlocked read results back from DbManager tables. The
 * tests cover the dead man, the trader, the guard room, two terminals, and the phone with its
 * message quest chain.
 */
using System.Collections;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class QuestTests
	{
		/// <summary>
		/// The hero at Home with the PC UI and the 2D camera the quest windows centre on.
		/// </summary>
		internal static Transform scene()
		{
			HeroStateTests.buildHero();
			GameObject camera = new GameObject("tk2dCamera");
			camera.AddComponent<tk2dCamera>();
			new GameObject("middle_center").transform.parent = camera.transform;
			return GameObject.Find("UI").transform;
		}

		/// <summary>
		/// A room object of the save as GameData builds it: the object prefab named as the object,
		/// its interactive component configured from its room_objects row, the hero beside it.
		/// </summary>
		internal static T roomObject<T>(string name, int floor) where T : BaseInteractiveComponent
		{
			DbObject row = new DbObject("room_objects");
			row.setDataValue("floor_index", floor);
			row.setDataValue("room", "left");
			row.setDataValue("name", name);
			row.setDataValue("state", "not_used");
			DbManager.instance.insert(row, true);
			GameObject go = Object.Instantiate(Resources.Load("Object_prefabs/AnyInteractiveObject")) as GameObject;
			go.name = name;
			go.GetComponent<tk2dSprite>().SetSprite(name);
			T component = go.AddComponent<T>();
			component.floorNum = floor;
			// The name fetch returns this row first only if no earlier room_objects row shares the
			// name.
			DbManager.instance.addEqualCriteria("name", name);
			component.configurate(DbManager.instance.fetch("room_objects")[0] as DbObject, true);
			go.GetComponent<DropGeneragor>().setConfig(floor);
			component.isChecked = true;
			return component;
		}

		internal static void click(Transform ui, string path)
		{
			ui.Find(path).GetComponent<tk2dUIItem>().SimulateClick();
		}

		/// <summary>
		/// Holds the key down for one 1/30 s step with the given text typed, then releases it, so
		/// one frame sees the press.
		/// </summary>
		internal static void key(KeyCode code, string typed = "")
		{
			Engine.PressKey(code);
			Engine.TypeText(typed);
			Engine.Step(1f / 30);
			Engine.ReleaseKey(code);
		}

		static string state(string name)
		{
			// getDataFromTable returns null when no row matches, so this and the helpers below
			// throw a NullReferenceException for an unknown name.
			return DbManager.instance.getDataFromTable("room_objects", "name", name).getDataValue("state");
		}

		static string quest(string name, string field)
		{
			return DbManager.instance.getDataFromTable("quests", "name", name).getDataValue(field);
		}

		internal static bool unlocked(string achievement)
		{
			// An achievement counts as unlocked only when is_unlocked is the string True.
			return DbManager.instance.getDataFromTable("achievements", "name", achievement).getDataValue("is_unlocked") == "True";
		}

		[Fact]
		public void deadManOpensItsWindowFallsThenGivesItsLootAndItsPhoneQuestIsDone()
		{
			Transform ui = scene();
			// quest_4 starts on floor 40; the phone panel is closed by posting closeQuestPhone
			// with that panel as sender.
			QuestsManager.getI.startNextQuest(40);
			Assert.Equal("active", quest("quest_4", "state"));
			NotificationCenter.getI.postNotification("closeQuestPhone", ui.Find("Modal/phone").GetComponent<SpecialQuest_Phone>());
			QuestBeginer man = roomObject<QuestBeginer>("dead_man", 40);
			float x = man.transform.localPosition.x;

			man.GetComponent<tk2dUIItem>().SimulateClick();
			GameObject window = ui.Find("Modal/quests/dead_man").gameObject;
			Assert.True(window.activeSelf);
			Assert.True(ui.GetComponent<GameUI_PC>()._isModal);
			Engine.Step(1f / 30);

			// up_man makes the man fall: the fall sound plays, close hides, achievement 28 unlocks
			// and Escape no longer closes the window.
			click(ui, "Modal/quests/dead_man/up_man");
			Assert.Contains("dead_man_falls", window.GetComponent<EventSounds>().receivedEvents);
			Assert.False(ui.Find("Modal/quests/dead_man/close").gameObject.activeSelf);
			Assert.True(unlocked("achievement_28"));
			key(KeyCode.Escape);
			Assert.True(window.activeSelf);

			// down_man ends the quest. The object becomes used, shows its used sprite and shifts
			// 20 to the left, and exactly one item reaches the inventory or the journal.
			click(ui, "Modal/quests/dead_man/down_man");
			Assert.False(window.activeSelf);
			Assert.Equal("used", state("dead_man"));
			Assert.Equal("dead_man_used", man.GetComponent<tk2dSprite>().CurrentSprite.name);
			Assert.Equal(x - 20f, man.transform.localPosition.x);
			CharacterData model = Character.getInstance().model;
			int found = model.getInventory().Count + model.getJournalItems().Count;
			Assert.Equal(1, found);

			// About a second later quest_4 completes, and its experience takes the hero to level
			// 2.
			Engine.Run(1.1f);
			Assert.Equal("completed", quest("quest_4", "state"));
			Assert.Equal("2", model.getSpecs().getDataValue("level_num"));
		}

		[Fact]
		public void traderWantsOneItemAndOffersAnotherAcceptingSwapsThem()
		{
			Transform ui = scene();
			QuestBeginer trader = roomObject<QuestBeginer>("change_man", 40);
			trader.GetComponent<tk2dUIItem>().SimulateClick();
			SpecialQuest_ChangeMan window = ui.Find("Modal/quests/change_man").GetComponent<SpecialQuest_ChangeMan>();
			string need = window.needItem.getDataValue("identity");
			string have = window.haveItem.getDataValue("identity");
			Assert.NotEqual(need, have);
			// The wanted item is of type food, weapon or medical, differs from the offer, and its
			// identity doubles as the icon's sprite name.
			Assert.Contains(window.needItem.getDataValue("type"), new[] { "food", "weapon", "medical" });
			Assert.Equal(need, window.needIcon.spriteName);
			Assert.True(ui.Find("Modal/quests/change_man/have_not").gameObject.activeSelf);
			Assert.False(ui.Find("Modal/quests/change_man/yes").gameObject.activeSelf);
			// Without the wanted item only have_not shows, and clicking it closes the window.
			click(ui, "Modal/quests/change_man/have_not");
			Assert.False(window.gameObject.activeSelf);

			CharacterData model = Character.getInstance().model;
			model.addInventoryItem(need, 1);
			trader.GetComponent<tk2dUIItem>().SimulateClick();
			// Reopening the trader keeps the same wanted item.
			Assert.Equal(need, window.needItem.getDataValue("identity"));
			click(ui, "Modal/quests/change_man/yes");

			Assert.False(window.gameObject.activeSelf);
			Assert.Equal(-1, model.checkInventoryContainsItem(need));
			Assert.NotEqual(-1, model.checkInventoryContainsItem(have));
			Assert.Equal("used", state("change_man"));
			// Accepting swaps the two items, marks the trader used and unlocks achievement 15.
			Assert.True(unlocked("achievement_15"));
		}

		[Fact]
		public void guardRoomClosesOnEscapeWithItsAchievementAndStaysUnused()
		{
			Transform ui = scene();
			QuestBeginer guard = roomObject<QuestBeginer>("guard_room", 40);
			guard.GetComponent<tk2dUIItem>().SimulateClick();
			Engine.Step(1f / 30);
			// Escape closes the window and unlocks achievement 27 but leaves the object not_used.
			key(KeyCode.Escape);
			Assert.False(ui.Find("Modal/quests/guard_room").gameObject.activeSelf);
			Assert.True(unlocked("achievement_27"));
			Assert.Equal("not_used", state("guard_room"));
		}

		[Fact]
		public void terminalAsksTheQuestionTakesAnswersOnKeysShowsTheFollowUpAndGivesNothingButExperience()
		{
			Transform ui = scene();
			QuestBeginer pc = roomObject<QuestBeginer>("pc_dialog", 40);
			pc.GetComponent<tk2dUIItem>().SimulateClick();
			SpecialQuest_PCDialog window = ui.Find("Modal/quests/pc_dialog").GetComponent<SpecialQuest_PCDialog>();
			Assert.Equal("windows95_loading", window.screen.spriteName);
			// The loading screen shows for about a second before the desktop.
			Engine.Run(1.1f);
			Assert.Equal("windows95_desktop", window.screen.spriteName);
			Assert.Equal("readme.txt", window.documentName.text);

			click(ui, "Modal/quests/pc_dialog/document_icon");
			// Forty seconds lets the text type out fully; shownText holds what has been typed so
			// far, while text holds the whole buffer.
			Engine.Run(40f);
			Assert.Equal("HELLO. I HAVE BEEN WAITING FOR SOMEONE TO CLIMB THIS HIGH.\n1. Who are you?\n2. Where am I?\n3. Goodbye.\n?", window.dialog.shownText);

			// An answer is a digit key then Return, and the chosen digit is echoed before the
			// reply.
			key(KeyCode.Alpha1);
			key(KeyCode.Return);
			Engine.Run(40f);
			Assert.EndsWith("1\nI AM WHAT IS LEFT OF THE STAFF OF THIS TOWER.\n1. Let me out.\n2. Goodbye.\n?", window.dialog.shownText);
			key(KeyCode.Alpha3);
			// A digit not offered on this screen is ignored: 3 adds nothing after the prompt.
			Assert.EndsWith("?", window.dialog.text);
			key(KeyCode.Alpha2);
			key(KeyCode.Return);
			Engine.Run(40f);
			Assert.EndsWith("2\nGOODBYE, SUBJECT.\n\nPress any ke", window.dialog.shownText);

			// Any key closes the window. The quest gives no item, but it gives enough experience
			// to reach level 2 and it unlocks achievement 12.
			key(KeyCode.Space);
			Assert.False(window.gameObject.activeSelf);
			Assert.Equal("used", state("pc_dialog"));
			Assert.Empty(Character.getInstance().model.getInventory());
			Assert.True(unlocked("achievement_12"));
			Assert.Equal("2", Character.getInstance().model.getSpecs().getDataValue("level_num"));
		}

		[Fact]
		public void lastTerminalDeniesAWrongPasswordTakesTheRightOneAndTypesOutTheEnding()
		{
			Transform ui = scene();
			QuestBeginer pc = roomObject<QuestBeginer>("last_pc", 40);
			pc.GetComponent<tk2dUIItem>().SimulateClick();
			SpecialQuest_LastPC window = ui.Find("Modal/quests/last_pc").GetComponent<SpecialQuest_LastPC>();
			Engine.Run(1.1f);
			click(ui, "Modal/quests/last_pc/document_icon");
			Engine.Step(1f / 30);

			// Each character is typed as a press of A carrying that text; the x is erased by
			// Backspace before the guess is typed.
			key(KeyCode.A, "x");
			key(KeyCode.Backspace);
			foreach (char c in "guess")
				key(KeyCode.A, c.ToString());
			Assert.Equal("ACCESS DENIED! \nENTER PASS: guess", window.dialog.text);
			key(KeyCode.Return);
			// A wrong password leaves the cutscene at end_1 and the prompt empty.
			Assert.EndsWith("ACCESS DENIED! \nENTER PASS: ", window.dialog.text);
			Assert.Equal("end_1", CutscenesManager.getI.getCurrentCutscene());

			foreach (char c in "mr.wgmthooh")
				key(KeyCode.A, c.ToString());
			key(KeyCode.Return);
			// The right password switches the current cutscene to end_3 at once, and the ending
			// text types out within 30 s.
			Assert.Equal("end_3", CutscenesManager.getI.getCurrentCutscene());
			Engine.Run(30f);
			Assert.EndsWith("Mr. Wizard, get me the hell out of here.\n \nEXPERIMENT 17: TERMINATED. ALL SUBJECTS RELEASED. THE DOOR ON FLOOR -7 IS OPEN.", window.dialog.shownText);

			key(KeyCode.Space);
			Assert.False(window.gameObject.activeSelf);
			Assert.Equal("used", state("last_pc"));
		}

		[Fact]
		public void phoneRingsShowsTheFloorsNextMessageOpensItCountsItAndItsQuestAdvances()
		{
			Transform ui = scene();
			// sms_count is set to 1. Taking this phone raises it to 2, and achievement 32 stays
			// locked until the next message.
			DbObject smsCount = DbManager.instance.getDataFromTable("achievement_vars", "name", "sms_count");
			smsCount.setDataValue("value", "1");
			DbManager.instance.save(smsCount);
			QuestHolderPhone phone = roomObject<QuestHolderPhone>("phone", 80);
			// Waking the phone plays its vibration sound and shows its animation.
			phone.sleep(false);
			Assert.Contains("phone_vibro_on", phone.GetComponent<EventSounds>().receivedEvents);
			Assert.True(phone.transform.Find("anim").gameObject.activeSelf);

			phone.GetComponent<tk2dUIItem>().SimulateClick();
			// Clicking takes the phone: the object hides and is marked used, and the modal panel
			// opens with a new message from Unknown whose body stays hidden until opened.
			Assert.False(phone.gameObject.activeSelf);
			Assert.Equal("used", state("phone"));
			Transform panel = ui.Find("Modal/phone");
			Assert.True(panel.gameObject.activeSelf);
			Assert.True(ui.GetComponent<GameUI_PC>()._isModal);
			Assert.Equal("Unknown", panel.Find("new_message/name").GetComponent<tk2dTextMesh>().text);
			Assert.False(panel.Find("message").gameObject.activeSelf);
			Assert.Equal("2", DbManager.instance.getDataFromTable("achievement_vars", "name", "sms_count").getDataValue("value"));
			Assert.False(unlocked("achievement_32"));
			Engine.Step(1f / 30);

			click(ui, "Modal/phone/new_message/open");
			Assert.True(panel.Find("message").gameObject.activeSelf);
			Assert.Equal("from: Unknown", panel.Find("message/from").GetComponent<tk2dTextMesh>().text);
			Assert.Equal("Look inside the fridges. Two are enough.", panel.Find("message/body").GetComponent<tk2dTextMesh>().text);
			click(ui, "Modal/phone/message/close");
			Assert.False(panel.gameObject.activeSelf);
			Assert.False(ui.GetComponent<GameUI_PC>()._isModal);

			// After a wardrobe, entering floor 80 left and one fridge, quest_2 is still active and
			// quest_3 waits; the second fridge completes quest_2 and levels the hero to 2.
			QuestsManager.getI.interactiveObjectUsed("wardrobe");
			QuestsManager.getI.heroComesToRoom(80, "left");
			QuestsManager.getI.interactiveObjectUsed("fridge");
			Assert.Equal("active", quest("quest_2", "state"));
			Assert.Equal("waiting", quest("quest_3", "state"));
			QuestsManager.getI.interactiveObjectUsed("fridge");
			Assert.Equal("completed", quest("quest_2", "state"));
			Assert.Equal("2", Character.getInstance().model.getSpecs().getDataValue("level_num"));

			// The next quest on floor 80 puts its message into the panel and unlocks achievement
			// 32.
			QuestsManager.getI.startNextQuest(80);
			Assert.Equal("Ten more. Then we talk.", panel.Find("message/body").GetComponent<tk2dTextMesh>().text);
			Assert.True(unlocked("achievement_32"));
		}
	}
}
