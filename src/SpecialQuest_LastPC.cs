/*
 * Fake computer screen quest where the player types a pass phrase. Enabling shows a loading image
 * and, a second later, a desktop with a document icon. Pressing the icon opens a black console
 * whose prompt collects keystrokes in Update. A matching answer sets the end_3 cutscene and
 * reveals a localized secret text character by character, after which any key completes the quest;
 * Escape closes without completing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SpecialQuest_LastPC : Quest
{
	public tk2dUIItem documentIcon;
	public tk2dSprite screen;
	public tk2dUIItem closeBtn;
	public GameObject blackScreen;
	
	public tk2dTextMesh dialog;
	public tk2dTextMesh documentName;
	
	private bool isWaitingAnswersNow = false;
	private bool questIsEnded = false;
	
	private bool isOpened = false;
	
	private System.Random rnd = new System.Random();
	
	string answer = string.Empty;
	
	string introText = "ACCESS DENIED! \nENTER PASS: ";
	string rightAnswer = "mr.wgmthooh";
	
	void OnEnable(){
		loadingScreen();
	}

	void Start(){
		documentIcon.OnDown += startDialog;
		
		closeBtn.OnUp += close;
	}
	
	void loadingScreen(){
		isOpened = true;
		blackScreen.SetActive(false);
		
		documentIcon.gameObject.SetActive(false);
		screen.SetSprite("windows95_loading");
		Invoke("desktopScreen", 1f);
	}
	
	void desktopScreen(){
		screen.SetSprite("windows95_desktop");
		
		documentIcon.gameObject.SetActive(true);
		
		documentName.text = "mv-17.com";
		documentName.Commit();
	}
	
	void closePrintDialog(){
		documentIcon.OnDown += startDialog;
	}
	
	#region dialog methods
	void startDialog(){
		documentIcon.gameObject.SetActive(false);
		blackScreen.SetActive(true);
		
		dialog.text = introText;
		dialog.Commit();
		
		waitAnswers();
	}
	
	void waitAnswers(){
		isWaitingAnswersNow = true;
	}
	
	void Update(){
        if (isWaitingAnswersNow) {            
			// Backspace and Enter are handled before the catch-all branch and return early, so
			// their characters never reach the answer string.
			if(Input.GetKeyDown(KeyCode.Backspace)){
				if (answer.Length!=0)
				{
					answer = answer.Substring(0,answer.Length-1);
					dialog.text = introText+answer;
					dialog.Commit();
				}
				return;
			}else if(Input.GetKeyDown(KeyCode.KeypadEnter)||Input.GetKeyDown(KeyCode.Return)){
				answered();
				return;
			}else {
				if (Input.anyKeyDown)
				{
					// inputString holds every character typed this frame, possibly none.
					answer+=Input.inputString;
					dialog.text = introText+answer;
					dialog.Commit();
				}
			}
        }
		// Reached only on a later frame than the correct Enter, because that branch returns; from
		// then on any key completes the quest, even during the reveal.
		if (questIsEnded && Input.anyKeyDown){
			completeQuest();
		}
        
        if (Input.GetKeyDown(KeyCode.Escape) && isOpened){
            close();
        }
	}
	
	void answered(){
		if (rightAnswer == answer){
			isWaitingAnswersNow = false;
			dialog.text+="\n \nMr. Wizard, get me the hell out of here.";
			dialog.Commit();
			
			showExperimentInfo();
		}else{
			// A wrong answer folds the whole current dialog into introText, so each failed attempt
			// stays on screen above a fresh prompt.
			introText = dialog.text+"\nYou know that road. You know exactly where it ends. And I know that's not where you want to be…\n\nACCESS DENIED! \nENTER PASS: ";
			dialog.text = introText;
			dialog.Commit();
		}
		answer = string.Empty;
	}
	
	void showExperimentInfo(){
		questIsEnded = true;
		CutscenesManager.getI.setCurrentCutscene("end_3");
		// Limiting maxChars to the existing length hides only the appended text, which
		// animateDialog then reveals.
		dialog.maxChars = dialog.text.Length;
		dialog.text+="\n \n"+LanguageManager.Instance.GetTextValue("SECRET_ENDING_1");
		dialog.Commit();
		StartCoroutine("animateDialog");
	}
	
	IEnumerator animateDialog(){
		while (true) 
		{
			dialog.maxChars++;
			dialog.Commit();
			
			if (dialog.maxChars >= dialog.text.Length) 
			{
				break;
			}
			
			// Next(1, 4) yields 1 to 3, so each character waits 0.1, 0.05 or about 0.033 seconds.
			yield return new WaitForSeconds(0.1f/rnd.Next(1,4));
		}
	}
	#endregion
	
	void completeQuest(){
		NotificationCenter.getI.postNotification("questCompleted", this);
		NotificationCenter.getI.postNotification("closeQuest", this);
	}
	
	void close(){
		isOpened = false;
		NotificationCenter.getI.postNotification("closeQuest", this);
	}
}
