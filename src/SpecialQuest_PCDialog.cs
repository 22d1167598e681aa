/*
 * Fake computer screen running a branching dialog read from the quests_data XML resource. After a
 * loading image, the desktop offers the sixth question under questions; pressing the icon types
 * out its text, appends numbered answers and waits for a digit and Enter. The chosen answer node
 * becomes current, its text is typed out, and the cycle repeats with that node's own answers until
 * one has none; then any key completes the quest with an achievement and 100 experience.
 * currentDialogState alternates between q and a to tell animateDialog's two completions apart.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

public class SpecialQuest_PCDialog : Quest
{
	public tk2dUIItem documentIcon;
	public tk2dSprite screen;
	public tk2dUIItem closeBtn;
	public GameObject blackScreen;
	
	public tk2dTextMesh dialog;
	public tk2dTextMesh documentName;
	
	private XmlDocument data;
	private XmlNode currentQuest;
	private string currentDialogState;
	
	private bool isWaitingAnswersNow = false;
	private bool questIsEnded = false;
	
	private bool isOpened = false;
	
	private System.Random rnd = new System.Random();
	
	string answer = string.Empty;
	
	void Awake(){
		loadData();
	}
	
	void loadData(){
		TextAsset textAssetData = Resources.Load("quests_data") as TextAsset;
		data = new XmlDocument();
		// A null resolver keeps the parser from fetching external resources named in the document.
		data.XmlResolver = null;
		data.LoadXml(textAssetData.text);
	}
	
	void OnEnable(){
		loadingScreen();
	}
	
	void Start(){
		documentIcon.OnDown += startDialog;
		
		closeBtn.OnUp += close;
	}

	void loadingScreen(){
		isOpened = true;
		
		documentIcon.gameObject.SetActive(false);
		screen.SetSprite("windows95_loading");
		Invoke("desktopScreen", 1f);
	}
	
	void desktopScreen(){
		screen.SetSprite("windows95_desktop");
		documentIcon.gameObject.SetActive(true);
		show(data.SelectSingleNode("//questions").ChildNodes[5].Attributes["name"].Value);
	}
	
	public void show(string questName){
		questIsEnded = false;
		currentQuest = data.SelectSingleNode("//questions/question[@name='"+questName+"']");
		// Copying the node into its own document matters: XPath starting with // searches from the
		// document root, so the later //text and //answers lookups would otherwise match the first
		// such element in the whole file.
		XmlDocument tmpDoc = new XmlDocument();
		tmpDoc.LoadXml(currentQuest.OuterXml);
		currentQuest = tmpDoc.FirstChild;
		
		documentIcon.gameObject.SetActive(true);
		
		documentName.text = LanguageManager.Instance.GetTextValue("Quest PC bat name: "+currentQuest.Attributes["bat_name"].Value);
		documentName.Commit();
	}
	
	void closePrintDialog(){
		documentIcon.OnDown += startDialog;
		
	}
	
	#region dialog methods
	void startDialog(){
		documentIcon.gameObject.SetActive(false);
		blackScreen.SetActive(true);
		
		dialog.text = LanguageManager.Instance.GetTextValue("Quest PC Text: "+currentQuest.SelectSingleNode("//text").InnerText);
		dialog.maxChars = 0;
		dialog.Commit();
		currentDialogState = "q";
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
			
			// Next(1, 4) yields 1 to 3, so each character waits 0.2, 0.1 or about 0.067 seconds.
			// maxChars is not reset after the first reveal, so later passes animate only newly
			// appended text.
			yield return new WaitForSeconds(0.2f/rnd.Next(1,4));
		}
		
		dialogAnimated();
	}
	
	void dialogAnimated(){
		if (currentDialogState == "q"){
			currentDialogState = "a";
			XmlDocument tmpDoc = new XmlDocument();
			tmpDoc.LoadXml(currentQuest.OuterXml);
			currentQuest = tmpDoc.FirstChild;
			
			if (currentQuest.SelectSingleNode("//answers")!=null){
				XmlNodeList ansQ = currentQuest.SelectSingleNode("//answers").ChildNodes;
				for (int i = 0; i < ansQ.Count; i++) 
				{
					string ansStr = LanguageManager.Instance.GetTextValue(ansQ[i].Attributes["text"].Value);
					dialog.text+="\n";
					dialog.text+=(i+1)+". "+ansStr;
				}
				dialog.text+="\n?";
				answer = "?";
				dialog.Commit();
				
				StartCoroutine("animateDialog");
			}else{
				dialogEnded();
			}
		}else{
			waitAnswers();
		}
	}
	
	void waitAnswers(){
		isWaitingAnswersNow = true;
	}
	
	void dialogEnded(){
		dialog.text+= "\n\n"+LanguageManager.Instance.GetTextValue("Quest PC press any key");
		dialog.maxChars = dialog.text.Length-1;
		dialog.Commit();
		
		questIsEnded = true;
	}
	
	void Update(){
		if (isWaitingAnswersNow) {
            if(Input.GetKeyDown(KeyCode.Alpha1)){
            	// Replaces the last character, first the ? placeholder, with the pressed digit;
            	// another digit overwrites it again.
            	dialog.text = dialog.text.Substring(0,dialog.text.Length-1);
            	dialog.text+="1";
				answer = "1";
				dialog.Commit();
            }
            if(Input.GetKeyDown(KeyCode.Alpha2)){
            	dialog.text = dialog.text.Substring(0,dialog.text.Length-1);
				dialog.text+="2";
				answer = "2";
				dialog.Commit();
            }
            if(Input.GetKeyDown(KeyCode.Alpha3)){
				// Key 3 counts only when the current node has more than two answers.
				if (currentQuest.SelectSingleNode("//answers").ChildNodes.Count>2){
					dialog.text = dialog.text.Substring(0,dialog.text.Length-1);
					dialog.text+="3";
					answer = "3";
					dialog.Commit();
				}
            }
            if(Input.GetKeyDown(KeyCode.KeypadEnter)||Input.GetKeyDown(KeyCode.Return)){
            	// Enter is ignored until a digit has replaced the ? placeholder.
            	if (answer!="?"){
					answered();
            	}
            }
        }
		if (questIsEnded && Input.anyKeyDown){
			completeQuest();
		}
        
        if (Input.GetKeyDown(KeyCode.Escape) && isOpened){
            close();
        }
	}
	
	void answered(){
		isWaitingAnswersNow = false;
		XmlDocument tmpDoc = new XmlDocument();
		tmpDoc.LoadXml(currentQuest.OuterXml);
		currentQuest = tmpDoc.FirstChild;
		// The digit maps to a zero-based child index, so answer 2 selects the second child of
		// answers.
		currentQuest = currentQuest.SelectSingleNode("//answers").ChildNodes[System.Convert.ToInt32(answer)-1];
		// The answer's first child supplies the follow-up text for the localization key; state q
		// makes the next completion look for this answer's own answers.
		dialog.text+= "\n"+LanguageManager.Instance.GetTextValue("Quest PC Text: "+currentQuest.FirstChild.InnerXml);
		dialog.Commit();
		currentDialogState = "q";
		StartCoroutine("animateDialog");
	}
	#endregion
	
	void completeQuest(){
		SelvolioAchievementsManager.getI.achievementUnlocked("achievement_12");
		NotificationCenter.getI.postNotification("questCompleted", this);
		NotificationCenter.getI.postNotification("closeQuest", this);
		
		ExperienceManager.getI.addExperience(100);
	}
	
	void close(){
		isOpened = false;
		NotificationCenter.getI.postNotification("closeQuest", this);
	}
}
