/*
 * Phone SMS popup: showSms fills a new-message notice and the full message view from the from and
 * body entries, and openSms swaps the notice for the message. Each shown SMS increments a saved
 * sms_count counter in achievement_vars, unlocking an achievement from the third onward. Closing
 * by button or Escape posts closeQuestPhone.
 */
using UnityEngine;
using System.Collections;

public class SpecialQuest_Phone : MonoBehaviour
{
	public GameObject message;
	public GameObject newMessage;
	
	public tk2dUIItem newMessageOpenBtn;
	public tk2dTextMesh newMessageText;
	public tk2dTextMesh newMessageNameTxt;
	public tk2dUIItem messageCloseBtn;
	public tk2dTextMesh messageFromTxt;
	public tk2dTextMesh messageBodyTxt;
	
	private bool isOpened = false;
	
	void Start(){
		messageCloseBtn.OnUp += close;
		newMessageOpenBtn.OnUp += openSms;
		
	}
	
	public void showSms(Hashtable smsData){
		isOpened = true;
		message.SetActive(false);
		newMessage.SetActive(true);
		string tmpName = smsData["from"].ToString();
		string tmpBody = smsData["body"].ToString();
		newMessageNameTxt.text = tmpName;
		newMessageNameTxt.Commit();
		messageFromTxt.text = "from: "+tmpName;
		messageFromTxt.Commit();
		messageBodyTxt.text = tmpBody;
		messageBodyTxt.Commit();
		
		DbObject smsCounter = DbManager.instance.getDataFromTable("achievement_vars","name","sms_count");
		// The stored value is text, so it is converted, incremented and written back as a string
		// before saving.
		int tmpCount = System.Convert.ToInt32(smsCounter.getDataValue("value"));
		tmpCount++;
		
		if (tmpCount>=3)
		{
			SelvolioAchievementsManager.getI.achievementUnlocked("achievement_32");
		}
		
		smsCounter.setDataValue("value",tmpCount.ToString());
		DbManager.instance.save(smsCounter);
	}
	
	void close(){
		isOpened = false;
		NotificationCenter.getI.postNotification("closeQuestPhone",this);
	}
	
	void Update(){
		if (Input.GetKeyDown(KeyCode.Escape) && isOpened){
			close();
		}
	}
	
	void openSms(){
		message.SetActive(true);
		newMessage.SetActive(false);
	}
}
