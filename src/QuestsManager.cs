using UnityEngine;
using System.Collections;

/// <summary>
/// Receives what happens in the tower for the quests: kills, used objects, rooms entered, the
/// phone's next quest and the dead man. Each hook keeps its event in order (the quests themselves
/// act on them elsewhere).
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

	/// <summary>
	/// What happened, oldest first, e.g. "enemyKilled:enemy_1", "heroComesToRoom:12:left".
	/// </summary>
	public ArrayList events = new ArrayList();

	public void enemyKilled(BaseEnemy enemy)
	{
		events.Add("enemyKilled:" + enemy.enemyType);
	}

	public void interactiveObjectUsed(string objectName)
	{
		events.Add("interactiveObjectUsed:" + objectName);
	}

	public void startNextQuest(int floorNum)
	{
		events.Add("startNextQuest:" + floorNum);
	}

	public void heroComesToRoom(int floorIndex, string roomType)
	{
		events.Add("heroComesToRoom:" + floorIndex + ":" + roomType);
	}

	public void deadManUsed()
	{
		events.Add("deadManUsed");
	}
}
