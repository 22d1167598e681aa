/*
 * Builds a save with no achievements table and a changed character floor, then loads it.
 * checkIfUserHasAchievementsInDB must restore the 34 shipped achievements without touching the
 * character row. Unlocking then works until a DemoLocker has run a frame, after which unlocks are
 * refused. lockByDemo is reset in the finally block so later tests can unlock again.
 */
using System.Xml;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class AchievementTests
	{
		[Fact]
		public void aSaveWithoutAchievementsGetsThemFromTheShippedDbKeepsItsOwnDataAndNothingUnlocksInTheDemo()
		{
			TestSetup.firstStart();
			XmlDocument save = new XmlDocument();
			save.LoadXml(DbManager.instance.storage.OuterXml);
			XmlNode root = save.SelectSingleNode("//root");
			root.RemoveChild(root.SelectSingleNode("achievements"));
			(root.SelectSingleNode("character/*") as XmlElement).SetAttribute("floor_name", "floor_42");
			DbManager.instance.loadWithOutsideSaves(save.OuterXml);
			Assert.Null(DbManager.instance.storage.SelectSingleNode("//achievements"));

			SelvolioAchievementsManager.getI.checkIfUserHasAchievementsInDB();
			Assert.Equal(34, DbManager.instance.fetch("achievements").Count);
			Assert.Equal("floor_42", (DbManager.instance.fetch("character")[0] as DbObject).getDataValue("floor_name"));

			SelvolioAchievementsManager.getI.achievementUnlocked("achievement_1");
			Assert.True(QuestTests.unlocked("achievement_1"));

			new GameObject("DemoLocker").AddComponent<DemoLocker>();
			try
			{
				Engine.Step(1f / 30);
				SelvolioAchievementsManager.getI.achievementUnlocked("achievement_2");
				Assert.False(QuestTests.unlocked("achievement_2"));
			}
			finally
			{
				SelvolioAchievementsManager.getI.lockByDemo = false;
			}
		}
	}
}
