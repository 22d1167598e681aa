/*
 * Spawns loot for the object this component sits on and gives each item to the hero. getDrop with
 * its default "NOTHING" asks RandomLootGenerator for a list, using this object's name and the
 * floor set by setConfig. Any other name drops only that item, and an empty name drops nothing.
 * Every spawned item is placed under "UI" with staggered delays and offsets, then added to the
 * journal or the inventory. audio_tape_2 and the photo pieces get their own handling.
 */
using UnityEngine;
using System.Collections;

public class DropGeneragor : MonoBehaviour {
	#region private variables
	private string dropListName = string.Empty;
	private int floorNum;
	#endregion
	
	#region service variables
	private Object lootItemPref;
	
	private System.Random rnd = new System.Random();
	#endregion
	
	public void setConfig(int floorNum_in) {
		floorNum = floorNum_in;
	}
	
	/// <summary>
	/// Create Loot-item and show this
	/// </summary>
	/// <param name='specialDropName'>
	/// Special drop name is using when need drop one specified item
	/// </param>
	public void getDrop(string specialDropName = "NOTHING") {
		// An empty name ends the call before any phrase is spoken.
		if(specialDropName == string.Empty) {
			return;
		}
		
		if(dropListName == "empty") {
			return;
		}
		
		ArrayList dropList;
		
		if(specialDropName != "NOTHING") {
			dropList = new ArrayList();
			dropList.Add(specialDropName);
		}
		else {
			dropList = RandomLootGenerator.getI.getLootForObject(gameObject.name, floorNum);
		}
		
		// The LootItem prefab is loaded once and reused on later drops.
		if(lootItemPref == null) {
			lootItemPref = Resources.Load("LootItem");
		}
		
		float startDelay = 0.0f;
		int itemCounter = 0;
		tk2dSprite owner = GetComponent<tk2dSprite>();
		
		foreach(string item in dropList) {
			// Empty entries are skipped and do not count toward itemCounter.
			if(item == string.Empty) {
				continue;
			}
			
			if(item == "audio_tape_2") {
				// The tape spawns only while an unknown dictaphone record remains; otherwise it is
				// skipped.
				if(!addNewDictaphoneRecord()) {
					continue;
				}
			}
			
			DbObject itemData = GameItemsDataManager.getI.getDataForItemWithName(item);
			
			GameObject lootItem = Instantiate(lootItemPref, gameObject.transform.position, Quaternion.identity) as GameObject;
			
			Debug.Log(item);
			
			lootItem.transform.FindChild("graphics").GetComponent<tk2dSprite>().SetSprite(itemData.getDataValue("sprite"));
			lootItem.transform.parent = GameObject.Find("UI").transform;
			lootItem.transform.localPosition = new Vector3(lootItem.transform.localPosition.x, lootItem.transform.localPosition.y, 0.0f);
			
			LootItem lootItemScript = lootItem.GetComponent<LootItem>();
			lootItemScript.isTape = item == "audio_tape_2";
			// Delays grow by 0.5 s per item, so the third item waits 1.0 s.
			lootItemScript.take(startDelay);
			
			if(owner != null) {
				// Moves the item by half of the owner sprite's scaled size: a 40x20 sprite at
				// scale 1 gives +20, +10.
				lootItem.transform.position = lootItem.transform.position + new Vector3((owner.CurrentSprite.GetBounds().size.x / 2) * owner.scale.x, (owner.CurrentSprite.GetBounds().size.y / 2) * owner.scale.y, 0.0f);
			}
			
			// Moves the item one unit toward the camera, to z = -1.
			lootItem.transform.position -= Vector3.forward;
			
			startDelay += 0.5f;
			
			
			// The tape never enters the inventory; marking its dictaphone record known stands in
			// for that.
			if(item != "audio_tape_2") {
				if(itemData.getDataValue("storage") == "journal") {
					Character.getInstance().model.addJournalItem(item);
					
					lootItemScript.itemName = LanguageManager.Instance.GetTextValue("JournalName: " + itemData.getDataValue("dysplay_name"));
				}
				else {
					Character.getInstance().model.addInventoryItem(item, 1);
					
					lootItemScript.itemName = LanguageManager.Instance.GetTextValue("InventoryItemName: " + itemData.getDataValue("dysplay_name"));
				}
			}
			
			checkForManiacItems(itemData.getDataValue("identity"));
			// Stacks the items 20 units apart: the third counted item gets 40.
			lootItemScript.correctionY = 20.0f * itemCounter;
			itemCounter++;
		}
		
		if(itemCounter == 0) {
			Character.getInstance().talker.talk("EMPTY_PHRASE", 4.0f, true);
		}
		else if(rnd.Next(0, 101) < 5) {
			string[] phrases = {"LOOT_PHRASE_1", "LOOT_PHRASE_2", "LOOT_PHRASE_3", "LOOT_PHRASE_4", "LOOT_PHRASE_5"};
			Character.getInstance().talker.talk(phrases[rnd.Next(phrases.Length)], 4.0f, true);
		}
	}
	
	/// <summary>
	/// Show new dictaphone record (using in story. When new dictaphone-record will be appear in game)
	/// </summary>
	bool addNewDictaphoneRecord() {
		// Takes the first record still unknown, marks it known and saves it in memory; it reaches
		// disk only when DbManager is flushed.
		DbManager.instance.addEqualCriteria("isKnown", "False");
		ArrayList fetchedRecords = DbManager.instance.fetch("dictaphone");
		if(fetchedRecords.Count == 0) {
			return false;
		}
		
		DbObject newDictaphoneRecord = fetchedRecords[0] as DbObject;
		newDictaphoneRecord.setDataValue("isKnown", "True");
		DbManager.instance.save(newDictaphoneRecord);
		
		return true;
	}
	
	void checkForManiacItems(string itemName) {
		// The prefix "piece_of_photo_" is 15 characters long, so "piece_of_photo_3" selects
		// MANIAC_ENDING_NOTE_3.
		if(itemName.Contains("piece_of_photo_")) {
			UI_PC_JournalShowcase showcase = GameObject.Find("UI").transform.FindChild("Modal").FindChild("journal_showcase").GetComponent<UI_PC_JournalShowcase>();
			showcase.nameContent = "MANIAC_ENDING_NOTE_" + itemName.Substring(15, 1);
			showcase.isShowByJournal = false;
			showcase.toOpenInventoryOnClose = false;
			// The showcase opens one second later through showJournalShowcase.
			Invoke("showJournalShowcase", 1.0f);
		}
	}
	
	void showJournalShowcase() {
		NotificationCenter.getI.postNotification("hideInventory", this);
		NotificationCenter.getI.postNotification("hideWeaponsChanger", this);
		NotificationCenter.getI.postNotification("uiShowJournalShowcase", this);
	}
}
