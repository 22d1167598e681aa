using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class DuelTests
	{
		static BaseSkeletonAnimation graphix(string name, string animations)
		{
			GameObject go = new GameObject(name);
			go.SetActive(false);
			go.AddComponent<SkeletonAnimation>().animationNames = animations;
			BaseSkeletonAnimation anim = go.AddComponent<BaseSkeletonAnimation>();
			return anim;
		}

		/// <summary>
		/// The duel scene: the hero's side runs, the opponent's side is still off.
		/// </summary>
		static CharacterNew duel(out EnemyNew enemy)
		{
			TestSetup.newScene();
			BaseSkeletonAnimation heroAnim = graphix("hero", "cold_idle,cold_hit,cold_hurt");
			BaseSkeletonAnimation enemyAnim = graphix("enemy", "idle,hit,hurt");
			GameObject heroSide = new GameObject("hero_side");
			GameObject enemySide = new GameObject("enemy_side");
			heroSide.SetActive(false);
			enemySide.SetActive(false);
			CharacterNew hero = heroSide.AddComponent<CharacterNew>();
			enemy = enemySide.AddComponent<EnemyNew>();
			hero.graphix = heroAnim;
			enemy.graphix = enemyAnim;
			hero.speedBar = new GameObject("hero_bar").AddComponent<tk2dUIProgressBar>();
			enemy.speedBar = new GameObject("enemy_bar").AddComponent<tk2dUIProgressBar>();
			hero.enemy = enemy;
			enemy.hero = hero;
			heroAnim.gameObject.SetActive(true);
			enemyAnim.gameObject.SetActive(true);
			heroSide.SetActive(true);
			return hero;
		}

		static void press(KeyCode key)
		{
			Engine.PressKey(key);
			Engine.Step(1f / 30);
			Engine.ReleaseKey(key);
		}

		[Fact]
		public void barsFillByThemselvesAndOnlyAFullBarLetsTheHeroStrikeOrDodge()
		{
			EnemyNew enemy;
			CharacterNew hero = duel(out enemy);
			BaseSkeletonAnimation heroAnim = hero.graphix, enemyAnim = enemy.graphix;
			GameObject enemySide = enemy.gameObject;
			enemySide.SetActive(true);

			Engine.Step(1f / 30);
			Engine.Run(0.3f);
			Assert.InRange(hero.speedBar.Value, 0.05f, 0.99f);
			Assert.True(enemy.speedBar.Value > hero.speedBar.Value);

			// Not full yet: neither a strike nor a dodge.
			press(KeyCode.RightShift);
			Assert.NotEqual("cold_hit", heroAnim.skeletonAnimation.AnimationName);

			// The enemy's bar fills first and it strikes: the hero is hurt and his bar starts over.
			for (int i = 0; i < 60 && heroAnim.skeletonAnimation.AnimationName != "cold_hurt"; i++)
				Engine.Step(1f / 30);
			Assert.Equal("hit", enemyAnim.skeletonAnimation.AnimationName);
			Assert.Equal("cold_hurt", heroAnim.skeletonAnimation.AnimationName);
			Assert.Equal(0f, hero.speedBar.Value);

			// The opponent stops; once the hero's bar is full, his strike hurts it.
			enemySide.SetActive(false);
			for (int i = 0; i < 120 && hero.speedBar.Value < 1f; i++)
				Engine.Step(1f / 30);
			Engine.Step(1f / 30);
			press(KeyCode.RightShift);
			Assert.Equal("cold_hit", heroAnim.skeletonAnimation.AnimationName);
			Assert.Equal(0f, hero.speedBar.Value);
			for (int i = 0; i < 30 && enemyAnim.skeletonAnimation.AnimationName != "hurt"; i++)
				Engine.Step(1f / 30);
			Assert.Equal("hurt", enemyAnim.skeletonAnimation.AnimationName);

			// A full bar again: the dodge.
			for (int i = 0; i < 150 && hero.speedBar.Value < 1f; i++)
				Engine.Step(1f / 30);
			Engine.Step(1f / 30);
			press(KeyCode.LeftShift);
			Assert.Equal(-1f, heroAnim.transform.localScale.x);
			Assert.Equal(0f, hero.speedBar.Value);
		}

		[Fact]
		public void aSwingCutShortByAHitLandsNeitherThenNorWithTheHurt()
		{
			// The hero's bar is full before the opponent starts; he strikes just before its swing,
			// his blow cuts it short, and its hurt does not hit him.
			EnemyNew enemy;
			CharacterNew hero = duel(out enemy);
			Engine.Run(2.5f);
			enemy.gameObject.SetActive(true);
			for (int i = 0; i < 90 && enemy.speedBar.Value < 0.9f; i++)
				Engine.Step(1f / 30);
			press(KeyCode.RightShift);
			Engine.Run(0.6f);
			Assert.Equal("hurt", enemy.graphix.skeletonAnimation.AnimationName);
			Engine.Run(1f);
			Assert.NotEqual("cold_hurt", hero.graphix.skeletonAnimation.AnimationName);

			// He strikes just after its swing began: its blow cuts his short, and his hurt does not
			// hit it.
			hero = duel(out enemy);
			Engine.Run(2.5f);
			enemy.gameObject.SetActive(true);
			for (int i = 0; i < 90 && enemy.graphix.skeletonAnimation.AnimationName != "hit"; i++)
				Engine.Step(1f / 30);
			Engine.Run(0.2f);
			press(KeyCode.RightShift);
			Engine.Run(0.4f);
			Assert.Equal("cold_hurt", hero.graphix.skeletonAnimation.AnimationName);
			Engine.Run(1f);
			Assert.NotEqual("hurt", enemy.graphix.skeletonAnimation.AnimationName);
		}
	}
}
