/*
 * Shows one journal note centred on screen. Opened from the journal, it reads the name from
 * journal.itemForShowConfig; otherwise nameContent must be set beforehand, and opening pauses time
 * and mutes the "hero" audio group. Dictaphone subtitles are hidden while it is open. close
 * restores volume and time scale, resets to journal mode and posts the notification that hides it.
 */
using UnityEngine;
using System.Xml;

public class UI_PC_JournalShowcase : MonoBehaviour {

	public UI_PC_Journal journal;
	public GameObject textShowcase;
	public tk2dTextMesh nameTxt;
	public tk2dTextMesh text;
	public tk2dUIItem closeButton;
	public bool isShowByJournal = true;
	public bool toOpenInventoryOnClose =false;
	public string nameContent;
  UI_PC_DictaphoneController dictaphone;

	/// <summary>
	/// -1 means no volume was saved, so close only restores a value taken by getInfoForShow.
	/// </summary>
	float wasHeroSoundsVolume = -1;
	
	void Start () {
		closeButton.OnUp += close;
		correctUI();
	}
	
	/// <summary>
	/// On first enable Unity runs this before Start, so text is filled before the close button is
	/// wired and the panel centred.
	/// </summary>
	void OnEnable () {
		getInfoForShow();
    HideDictaphoneSubs();
	}

  /// <summary>
  /// Finds the controller once by object name and caches it; if none exists the step is skipped.
  /// </summary>
  void HideDictaphoneSubs() {
    if(dictaphone == null) {
      GameObject dictaphoneGo = GameObject.Find("dictapone_controller");
      if(dictaphoneGo != null) {
        dictaphone = dictaphoneGo.GetComponent<UI_PC_DictaphoneController>();
      }
    }
    if(dictaphone != null) {
      dictaphone.subs.renderer.enabled = false;
    }
  }

  void ShowDictaphoneSubs() {
    if(dictaphone != null) {
      dictaphone.subs.renderer.enabled = true;
    }
  }
	
	void getInfoForShow () {
			if(isShowByJournal){
					XmlNode config = journal.itemForShowConfig;
					nameContent = config.Attributes["name"].Value;		
			}
			else{
					Time.timeScale = 0;
					wasHeroSoundsVolume = MasterAudio.GetGroupVolume("hero");
					MasterAudio.SetGroupVolume("hero",0);
			}
			
			nameTxt.text = LanguageManager.Instance.GetTextValue("JournalName: " + nameContent);
			nameTxt.Commit();	
			text.text = LanguageManager.Instance.GetTextValue("JournalText: " + nameContent);;
			text.Commit();
	}
	
	void correctUI() {
			transform.position = new Vector3(tk2dCamera.inst.transform.FindChild("middle_center").position.x, tk2dCamera.inst.transform.FindChild("middle_center").position.y, transform.position.z);
	}
		
	void close () {
			// Restores the saved volume once and clears it, so a later journal open does not
			// reapply it.
			if(wasHeroSoundsVolume != -1){
					MasterAudio.SetGroupVolume("hero", wasHeroSoundsVolume);
					wasHeroSoundsVolume = -1;
			}
			
			Time.timeScale = 1;
			// Notes named with "MANIAC_ENDING_NOTE" either return to the inventory view or hide
			// it, depending on toOpenInventoryOnClose; all others just hide the showcase.
			if(nameContent.Contains("MANIAC_ENDING_NOTE")){
					isShowByJournal = true;
					if(toOpenInventoryOnClose){
							NotificationCenter.getI.postNotification("uiHideJournalShowcase", this);
					}
					else{
							NotificationCenter.getI.postNotification("hideInventory", this);
					}
			}
			else{
					isShowByJournal = true;
					NotificationCenter.getI.postNotification("uiHideJournalShowcase", this);
			}
    ShowDictaphoneSubs();
	}
}
