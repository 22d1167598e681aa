using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// The phone quests of the save's "quests" table. A ringing phone brings the next waiting message
/// for its floor (rows whose floors run from floor_from down to floor_to) to the phone panel and
/// makes its quest active. What happens in the tower then counts toward the active quests whose
/// goal it is (enemyKilled, interactiveObjectUsed, heroComesToRoom, deadManUsed) and whose target
/// it names (an empty target takes any): at "need" times the quest is completed and gives its
/// experience.
/// </summary>
public class QuestsManager
{
	public QuestsManager()
	{
		mgr = this;
	}

	static QuestsManager mgr = new QuestsManager();

	public static QuestsManager getI
	{
		get
		{
			return mgr;
		}
	}

	public void enemyKilled(BaseEnemy enemy)
	{
		advance("enemyKilled", enemy.enemyType);
	}

	public void interactiveObjectUsed(string objectName)
	{
		advance("interactiveObjectUsed", objectName);
	}

	/// <summary>
	/// The phone panel (Modal/phone of the UI) is opened and shows the message's sender and text.
	/// </summary>
	public void startNextQuest(int floorNum)
	{
		DbManager.instance.addEqualCriteria("state", "waiting");
		foreach (DbObject quest in DbManager.instance.fetch("quests"))
		{
			if (floorNum > Convert.ToInt32(quest.getDataValue("floor_from")) || floorNum < Convert.ToInt32(quest.getDataValue("floor_to")))
				continue;

			quest.setDataValue("state", "active");
			DbManager.instance.save(quest);

			Hashtable sms = new Hashtable();
			sms.Add("from", LanguageManager.Instance.GetTextValue(quest.getDataValue("from")));
			sms.Add("body", LanguageManager.Instance.GetTextValue(quest.getDataValue("body")));
			NotificationCenter.getI.postNotification("showQuestPhone", null);
			GameObject.Find("UI").transform.Find("Modal/phone").GetComponent<SpecialQuest_Phone>().showSms(sms);
			return;
		}
	}

	public void heroComesToRoom(int floorIndex, string roomType)
	{
		advance("heroComesToRoom", roomType);
	}

	public void deadManUsed()
	{
		advance("deadManUsed", "dead_man");
	}

	void advance(string goal, string target)
	{
		DbManager.instance.addEqualCriteria("state", "active");
		foreach (DbObject quest in DbManager.instance.fetch("quests"))
		{
			if (quest.getDataValue("goal") != goal || (quest.getDataValue("target") != string.Empty && quest.getDataValue("target") != target))
				continue;

			int done = Convert.ToInt32(quest.getDataValue("done")) + 1;
			quest.setDataValue("done", done.ToString());
			if (done >= Convert.ToInt32(quest.getDataValue("need")))
			{
				quest.setDataValue("state", "completed");
				ExperienceManager.getI.addExperience(Convert.ToInt32(quest.getDataValue("exp")));
			}
			DbManager.instance.save(quest);
		}
	}
}
