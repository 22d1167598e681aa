using UnityEngine;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// Root of the PC game UI (object "UI" from the prefab UI/pc/GameUI_PC). It opens and closes the
/// panels of the prefab on the notifications that name them, hands a panel its sender where the
/// panel works on it, and keeps _isModal true while a modal panel is open. A panel missing from the
/// prefab is skipped. Escape opens the pause menu when nothing modal is open; the hero's speech is
/// shown for the time the talker asks.
/// </summary>
public class GameUI_PC : MonoBehaviour
{
	public bool _isModal;

	/// <summary>
	/// Show notification, hide notification (empty: the panel closes with a click on it), panel
	/// path in the prefab.
	/// </summary>
	static readonly string[,] modalPanels = {
		{ "showInventory", "hideInventory", "Inventory" },
		{ "uiShowJournalShowcase", "uiHideJournalShowcase", "Modal/journal_showcase" },
		{ "showQuestPhone", "", "Modal/phone" },
		{ "uiShowElevatorDialog", "uiHideElevatorDialog", "Modal/elevator_dialog" },
		{ "uiShowElevatorSureMenu", "uiHideElevatorSureMenu", "Modal/elevator_sure_menu" },
		{ "uiShowTradingMachineSureMenu", "uiHideTradingMachineSureMenu", "Modal/trading_machine_sure_menu" },
		{ "showLiftMenu", "closeLiftMenu", "Modal/lift_menu" },
		{ "uiShowSleepingManager", "uiHideSleepingManager", "Modal/sleeping_manager" },
		{ "showSystemMenu", "hideSystemMenu", "Modal/system_menu" },
		{ "uiShowTutorialAttack", "", "Modal/tutorials/attack" },
		{ "uiShowTutorialHunger", "", "Modal/tutorials/hunger" },
		{ "uiShowTutorialMarkers", "", "Modal/tutorials/markers" },
	};

	private List<GameObject> openedPanels = new List<GameObject>();
	private tk2dTextMesh talkingText;
	private List<GameObject> enemyPanels = new List<GameObject>();

	void Awake()
	{
		for (int i = 0; i < modalPanels.GetLength(0); i++)
		{
			string path = modalPanels[i, 2];
			NotificationCenter.getI.addCallback(modalPanels[i, 0], sender_in => open(path, sender_in));
			if (modalPanels[i, 1] != string.Empty)
			{
				NotificationCenter.getI.addCallback(modalPanels[i, 1], sender_in => close(path));
			}
			else
			{
				Transform hint = transform.Find(path);
				if (hint != null && hint.GetComponent<tk2dUIItem>() != null)
					hint.GetComponent<tk2dUIItem>().OnClick += () => close(path);
			}
		}

		// hideInventory closes the note with the bag; the note's own close goes back to the bag.
		NotificationCenter.getI.addCallback("hideInventory", sender_in => close("Modal/journal_showcase"));
		NotificationCenter.getI.addCallback("uiHideJournalShowcase", sender_in => open("Inventory", null));
		transform.Find("Bag").GetComponent<tk2dUIItem>().OnClick += openInventory;

		NotificationCenter.getI.addCallback("showQuest", showQuest);
		NotificationCenter.getI.addCallback("closeQuest", closeQuest);
		NotificationCenter.getI.addCallback("closeQuestPhone", closeQuest);

		Transform talking = transform.Find("talking_text");
		if (talking != null)
			talkingText = talking.GetComponent<tk2dTextMesh>();
		NotificationCenter.getI.addCallback("uiTalkingTextShow", talkingTextShow);
		NotificationCenter.getI.addCallback("uiTalkingTextHide", talkingTextHide);

		NotificationCenter.getI.addCallback("enemyInRoom", showEnemiesStats);
		NotificationCenter.getI.addCallback("noEnemyInRoom", hideEnemiesStats);
		NotificationCenter.getI.addCallback("heroWantToRunFromEnemy", hideEnemiesStats);
	}

