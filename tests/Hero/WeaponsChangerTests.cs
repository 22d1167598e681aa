/*
 * Checks the weapons changer in an items scene. It is hidden until the inventory opens, then shows
 * the hands and the knife in its two slots, and a click on a slot takes that slot's weapon. It
 * also steps the speed switcher, which sets the hero's move speed, the enemies' gameplay speed and
 * the animation time scale together.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class WeaponsChangerTests
	{
		/// <summary>
		/// Returns whether the named child of a slot is active.
		/// </summary>
		static bool on(Transform slot, string part)
		{
			return slot.Find(part).gameObject.activeSelf;
		}

		[Fact]
		public void theChangerShowsTheFightSlotsASlotClickTakesItsWeaponAndTheSpeedSwitcherSpeedsUp()
		{
			Character hero = ItemsScene.build("knife");
			hero.model.fightingItemSecond = "knife";
			Transform changer = ItemsScene.ui.Find("weapons_changer");
			Transform first = changer.Find("item_1"), second = changer.Find("item_2");
			Assert.False(changer.gameObject.activeSelf);

			ItemsScene.openInventory();
			Assert.True(changer.gameObject.activeSelf);
			Assert.Equal("hands", first.Find("icon").GetComponent<tk2dSprite>().spriteName);
			Assert.True(on(first, "selected"));
			Assert.Equal("knife", second.Find("icon").GetComponent<tk2dSprite>().spriteName);
			// This is the same 2.5 to 4.5 range a quick-use slot shows for the knife at the
			// default specs.
			Assert.Equal("Damage: 2.5 - 4.5", second.Find("description_txt").GetComponent<tk2dTextMesh>().text);
			Assert.False(on(second, "selected"));

			second.gameObject.SendMessage("OnMouseDown");
			Assert.Equal("knife", hero.model.current_weapon);
			Assert.Equal("knife", hero.weaponsControl.currentWeaponName);
			Assert.True(on(second, "selected"));
			Assert.False(on(first, "selected"));

			// Each click steps the speed: x1.5, x2, then back to x1.
			tk2dUIItem speed = ItemsScene.ui.Find("speed_switcher").GetComponent<tk2dUIItem>();
			speed.SimulateClick();
			// At x1.5 the move speed is 3, which gives a base of 2 (3 / 1.5).
			Assert.Equal(3f, hero.model.moveSpeed);
			Assert.Equal(1.5f, EnemiesManager.getI.currentGameplaySpeed);
			Assert.Equal(1.5f, hero.animationGraphix.skeletonAnimation.timeScale);
			Assert.Equal("x1.5", ItemsScene.ui.Find("speed_switcher/text").GetComponent<tk2dTextMesh>().text);
			speed.SimulateClick();
			// The second click gives x2 and the third wraps back to x1, where the move speed is 2
			// again.
			speed.SimulateClick();
			Assert.Equal(2f, hero.model.moveSpeed);
			Assert.Equal(1f, EnemiesManager.getI.currentGameplaySpeed);
		}
	}
}
