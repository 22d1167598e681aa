/*
 * Quest panel that only closes: the close button or Escape unlocks an achievement and posts
 * closeQuest.
 */
using UnityEngine;

public class SpecialQuest_GuardRoom : Quest
{
	public tk2dUIItem closeBtn;
	
	private bool isOpened = false;
	
	void Start(){
		isOpened = true;
		closeBtn.OnUp += close;
	}
	
	void close(){
		isOpened = false;
		SelvolioAchievementsManager.getI.achievementUnlocked("achievement_27");
		NotificationCenter.getI.postNotification("closeQuest", this);
	}
	
	void Update(){
		if (Input.GetKeyDown(KeyCode.Escape) && isOpened){
			close();
		}
	}
}
