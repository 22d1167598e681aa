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

		[Fact]
		public void barsFillByThemselvesAndOnlyAFullBarLetsTheHeroStrikeOrDodge()
		{
			TestSetup.newScene();
			BaseSkeletonAnimation heroAnim = graphix("hero", "cold_idle,cold_hit,cold_hurt");
			BaseSkeletonAnimation enemyAnim = graphix("enemy", "idle,hit,hurt");
			GameObject heroSide = new GameObject("hero_side");
			GameObject enemySide = new GameObject("enemy_side");
			heroSide.SetActive(false);
			enemySide.SetActive(false);
			CharacterNew hero = heroSide.AddComponent<CharacterNew>();
			EnemyNew enemy = enemySide.AddComponent<EnemyNew>();
			hero.graphix = heroAnim;
			enemy.graphix = enemyAnim;
			hero.speedBar = new GameObject("hero_bar").AddComponent<tk2dUIProgressBar>();
			enemy.speedBar = new GameObject("enemy_bar").AddComponent<tk2dUIProgressBar>();
			hero.enemy = enemy;
			enemy.hero = hero;
			heroAnim.gameObject.SetActive(true);
			enemyAnim.gameObject.SetActive(true);
			heroSide.SetActive(true);
			enemySide.SetActive(true);

			Engine.Step(1f / 30);
			Engine.Run(0.3f);
			Assert.InRange(hero.speedBar.Value, 0.05f, 0.99f);
			Assert.True(enemy.speedBar.Value > hero.speedBar.Value);

			// Not full yet: neither a strike nor a dodge.
			Engine.PressKey(KeyCode.RightShift);
			Engine.Step(1f / 30);
			Engine.ReleaseKey(KeyCode.RightShift);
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
			Engine.PressKey(KeyCode.RightShift);
			Engine.Step(1f / 30);
			Engine.ReleaseKey(KeyCode.RightShift);
			Assert.Equal("cold_hit", heroAnim.skeletonAnimation.AnimationName);
			Assert.Equal(0f, hero.speedBar.Value);
			for (int i = 0; i < 30 && enemyAnim.skeletonAnimation.AnimationName != "hurt"; i++)
				Engine.Step(1f / 30);
			Assert.Equal("hurt", enemyAnim.skeletonAnimation.AnimationName);

			// A full bar again: the dodge.
			for (int i = 0; i < 150 && hero.speedBar.Value < 1f; i++)
				Engine.Step(1f / 30);
			Engine.Step(1f / 30);
			Engine.PressKey(KeyCode.LeftShift);
			Engine.Step(1f / 30);
			Engine.ReleaseKey(KeyCode.LeftShift);
			Assert.Equal(-1f, heroAnim.transform.localScale.x);
			Assert.Equal(0f, hero.speedBar.Value);
		}
	}
}
