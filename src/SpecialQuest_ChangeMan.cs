/*
 * Trade quest panel that offers one random inventory item in exchange for another. Awake draws
 * haveItem and needItem from the game_items table and wires the close button. Each enable fills
 * both icons and localized names, then shows either yes and no buttons or a single close-only
 * button, depending on whether the player's inventory holds needItem. Accepting removes needItem
 * and posts questCompleted and closeQuest; closing posts closeQuest alone.
 */
using UnityEngine;
using System.Collections;

public class SpecialQuest_ChangeMan : Quest
{
	public DbObject haveItem = null;
	public DbObject needItem = null;
	
	public tk2dSprite needIcon = null;
	public tk2dTextMesh needText = null;
	public tk2dSprite haveIcon = null;
	public tk2dTextMesh haveText = null;
	
	public tk2dUIItem yesBtn;
	public tk2dUIItem noBtn;
	public tk2dUIItem haveNotBtn;
	public tk2dUIItem closeBtn;
	
	private bool isOpened = false;
	
	private System.Random rnd = new System.Random();
	
	void Awake(){
		haveItem = generateRandomItem();
		// Drawn after haveItem, so generateRandomItem's last-identity check keeps the two
		// different.
		needItem = generateRandomItem();
		
		closeBtn.OnUp += close;
	}
	
	void OnEnable(){
		isOpened = true;
		needIcon.SetSprite(needItem.getDataValue("identity"));
		needText.text = LanguageManager.Instance.GetTextValue("InventoryItemName: "+needItem.getDataValue("dysplay_name"));
		needText.Commit();
		
		haveIcon.SetSprite(haveItem.getDataValue("identity"));
		haveText.text = LanguageManager.Instance.GetTextValue("InventoryItemName: "+haveItem.getDataValue("dysplay_name"));
		haveText.Commit();
		
		// An index of 0 or more means the item is in the inventory.
		if (Character.getInstance().model.checkInventoryContainsItem(needItem.getDataValue("identity"))>=0){
			haveNotBtn.gameObject.SetActive(false);
			
			noBtn.gameObject.SetActive(true);
			noBtn.OnUp += close;
			noBtn.OnHoverOverUIItem += onButtonHoverOver;
			noBtn.OnHoverOutUIItem += onButtonHoverOut;
			
			yesBtn.gameObject.SetActive(true);
			yesBtn.OnUp += accept;
			yesBtn.OnHoverOverUIItem += onButtonHoverOver;
			yesBtn.OnHoverOutUIItem += onButtonHoverOut;
            
		}else{
			yesBtn.gameObject.SetActive(false);
			noBtn.gameObject.SetActive(false);
			
			haveNotBtn.gameObject.SetActive(true);
			haveNotBtn.OnUp += close;
			haveNotBtn.OnHoverOverUIItem += onButtonHoverOver;
			haveNotBtn.OnHoverOutUIItem += onButtonHoverOut;
		}
	}
	
	/// <summary>
	/// Handlers added on every enable are removed here so they do not pile up across openings.
	/// </summary>
	void OnDisable(){
		noBtn.OnUp -= close;
		noBtn.OnHoverOverUIItem -= onButtonHoverOver;
		noBtn.OnHoverOutUIItem -= onButtonHoverOut;
		
		yesBtn.OnUp -= accept;
		yesBtn.OnHoverOverUIItem -= onButtonHoverOver;
		yesBtn.OnHoverOutUIItem -= onButtonHoverOut;
		
		haveNotBtn.OnUp -= close;
		haveNotBtn.OnHoverOverUIItem -= onButtonHoverOver;
		haveNotBtn.OnHoverOutUIItem -= onButtonHoverOut;
	}
	
	string lastGeneratedItem = string.Empty;
	
	DbObject generateRandomItem(){
		string rndStorage = string.Empty;
		// Next(0, 100) gives 0 to 99: 0 to 29 is food (30%), 30 to 79 weapon (50%), 80 to 99
		// medical (20%).
		int rndStorageNum = rnd.Next(0,100);
		if (rndStorageNum<30){
			rndStorage = "food";
		}else if(rndStorageNum<80){
			rndStorage = "weapon";
		}else{
			rndStorage = "medical";
		}
		// Both criteria are set before fetch so the query returns only Inventory items of the
		// chosen type.
		DbManager.instance.addEqualCriteria("storage","Inventory");
		DbManager.instance.addEqualCriteria("type",rndStorage);
		ArrayList sourceItems = DbManager.instance.fetch("game_items");
		int rndItemNum = rnd.Next(0,sourceItems.Count);
		DbObject item = sourceItems[rndItemNum] as DbObject;
		// Redraws until the result differs from the previous call's item and is neither any_fruit
		// nor any_veg; each recursive call also picks a fresh storage type.
		if (lastGeneratedItem == item.getDataValue("identity"))
		{
			item = generateRandomItem();
		}
		if (item.getDataValue("identity")=="any_fruit" || item.getDataValue("identity")=="any_veg")
		{
			item = generateRandomItem();
		}
		
		lastGeneratedItem = item.getDataValue("identity");
		return item;
	}
	
	void close(){
		isOpened = false;
		NotificationCenter.getI.postNotification("closeQuest", this);
	}
	
	void Update(){
		if (Input.GetKeyDown(KeyCode.Escape) && isOpened){
			close();
		}
	}
	
	void accept(){
		SelvolioAchievementsManager.getI.achievementUnlocked("achievement_15");
		Character.getInstance().model.removeInventoryItem(needItem.getDataValue("identity"));
		Character.getInstance().addLostItemInfo(needItem.getDataValue("identity"));
		NotificationCenter.getI.postNotification("questCompleted", this);
		NotificationCenter.getI.postNotification("closeQuest", this);
	}
	
	void onButtonHoverOver(tk2dUIItem targetButton){
		// Swaps the sprite of the button's child named back to the hover look; onButtonHoverOut
		// restores the inactive one.
		targetButton.transform.FindChild("back").GetComponent<tk2dSprite>().SetSprite("recipe_category_hover");
	}
	
	void onButtonHoverOut(tk2dUIItem targetButton){
		targetButton.transform.FindChild("back").GetComponent<tk2dSprite>().SetSprite("recipe_category_not_active");
	}
}
