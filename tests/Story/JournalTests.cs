/*
 * Covers notes and recordings: the journal list in the bag and its full-screen view, the paper
 * object that hands out the next storyline note, and the dictaphone panel that plays known records
 * with subtitles. JournalManager picks the next note. Found notes live on the hero's
 * CharacterData, and record state lives in the dictaphone table, where isKnown marks a found
 * record.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class JournalTests
	{
		[Fact]
		public void journalListsTheFoundNotesMarksNewOnesAndOpensANoteFullScreen()
		{
			Transform ui = QuestTests.scene();
			CharacterData model = Character.getInstance().model;
			// With no notes found, the next note is the first story note. The experiment note does
			// not advance the storyline, so after note 1 the next is note 2.
			Assert.Equal("STORY_NOTE_1", JournalManager.getI.getNextJournalItem());
			model.addJournalItem("EXPERIMENT_NOTE_1");
			model.addJournalItem("STORY_NOTE_1");
			Assert.Equal("STORY_NOTE_2", JournalManager.getI.getNextJournalItem());

			QuestTests.click(ui, "Bag");
			Transform rows = ui.Find("Inventory/journal/ScrollableArea/Content");
			Assert.Equal(2, rows.childCount);
			Assert.Equal("Journal: 2/52", ui.Find("Inventory/journal/title").GetComponent<tk2dTextMesh>().text);
			Assert.False(ui.Find("Inventory/journal/empty_text").gameObject.activeSelf);
			// The second row, holding the story note, sits at y -49.
			Assert.Equal(-49f, rows.GetChild(1).localPosition.y);
			Assert.Equal("Note 1", rows.GetChild(1).Find("name_txt").GetComponent<tk2dTextMesh>().text);
			Assert.True(rows.GetChild(1).Find("new").gameObject.activeSelf);

			// Clicking a row hides the inventory and opens that note in the modal showcase.
			rows.GetChild(1).gameObject.SendMessage("OnMouseDown");
			Assert.False(ui.Find("Inventory").gameObject.activeSelf);
			Transform showcase = ui.Find("Modal/journal_showcase");
			Assert.True(showcase.gameObject.activeSelf);
			Assert.Equal("Note 1", showcase.Find("text_showcase/name_txt").GetComponent<tk2dTextMesh>().text);
			Assert.Equal("A torn page, number 1. The handwriting gets worse with every floor.", showcase.Find("text_showcase/text").GetComponent<tk2dTextMesh>().text);
			Engine.Step(1f / 30);
			showcase.Find("close").GetComponent<tk2dUIItem>().SimulateClick();
			Assert.False(showcase.gameObject.activeSelf);
			Assert.True(ui.Find("Inventory").gameObject.activeSelf);
			Engine.Step(1f / 30);
			Assert.Equal(2, rows.childCount);
			// After it is viewed, the opened note loses its new marker, while the unopened
			// experiment note keeps it.
			Assert.False(rows.GetChild(1).Find("new").gameObject.activeSelf);
			Assert.True(rows.GetChild(0).Find("new").gameObject.activeSelf);
		}

		[Fact]
		public void aPaperHoldsTheNextStorylineNoteAndIsGoneOnceTheJournalIsComplete()
		{
			// The hero is on floor 5 with the first note found, so the paper should hand out note
			// 2.
			Character hero = WorldScene.hero("floor_5");
			WorldScene.floor(5);
			hero.model.addJournalItem("STORY_NOTE_1");
			GameObject paper = WorldScene.place(5, "left", "paper");
			WorldScene.enter(5, "left");
			paper.GetComponent<tk2dUIItem>().SimulateClick();
			Assert.Equal(1, hero.model.checkJournalContainsItem("STORY_NOTE_2"));
			Assert.Equal(-1, hero.model.checkJournalContainsItem("EXPERIMENT_NOTE_1"));
			// The paper gives the next storyline note rather than the experiment note, and its
			// room_objects row is marked used.
			Assert.Equal("used", DbManager.instance.getDataFromTable("room_objects", "name", "paper").getDataValue("state"));

			// Every storyline note found (the experiment note is optional): the room wakes without it.
			for (int n = 3; n <= 51; n++)
				hero.model.addJournalItem("STORY_NOTE_" + n);
			// An empty string from getNextJournalItem means no storyline note is left.
			Assert.Equal("", JournalManager.getI.getNextJournalItem());
			WorldScene.enter(5, "left");
			Engine.Step(1f / 30);
			// Entering the room again removes both the paper object and its row.
			Assert.Null(GameObject.Find("Level").transform.Find("floor_5/room_left/items/paper"));
			Assert.Null(DbManager.instance.getDataFromTable("room_objects", "name", "paper"));
		}

		[Fact]
		public void dictaphonePlaysTheFoundRecordingsInOrderWithSubtitlesAndStops()
		{
			Transform ui = QuestTests.scene();
			Engine.Step(1f / 30);
			Transform dictaphone = ui.Find("CharacterInfo/dictapone_controller");
			// The panel is hidden before any record is known.
			Assert.False(dictaphone.gameObject.activeSelf);

			foreach (string record in new[] { "record_1", "record_2" })
			{
				DbObject row = DbManager.instance.getDataFromTable("dictaphone", "name", record);
				row.setDataValue("isKnown", "True");
				DbManager.instance.save(row);
			}
			// uiDictaphonePlayLast plays the newest known record, here record_2 of two, and shows
			// its subtitle and the pause icon.
			NotificationCenter.getI.postNotification("uiDictaphonePlayLast", null);
			EventSounds sounds = dictaphone.GetComponent<EventSounds>();
			tk2dTextMesh subs = dictaphone.Find("subs").GetComponent<tk2dTextMesh>();
			Assert.Equal("play_record_2_en", sounds.receivedEvents[sounds.receivedEvents.Count - 1]);
			Assert.True(subs.gameObject.activeSelf);
			Assert.Equal("They do not sleep. I hear them behind every door.", subs.text);
			Assert.Equal("2/2", dictaphone.Find("counter").GetComponent<tk2dTextMesh>().text);
			Assert.True(dictaphone.Find("icon/pause").gameObject.activeSelf);

			// Within 21 s record 2 has ended, which sends stop_dictaphone and hides the subtitles.
			Engine.Run(21f);
			Assert.Equal("stop_dictaphone", sounds.receivedEvents[sounds.receivedEvents.Count - 1]);
			Assert.False(subs.gameObject.activeSelf);

			dictaphone.Find("left").GetComponent<tk2dUIItem>().SimulateClick();
			Assert.Equal("1/2", dictaphone.Find("counter").GetComponent<tk2dTextMesh>().text);
			// Stepping left reaches the first record, where the left arrow hides.
			Assert.False(dictaphone.Find("left").gameObject.activeSelf);
			dictaphone.Find("icon").GetComponent<tk2dUIItem>().SimulateClick();
			Assert.Equal("play_record_1_en", sounds.receivedEvents[sounds.receivedEvents.Count - 1]);
			Assert.Equal("Day one. The lift is dead, so I take the stairs.", subs.text);
			// A second click on the icon stops playback and hides the subtitles.
			dictaphone.Find("icon").GetComponent<tk2dUIItem>().SimulateClick();
			Assert.False(subs.gameObject.activeSelf);

			// A tape found while a record plays stops that record, and the new one plays in full.
			dictaphone.Find("icon").GetComponent<tk2dUIItem>().SimulateClick();
			// Record 1 is left ten seconds into playback when the new tape arrives.
			Engine.Run(10f);
			DbObject third = DbManager.instance.getDataFromTable("dictaphone", "name", "record_3");
			third.setDataValue("isKnown", "True");
			DbManager.instance.save(third);
			NotificationCenter.getI.postNotification("uiDictaphonePlayLast", null);
			Assert.Equal(new[] { "stop_dictaphone", "play_record_3_en" }, sounds.receivedEvents.GetRange(sounds.receivedEvents.Count - 2, 2));
			// Record 3 still shows subtitles at 15 s and has ended by 21 s, so it ran its full
			// length from its own start.
			Engine.Run(15f);
			Assert.True(subs.gameObject.activeSelf);
			Engine.Run(6f);
			Assert.False(subs.gameObject.activeSelf);
		}
	}
}
