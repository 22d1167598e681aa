/*
 * Tests the three ending objects. Each is built by endingObject on a fresh quest scene, with
 * scene-load requests recorded in requested and one note in the journal, so the tests can see an
 * ending clear it. The tests then check the requested scene, the cutscene set up in
 * CutscenesManager, and the achievements and settings each ending writes.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class EndingTests
	{
		/// <summary>
		/// Name of the last scene the code under test asked to load; null means none was asked for.
		/// </summary>
		static string requested;

		/// <summary>
		/// Writes one field of the first settings row and saves it.
		/// </summary>
		static void setting(string field, string value)
		{
			DbObject settings = DbManager.instance.fetch("settings")[0] as DbObject;
			settings.setDataValue(field, value);
			DbManager.instance.save(settings);
		}

		/// <summary>
		/// Builds a fresh quest scene, clears the scene-load record, adds one journal note, then
		/// puts the component of type T on an object with a sprite and marks it as checked.
		/// </summary>
		static T endingObject<T>() where T : BaseInteractiveComponent
		{
			QuestTests.scene();
			requested = null;
			Engine.SceneLoaded = name => requested = name;
			Character.getInstance().model.addJournalItem("STORY_NOTE_1");
			GameObject go = new GameObject("finish");
			go.AddComponent<tk2dSprite>();
			T component = go.AddComponent<T>();
			component.isChecked = true;
			return component;
		}

		[Fact]
		public void finishUnlocksItsAchievementsAndHardcoreStartsANewSaveAndAsksForTheEndingCutscene()
		{
			FinishGameObject finish = endingObject<FinishGameObject>();
			// With difficulty 3, finishing marks hardcore available and unlocks achievements 6 and
			// 25 but not 14, which the secret ending unlocks.
			setting("difficulty", "3");
			finish.GetComponent<tk2dUIItem>().SimulateClick();
			Engine.Step(1f / 30);

			Assert.Equal("CutscenesShowcase", requested);
			Assert.Equal("end_1", CutscenesManager.getI.cutsceneForShow);
			Assert.True(CutscenesManager.getI.isEnd);
			Assert.False(CutscenesManager.getI.isShowcaseMode);
			Assert.Equal("True", (DbManager.instance.fetch("settings")[0] as DbObject).getDataValue("is_hc_available"));
			Assert.True(QuestTests.unlocked("achievement_6"));
			Assert.True(QuestTests.unlocked("achievement_25"));
			Assert.False(QuestTests.unlocked("achievement_14"));
			Assert.Empty(DbManager.instance.fetch("journal"));
		}

		[Fact]
		public void secretEndingOnlyOnFloorMinus7AsksForTheFourthEnding()
		{
			SuperSecretEndingItem item = endingObject<SuperSecretEndingItem>();
			setting("difficulty", "4");
			item.action();
			Engine.Step(1f / 30);
			// Away from floor_-7 the action requests no scene.
			Assert.Null(requested);

			Character.getInstance().model.floor_name = "floor_-7";
			item.action();
			Engine.Step(1f / 30);
			Assert.Equal("CutscenesShowcase", requested);
			Assert.Equal("end_4", CutscenesManager.getI.cutsceneForShow);
			Assert.True(QuestTests.unlocked("achievement_14"));
			Assert.Empty(DbManager.instance.fetch("journal"));
		}

		[Fact]
		public void demoEndTakesTheTapeAndAsksForFinish()
		{
			DemoEndComponent end = endingObject<DemoEndComponent>();
			end.action();
			Engine.Run(1.5f);
			// Without audio_tape_2 the action requests no scene, even after 1.5 s.
			Assert.Null(requested);

			Character.getInstance().model.addInventoryItem("audio_tape_2", 1);
			end.action();
			Assert.Equal(-1, Character.getInstance().model.checkInventoryContainsItem("audio_tape_2"));
			Engine.Run(1.1f);
			// With the tape, the action removes it from the inventory at once and requests finish
			// about a second later.
			Assert.Equal("finish", requested);
		}
	}
}
