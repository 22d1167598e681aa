/*
 * Builds a first-start tower with a corpse in floor 99's left room. It checks the hero's speech,
 * the order in which the Teacher's room hints and tutorials appear, and the action marker over the
 * corpse. The marker shows while Space is held, or all the time once the system menu's markers
 * item is clicked.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class TalkAndHintsTests
	{
		[Fact]
		public void theHeroSpeaksTheHintsComeInOrderAndMarkersShowWhileAskedOrAlways()
		{
			TestSetup.firstStart();
			LevelBuildTests.addEnemy(99, "left", "dead_not_used");
			Transform level = LevelScene.build();
			Transform ui = GameObject.Find("UI").transform;
			new GameObject("middle_center").transform.parent = new GameObject("camera").AddComponent<tk2dCamera>().transform;
			// The Teacher's three hint objects are created by hand; the left hint starts hidden.
			Teacher teacher = new GameObject("teacher").AddComponent<Teacher>();
			GameObject center = teacher.teachCenter = new GameObject("teach_center");
			GameObject left = teacher.teachLeft = new GameObject("teach_left");
			teacher.teachRight = new GameObject("teach_right");
			Engine.Step(0.1f);
			Assert.False(left.activeSelf);

			tk2dTextMesh speech = ui.Find("talking_text").GetComponent<tk2dTextMesh>();
			Character.getInstance().talker.talk("DOOR_LOCKED_PHRASE");
			// The text shown is the language entry for "Talk: " followed by the phrase key.
			Assert.Equal(LanguageManager.Instance.GetTextValue("Talk: DOOR_LOCKED_PHRASE"), speech.text);
			// After 4.1 s the speech text is hidden.
			Engine.Run(4.1f);
			Assert.False(speech.gameObject.activeSelf);

			// The center room first: its hint goes, the side hints and the hunger tutorial come.
			WalkingTests.click(level, "floor_99/room_center");
			// Unity's == reports destroyed objects as null, so the center hint has been destroyed.
			Assert.True(center == null);
			Assert.True(left.activeSelf);
			Assert.True(ui.Find("Modal/tutorials/hunger").gameObject.activeSelf);
			Assert.True(ui.Find("Modal/tutorials/markers").gameObject.activeSelf);
			// Both tutorials are dismissed before the walk to the left room.
			ui.Find("Modal/tutorials/hunger").GetComponent<tk2dUIItem>().SimulateClick();
			ui.Find("Modal/tutorials/markers").GetComponent<tk2dUIItem>().SimulateClick();
			WalkingTests.click(level, "floor_99/room_left");
			Assert.True(left == null);
			// Reaching the left room destroys its hint, and the markers tutorial stays closed.
			Assert.False(ui.Find("Modal/tutorials/markers").gameObject.activeSelf);

			// The marker over the corpse shows while Space is held, and always once the menu says so.
			Transform corpse = level.Find("floor_99/room_left/enemies/enemy_1");
			Engine.PressKey(KeyCode.Space);
			Engine.Step(0.1f);
			// The marker is a clone of action_icon placed under the corpse.
			GameObject marker = corpse.Find("action_icon(Clone)").gameObject;
			Assert.True(marker.activeSelf);
			Assert.Equal("action_icon_eye", marker.GetComponent<tk2dSprite>().CurrentSprite.name);
			Engine.ReleaseKey(KeyCode.Space);
			Engine.Step(0.1f);
			Assert.False(marker.activeSelf);

			QuestTests.key(KeyCode.Escape);
			Engine.Step(0.1f);
			// The markers item in the system menu keeps the marker shown after Space is released.
			ui.Find("Modal/system_menu/markers").GetComponent<tk2dUIItem>().SimulateClick();
			Engine.Step(0.1f);
			Assert.True(marker.activeSelf);
		}
	}
}
