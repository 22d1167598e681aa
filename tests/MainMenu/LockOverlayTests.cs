/*
 * Drives frames by hand to check when UI_LockOverlay removes its object. Ten 0.2 s frames, five
 * per second, leave it in place. At Engine.FrameTime frames it is still there after 0.9 s and gone
 * after 1.1 s.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class LockOverlayTests
	{
		[Fact]
		public void theLockOverlayGoesOnceTheFrameRatePassesTen()
		{
			TestSetup.newScene();
			new GameObject("lock_overlay").AddComponent<UI_LockOverlay>();
			for (int i = 0; i < 10; i++) Engine.Step(0.2f);
			Assert.NotNull(GameObject.Find("lock_overlay"));

			Engine.Step(Engine.FrameTime);
			Engine.Run(0.9f);
			Assert.NotNull(GameObject.Find("lock_overlay"));
			Engine.Run(0.2f);
			Assert.Null(GameObject.Find("lock_overlay"));
		}
	}
}
