/*
 * Checks how the hero handles weapons in three cases: the draw, swap and holster animation chain
 * with the weapon slot it sets, a fight where weapons are taken from the UI changer slots, and the
 * damage text a quick-use slot derives from the weapon's range and the hero's specs. The first and
 * third tests start from HeroStateTests.buildHero, which resets the engine and user data. Time is
 * advanced with Engine.Run, and state is read back from the Spine skeleton and the tk2d UI
 * objects.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class WeaponsInFightTests
	{
		/// <summary>
		/// Returns the attachment name of the "weapon" slot in the skeleton data; the assertions
		/// treat null as no weapon being shown.
		/// </summary>
		static string slot(BaseSkeletonAnimation anim)
		{
			return anim.skeletonAnimation.skeleton.Data.FindSlot("weapon").AttachmentName;
		}

		[Fact]
		public void drawingSwappingAndHolsteringChainTheirAnimationsAndSetTheWeaponSlot()
		{
			Character hero = HeroStateTests.buildHero();
			BaseSkeletonAnimation body = hero.animationGraphix;
			// Equipping through the inventory only records the weapon name; the slot stays empty
			// until showWeapon draws it.
			hero.weaponChangedByInventory(InventoryItemsConfigsBase.getI.getConfigForItem("knife"));
			Assert.Equal("knife", hero.model.current_weapon);
			Assert.Null(slot(body));

			// Enemies near: the knife is drawn, then the hero stands ready.
			hero.showWeapon();
			Assert.Equal("cold_pick", body.skeletonAnimation.AnimationName);
			Assert.Equal("char_images/weapons/knife", slot(body));
			// The connected animation carries the same weapon attachment as the main body.
			Assert.Equal("char_images/weapons/knife", slot(body.connectedAnimation));
			// 1.1 s lets the pick animation finish, so the hero reaches cold_idle and only then
			// counts as ready to attack.
			Engine.Run(1.1f);
			Assert.True(hero.isReadyForAttack);
			Assert.Equal("cold_idle", body.skeletonAnimation.AnimationName);

			// Swapped to the hands: the knife goes away first, then the hands come up.
			hero.changeWeapon("hands");
			// A swap first plays the hide animation of the weapon being put away; the new weapon's
			// pick starts only after that, and the slot is cleared for the hands.
			Assert.Equal("cold_hide", body.skeletonAnimation.AnimationName);
			Engine.Run(1.1f);
			Assert.Equal("hands_pick", body.skeletonAnimation.AnimationName);
			Assert.Null(slot(body));
			Engine.Run(1.1f);
			Assert.Equal("hands_idle", body.skeletonAnimation.AnimationName);

			// Back to the knife and holstered.
			hero.changeWeapon("knife");
			// 2.2 s covers both steps of the swap, the hide and then the pick.
			Engine.Run(2.2f);
			Assert.Equal("char_images/weapons/knife", slot(body));
			bool holstered = false;
			// The handler is added before outWeapon is called, so the completion event that fires
			// after the hide animation is caught.
			hero.weaponsControl.onWeaponIsOutComplete_evnt += w => holstered = true;
			hero.weaponsControl.outWeapon();
			Assert.Equal("cold_hide", body.skeletonAnimation.AnimationName);
			Engine.Run(1.1f);
			Assert.True(holstered);
			Assert.Null(slot(body));
		}

		[Fact]
		public void aFightGoesOnWithABluntAndAPoleWeaponTakenFromTheChanger()
		{
			// Speed and accuracy 40: the hero strikes first and every blow hits.
			Character hero = CombatScene.build(50, "room_left", new[] { "speed", "40", "accuracy", "40" }, "center:enemy_1");
			hero.model.fightingItemFirst = "bat";
			hero.model.fightingItemSecond = "staff";
			BaseEnemy enemy = CombatScene.enemy(50, "center", "enemy_1");
			CombatScene.walkTo(50, "center");
			// Each changer slot is clicked in turn, and each exchange must lower the enemy's
			// health, so both the bat and the staff must deal damage.
			foreach (string slot in new[] { "item_1", "item_2" })
			{
				float before = enemy.health;
				GameObject.Find("UI").transform.Find("weapons_changer/" + slot).gameObject.SendMessage("OnMouseDown");
				CombatScene.exchange(enemy);
				Assert.True(enemy.health < before);
			}
			// After both slots have struck, the fight goes on until the enemy dies.
			CombatScene.fight(enemy);
			Assert.True(enemy.isDead);
		}

		[Fact]
		public void aQuickUseSlotShowsTheWeaponsDamageFromItsRangeAndTheHerosSpecs()
		{
			Character hero = HeroStateTests.buildHero();
			NotificationCenter.getI.postNotification("showWeaponsChanger", null);
			Transform item = GameObject.Find("UI").transform.Find("weapons_changer/item_2");
			UI_PC_FightingItem slot = item.GetComponent<UI_PC_FightingItem>();

			// Knife 2-4, dexterity 1 meets its need: +0.5 (dexterity times the bonus factor).
			slot.setItem("knife");
			Assert.Equal("knife", hero.model.fightingItemSecond);
			Assert.Equal("knife", item.Find("icon").GetComponent<tk2dSprite>().spriteName);
			// The bonus shifts both ends of the range: 2 + 0.5 = 2.5 and 4 + 0.5 = 4.5.
			Assert.Equal("Damage: 2.5 - 4.5", item.Find("description_txt").GetComponent<tk2dTextMesh>().text);
			Assert.Equal("+0.5", item.Find("bonus/TextMesh0").GetComponent<tk2dTextMesh>().text);

			// Without the dexterity the knife does two thirds and shows the half-damage mark.
			DbObject specs = hero.model.getSpecs();
			specs.setDataValue("dexterity", "0");
			// The specs are saved before refresh so that the slot recomputes from the stored
			// dexterity of 0.
			DbManager.instance.save(specs);
			slot.refresh();
			// Two thirds of each end, rounded to one place: 2 × 2/3 = 1.33 shows as 1.3, and 4 ×
			// 2/3 = 2.67 shows as 2.7.
			Assert.Equal("Damage: 1.3 - 2.7", item.Find("description_txt").GetComponent<tk2dTextMesh>().text);
			Assert.True(item.Find("half_damage").gameObject.activeSelf);

			// An empty name clears the fight slot in the model and shows the not-set image.
			slot.setItem(string.Empty);
			Assert.Equal(string.Empty, hero.model.fightingItemSecond);
			Assert.True(item.Find("not_set_img").gameObject.activeSelf);
		}
	}
}
