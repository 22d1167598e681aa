/*
 * Two-step quest panel centred on the camera. Clicking upMan plays a falling sound, swaps it for
 * downMan, unlocks an achievement and removes every way to close. The player must then click
 * downMan, which completes the quest and, a second later, tells QuestsManager the dead man was
 * used.
 */
using UnityEngine;

public class SpecialQuest_DeadMan : Quest
{
	public tk2dUIItem upMan;
	public tk2dUIItem downMan;
	public tk2dUIItem closeBtn;
	
	private bool isOpened = false;
	private bool isCanClose = true;
	
	void Start(){
		transform.position = tk2dCamera.inst.transform.FindChild("middle_center").transform.position;
		// Sets local z to -15 after the world move; correctUI then recentres x and y without
		// touching z.
		transform.localPosition = new Vector3(transform.localPosition.x,transform.localPosition.y,-15);
		
		closeBtn.OnUp += close;
		
		isCanClose = true;
		isOpened = true;
		upMan.OnUp += fallMan;
		
		correctUI();
	}
	
	void correctUI(){
		Vector3 center = tk2dCamera.inst.transform.FindChild("middle_center").transform.position;
		transform.position = new Vector3(center.x,center.y,transform.position.z);		
	}
	
	void close(){
		isOpened = false;
		NotificationCenter.getI.postNotification("closeQuest", this);
	}
	
	void Update(){
		if (Input.GetKeyDown(KeyCode.Escape) && isOpened && isCanClose){
			close();
		}
	}
	
	void fallMan(){
		
		this.GetComponent<EventSounds>().ReceiveEvent("dead_man_falls");
		
		upMan.OnUp -= fallMan;
		upMan.gameObject.SetActive(false);
		
		closeBtn.OnUp -= close;
		// Escape is blocked through isCanClose, not just by hiding the button.
		isCanClose = false;
		closeBtn.gameObject.SetActive(false);
		
		downMan.gameObject.SetActive(true);
		downMan.OnUp += completeQuest;
		
		SelvolioAchievementsManager.getI.achievementUnlocked("achievement_28");
	}
	
	void completeQuest(){
		downMan.OnUp -= completeQuest;
		
		NotificationCenter.getI.postNotification("questCompleted", this);
		NotificationCenter.getI.postNotification("closeQuest", this);
		
		Invoke("sendToQuestManager",1f);
	}
	
	void sendToQuestManager(){
		QuestsManager.getI.deadManUsed();
	}
	
	public string randomLoot(){
		string[] lootItems = new string[]
		{
		   "chocolate","door_locker_2_item","any_storyline","knuckles","coin"	
		};
		System.Random rnd = new System.Random();
		// Uniform pick among the five entries; any_storyline is replaced by JournalManager's next
		// journal item.
		int rndNum = rnd.Next(0,lootItems.Length);
		string rndStr = lootItems[rndNum];
		if (rndStr == "any_storyline")
		{
			rndStr = JournalManager.getI.getNextJournalItem();
		}
		return rndStr;
	}
}
