/*
 * Checks the two ways the credits end: Return after one second loads main_menu at once. With no
 * key, the level name is still empty at 119 seconds and becomes main_menu by 120.1 seconds.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class CreditsTests
	{
		[Fact]
		public void creditsReturnToTheMainMenuOnAKeyOrAfterTwoMinutes()
		{
			TestSetup.newScene();
			new GameObject("credits").AddComponent<Credits>();
			Engine.Run(1f);
			Engine.PressKey(KeyCode.Return);
			Engine.Step(Engine.FrameTime);
			Assert.Equal("main_menu", Application.loadedLevelName);

			TestSetup.newScene();
			new GameObject("credits").AddComponent<Credits>();
			Engine.Run(119f);
			Assert.Equal("", Application.loadedLevelName);
			Engine.Run(1.1f);
			Assert.Equal("main_menu", Application.loadedLevelName);
		}
	}
}
