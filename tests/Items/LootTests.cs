/*
 * Checks the loot from searching containers: DropGeneragor components on named GameObjects add
 * items to the hero. They also spawn LootItem objects under the UI that fly off over time and show
 * name popups. The popups and flying helpers scan the UI root's direct children, and findLoot
 * returns the first LootItem or null. Time is advanced with Engine.Run so that popups, flights and
 * the delay before the journal showcase can be checked.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class LootTests
	{
		static List<string> popups()
		{
			List<string> names = new List<string>();
			foreach (Transform child in ItemsScene.ui)
				if (child.name == "loot_item_name_popup")
					names.Add(child.GetComponent<tk2dTextMesh>().text);
			return names;
		}

		static int flying()
		{
			int count = 0;
			foreach (Transform child in ItemsScene.ui)
				if (child.GetComponent<LootItem>() != null)
					count++;
			return count;
		}

		[Fact]
		public void searchingAContainerGivesItsFloorsLootThatFliesToTheBag()
		{
			Character hero = ItemsScene.build();
			GameObject fridge = new GameObject("fridge");
			// The setConfig argument is the floor number, as the wardrobe loop's floor list shows.
			fridge.AddComponent<DropGeneragor>().setConfig(90);
			fridge.GetComponent<DropGeneragor>().getDrop();

			// The fridge always holds water; the meat of the lower floors never comes up here.
			Assert.Equal("water", (hero.model.getInventory()[0] as DbObject).getDataValue("identity"));
			Assert.Equal(-1, hero.model.checkInventoryContainsItem("meat"));
			// The hero started with nothing, so one LootItem should be flying for each row the
			// search added.
			int items = hero.model.getInventory().Count;
			Assert.Equal(items, flying());

			Engine.Run(1f);
			Assert.Equal("Water", popups()[0]);
			// The wait allows half a second per item plus one second (2.5 s for three items),
			// after which no LootItem remains.
			Engine.Run(0.5f * items + 1f);
			Assert.Equal(0, flying());

			// A note goes to the journal, a tape unlocks the next recording and is not kept.
			GameObject locker = new GameObject("bedside_table");
			locker.AddComponent<DropGeneragor>().getDrop("EXPERIMENT_NOTE_1");
			// Index 0 means the note is the first journal entry; it went to the journal, and its
			// popup names it.
			Assert.Equal(0, hero.model.checkJournalContainsItem("EXPERIMENT_NOTE_1"));
			Assert.Equal("Experiment note", findLoot().itemName);
			locker.GetComponent<DropGeneragor>().getDrop("audio_tape_2");
			// Only known dictaphone rows are fetched, and record_1 being the first shows that the
			// tape unlocked a recording.
			DbManager.instance.addEqualCriteria("isKnown", "True");
			Assert.Equal("record_1", (DbManager.instance.fetch("dictaphone")[0] as DbObject).getDataValue("name"));
			Assert.Equal(-1, hero.model.checkInventoryContainsItem("audio_tape_2"));
			Engine.Run(2f);
			Assert.Equal(0, flying());

			// An empty search makes the hero say so.
			new GameObject("tv").AddComponent<DropGeneragor>().getDrop();
			// The tv gets no setConfig, and its search yields nothing.
			Assert.Equal("Nothing here.", ItemsScene.ui.Find("talking_text").GetComponent<tk2dTextMesh>().text);
		}

		[Fact]
		public void eachQuarterOfTheTowersWardrobesHidesAPieceOfThePhotoWhoseNoteComesASecondLaterAndFromTheBagGoesBackToIt()
		{
			Character hero = ItemsScene.build();
			Transform showcase = ItemsScene.ui.Find("Modal/journal_showcase");
			Transform bag = ItemsScene.openInventory();
			// Floors 87, 62, 37 and 12: the wardrobes there are searched until the piece comes up.
			for (int piece = 1; piece <= 4; piece++)
			{
				DropGeneragor wardrobe = new GameObject("wardrobe").AddComponent<DropGeneragor>();
				wardrobe.setConfig(112 - 25 * piece);
				// The 200-try cap keeps the loop finite, and the assert that follows fails if the
				// piece never comes up.
				for (int i = 0; i < 200 && hero.model.checkInventoryContainsItem("piece_of_photo_" + piece) == -1; i++)
					wardrobe.getDrop();
				Assert.NotEqual(-1, hero.model.checkInventoryContainsItem("piece_of_photo_" + piece));
			}
			// At 0.9 s the showcase is still closed and the bag open; by 1.1 s the showcase has
			// opened, the bag has closed, and time is paused with timeScale 0.
			Engine.Run(0.9f);
			Assert.False(showcase.gameObject.activeSelf);
			Assert.True(bag.gameObject.activeSelf);

			Engine.Run(0.2f);
			Assert.True(showcase.gameObject.activeSelf);
			Assert.False(bag.gameObject.activeSelf);
			// The showcase shows Photo 4, the last piece found.
			Assert.Equal("Photo 4", showcase.Find("text_showcase/name_txt").GetComponent<tk2dTextMesh>().text);
			Assert.Equal(0f, Time.timeScale);

			// Found as loot, its note closes alone; used from the bag, it goes back to the bag.
			Engine.Step(1f / 30);
			showcase.Find("close").GetComponent<tk2dUIItem>().SimulateClick();
			Assert.False(showcase.gameObject.activeSelf);
			// Closing a showcase that came from loot leaves the UI non-modal, and the bag stays
			// closed until it is opened again.
			Assert.False(ItemsScene.ui.GetComponent<GameUI_PC>()._isModal);
			ItemsScene.openInventory();
			ItemsScene.drag("piece_of_photo_3", bag.Find("char_info"));
			Assert.True(showcase.gameObject.activeSelf);
			showcase.Find("close").GetComponent<tk2dUIItem>().SimulateClick();
			Assert.False(showcase.gameObject.activeSelf);
			Assert.True(bag.gameObject.activeSelf);
		}

		static LootItem findLoot()
		{
			foreach (Transform child in ItemsScene.ui)
				if (child.GetComponent<LootItem>() != null)
					return child.GetComponent<LootItem>();
			return null;
		}
	}
}
