/*
 * Opens the cutscenes menu after unlocking endings and checks each button through clickable.
 * clickable asserts that the collider, the icon and the locked marker agree, and returns whether
 * the button is open. After end_2 and end_4 are unlocked, endOne stays closed and a click on
 * endTwo loads CutscenesShowcase in showcase mode with end_2 chosen. With only end_3 unlocked,
 * endFour stays closed.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class CutscenesMenuTests
	{
		static bool clickable(tk2dUIItem button)
		{
			// The collider decides whether the button takes clicks, and the icon and locked marker
			// must show the same state.
			bool open = button.GetComponent<BoxCollider>().enabled;
			Assert.Equal(open, button.transform.Find("icon").gameObject.activeSelf);
			Assert.Equal(!open, button.transform.Find("locked").gameObject.activeSelf);
			return open;
		}

		[Fact]
		public void onlyUnlockedCutscenesCanBeClickedAndAClickShowsIt()
		{
			TestSetup.firstStart();
			CutscenesManager.getI.unlockCutscene("end_2");
			CutscenesManager.getI.unlockCutscene("end_4");
			UI_PC_CutscenesMenu menu = MenuObjects.cutscenesMenu(null, true);
			Engine.Step(Engine.FrameTime);
			Assert.True(clickable(menu.startOne));
			Assert.False(clickable(menu.endOne));
			Assert.True(clickable(menu.endTwo));
			Assert.True(clickable(menu.endThree));
			Assert.True(clickable(menu.endFour));

			CutscenesManager.getI.unlockCutscene("end_3");
			Assert.Equal("Truely", DbManager.instance.getDataFromTable("cutscenes", "name", "end_3").getDataValue("is_unlocked"));

			menu.endTwo.SimulateClick();
			Engine.Step(Engine.FrameTime);
			Assert.Equal("CutscenesShowcase", Application.loadedLevelName);
			Assert.Equal("end_2", CutscenesManager.getI.cutsceneForShow);
			Assert.True(CutscenesManager.getI.isShowcaseMode);
		}

		[Fact]
		public void theThirdEndingAloneLeavesTheFourthLocked()
		{
			TestSetup.firstStart();
			CutscenesManager.getI.unlockCutscene("end_3");
			UI_PC_CutscenesMenu menu = MenuObjects.cutscenesMenu(null, true);
			Engine.Step(Engine.FrameTime);
			Assert.True(clickable(menu.endThree));
			Assert.False(clickable(menu.endFour));
		}
	}
}
