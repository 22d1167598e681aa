/*
 * Exercises DbManager's XML save. The tests cover copying the shipped save into the user's folder,
 * inserting, fetching by equality criteria, saving, deleting, flushing to disk and reloading
 * through a fresh DbManager. They also cover saves with comments or short records, distinct
 * fetches, table clearing, and SavesManager's difficulty and new-game handling. Each test calls
 * deleteAllUserData at its start and end so files on disk don't carry between tests. Criteria
 * added before a fetch are used by that fetch and are not carried to the next one, as the tv
 * delete below relies on.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class SaveTests
	{
		/// <summary>
		/// The save folder lies somewhere under the user's local data folder.
		/// </summary>
		static string saveFolder
		{
			// Finds the folder by searching the local application data tree for DbScheme.xml and
			// taking the first hit; indexing the empty result throws if no copy exists yet.
			get { return Path.GetDirectoryName(Directory.GetFiles(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "DbScheme.xml", SearchOption.AllDirectories)[0]); }
		}

		static DbObject settings
		{
			get { return DbManager.instance.fetch("settings")[0] as DbObject; }
		}

		[Fact]
		public void theShippedSaveIsCopiedAndChangesReachTheDiskOnFlush()
		{
			Engine.Reset();
			// After deleteAllUserData, both Db.xml and DbScheme.xml exist in the save folder.
			DbManager.instance.deleteAllUserData();
			Assert.True(File.Exists(saveFolder + "/Db.xml"));
			Assert.True(File.Exists(saveFolder + "/DbScheme.xml"));

			DbObject row = new DbObject("room_objects");
			row.setDataValue("floor_index", "42");
			row.setDataValue("room", "left");
			row.setDataValue("name", "box");
			row.setDataValue("state", "not_used");
			// This field is not in the scheme; after the reload it reads as an empty string.
			row.setDataValue("not_in_scheme", "dropped");
			DbManager.instance.insert(row, true);

			DbManager.instance.addEqualCriteria("floor_index", "42");
			DbManager.instance.addEqualCriteria("room", "left");
			DbObject found = DbManager.instance.fetch("room_objects")[0] as DbObject;
			found.setDataValue("state", "used");
			DbManager.instance.save(found);

			DbObject other = new DbObject("room_objects");
			other.setDataValue("floor_index", "42");
			other.setDataValue("room", "right");
			other.setDataValue("name", "tv");
			DbManager.instance.insert(other, true);
			DbManager.instance.addEqualCriteria("name", "tv");
			DbManager.instance.delete(DbManager.instance.fetch("room_objects")[0] as DbObject);
			// flush writes the changes, so the fresh DbManager below, which reads the file, sees
			// them.
			DbManager.instance.flush();

			DbManager reloaded = new DbManager();
			reloaded.addEqualCriteria("floor_index", "42");
			ArrayList rows = reloaded.fetch("room_objects");
			// Only the box row remains for floor 42, because the tv row was deleted before the
			// flush.
			Assert.Single(rows);
			Assert.Equal("used", (rows[0] as DbObject).getDataValue("state"));
			Assert.Equal(string.Empty, (rows[0] as DbObject).getDataValue("not_in_scheme"));
			DbManager.instance.deleteAllUserData();
		}

		[Fact]
		public void aSaveWithACommentOrAShortRecordLoadsFiltersAndWritesBack()
		{
			Engine.Reset();
			DbManager.instance.deleteAllUserData();
			string db = File.ReadAllText(saveFolder + "/Db.xml");
			// Adds a comment before the perks table, another inside it, and a record carrying only
			// a name ahead of the existing perk records.
			File.WriteAllText(saveFolder + "/Db.xml", db.Replace("<perks>", "<!-- unlocked by rooms searched --><perks><!-- first --><record name=\"PASSIVE_PERK_3\"/>"));
			DbManager edited = new DbManager();
			edited.addEqualCriteria("need_rooms", "10");
			// The comments and the short record don't stop the need_rooms filter from finding
			// PASSIVE_PERK_2.
			Assert.Equal("PASSIVE_PERK_2", (edited.fetch("perks")[0] as DbObject).getDataValue("name"));
			edited.flush();
			// A fresh load of the written-back file finds 9 perks.
			Assert.Equal(9, new DbManager().fetch("perks").Count);
			DbManager.instance.deleteAllUserData();
		}

		[Fact]
		public void aDistinctFetchKeepsTheMatchingRecordAndClearTableEmptiesTheTable()
		{
			Engine.Reset();
			DbManager.instance.deleteAllUserData();
			foreach (string floor in new[] { "5", "6", "6" })
			{
				DbObject row = new DbObject("room_objects");
				row.setDataValue("floor_index", floor);
				row.setDataValue("name", "box");
				DbManager.instance.insert(row, true);
			}
			DbObject tv = new DbObject("room_objects");
			tv.setDataValue("name", "tv");
			// tv is inserted without the second argument and is then saved with a state.
			DbManager.instance.insert(tv);
			tv.setDataValue("state", "used");
			DbManager.instance.save(tv);
			ArrayList rows = DbManager.instance.fetch("room_objects");
			// In the unfiltered fetch the tv row, inserted last, comes first, and the third box
			// sits at index 3.
			Assert.Equal("used", (rows[0] as DbObject).getDataValue("state"));
			Assert.Equal("box", (rows[3] as DbObject).getDataValue("name"));

			DbManager.instance.setDistinctField("name");
			DbManager.instance.addEqualCriteria("floor_index", "6");
			ArrayList boxes = DbManager.instance.fetch("room_objects");
			// Only the two boxes on floor 6 match, and the distinct name field folds them into a
			// single row.
			Assert.Equal("6", Assert.Single(boxes) is DbObject box ? box.getDataValue("floor_index") : null);

			DbManager.instance.clearTable("perks");
			Assert.Empty(DbManager.instance.fetch("perks"));
			DbManager.instance.deleteAllUserData();
		}

		[Fact]
		public void difficultyIsStoredAndANewGameResetsOnlyTheRunsTables()
		{
			Engine.Reset();
			DbManager.instance.deleteAllUserData();
			// Difficulty arrives as a string level; level 4 gives a factor of 1.5 and level 0
			// gives 0.8.
			SavesManager.getI.difficultyLevelChanged("4");
			Assert.Equal("4", settings.getDataValue("difficulty"));
			Assert.Equal(1.5f, SavesManager.getI.currentDifficultyKoeff);
			SavesManager.getI.difficultyLevelChanged("0");
			Assert.Equal(0.8f, SavesManager.getI.currentDifficultyKoeff);

			DbObject row = new DbObject("room_objects");
			row.setDataValue("floor_index", "7");
			row.setDataValue("room", "center");
			row.setDataValue("name", "box");
			DbManager.instance.insert(row, true);
			// beginNewGame empties run tables such as room_objects, while settings keeps
			// difficulty 0 both in memory and in a fresh load from disk.
			SavesManager.getI.beginNewGame();

			Assert.Empty(DbManager.instance.fetch("room_objects"));
			Assert.Equal("0", settings.getDataValue("difficulty"));
			Assert.Equal("0", new DbManager().fetch("settings")[0] is DbObject s ? s.getDataValue("difficulty") : null);
			DbManager.instance.deleteAllUserData();
		}
	}
}