	void Update()
	{
		if (!_isModal && Input.GetKeyDown(KeyCode.Escape))
		{
			NotificationCenter.getI.postNotification("showSystemMenu", this);
		}
		// After this frame's updates, so the inventory does not close on the same I.
		if (!_isModal && Input.GetKeyDown(KeyCode.I))
			Invoke("openInventory", 0);
	}

	/// <summary>
	/// The Bag or the I key, with the level-up icon's guards: not in a fight, nothing modal open.
	/// </summary>
	private void openInventory()
	{
		if (!Character.getInstance().fightingManager.fightingIsBegin && !_isModal)
			open("Inventory", null);
	}

	/// <summary>
	/// A panel that works on its sender (the shield dialogs on the shield that asked for them) gets
	/// it in its field of the sender's type.
	/// </summary>
	private void open(string path, Object sender_in)
	{
		Transform panel = transform.Find(path);
		if (panel == null)
			return;

		MonoBehaviour panelScript = panel.GetComponent<MonoBehaviour>();
		if (sender_in != null && panelScript != null)
		{
			foreach (FieldInfo field in panelScript.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				if (field.FieldType != typeof(Object) && field.FieldType.IsInstanceOfType(sender_in))
					field.SetValue(panelScript, sender_in);
			}
		}
		open(panel.gameObject);
	}

	private void close(string path)
	{
		Transform panel = transform.Find(path);
		if (panel != null)
			close(panel.gameObject);
	}

	/// <summary>
	/// A quest giver opens the quest window named after it (under Modal/quests) and is handed to
	/// it.
	/// </summary>
	private void showQuest(Object sender_in)
	{
		Transform panel = transform.Find("Modal/quests/" + sender_in.name);
		if (panel == null)
			return;

		open(panel.gameObject);
		panel.gameObject.SendMessage("setQuestBeginer", sender_in);
	}

	/// <summary>
	/// A quest window (or the phone) closes itself.
	/// </summary>
	private void closeQuest(Object sender_in)
	{
		close((sender_in as Component).gameObject);
	}

	private void open(GameObject panel)
	{
		panel.SetActive(true);
		if (!openedPanels.Contains(panel))
			openedPanels.Add(panel);
		_isModal = true;
	}

	private void close(GameObject panel)
	{
		panel.SetActive(false);
		openedPanels.Remove(panel);
		_isModal = openedPanels.Count > 0;
	}

	/// <summary>
	/// The living enemies of the hero's room get one health panel each, cloned from the template
	/// EnemiesStats/enemy_stats; a panel goes on "removeEnemyUI" (an enemy dies or runs) and comes
	/// back for those still alive with the next "enemyInRoom".
	/// </summary>
	private void showEnemiesStats(Object sender_in)
	{
		Transform template = transform.Find("EnemiesStats/enemy_stats");
		AreaObjects room = sender_in as AreaObjects;
		if (template == null || room == null)
			return;

		hideEnemiesStats(null);
		foreach (BaseEnemy enemy in room.enemies)
		{
			GameObject panel = Instantiate(template.gameObject) as GameObject;
			panel.transform.parent = template.parent;
			panel.transform.localPosition = template.localPosition + new Vector3(0, -60 * enemyPanels.Count, 0);
			panel.SetActive(true);
			panel.GetComponent<UI_PC_EnemyStats>().configurate(enemy);
			enemyPanels.Add(panel);
		}
	}

	private void hideEnemiesStats(Object sender_in)
	{
		foreach (GameObject panel in enemyPanels)
		{
			if (panel != null)
				Destroy(panel);
		}
		enemyPanels.Clear();
	}

	private void talkingTextShow(Object sender_in)
	{
		if (talkingText == null)
			return;

		Talker talker = sender_in as Talker;
		CancelInvoke("talkingTextTimeout");
		talkingText.text = talker.currentText;
		talkingText.Commit();
		talkingText.gameObject.SetActive(true);
		Invoke("talkingTextTimeout", talker.showTime);
	}

	private void talkingTextHide(Object sender_in)
	{
		talkingTextTimeout();
	}

	private void talkingTextTimeout()
	{
		CancelInvoke("talkingTextTimeout");
		if (talkingText != null)
			talkingText.gameObject.SetActive(false);
	}
}
