/*
 * Shows the item an electricity shield needs and, on yes, runs a random repair attempt that costs
 * food (and then health), may take one inventory item, and either repairs the shield or reports
 * failure through the character's talker. Each time the object is enabled, the picture and name
 * are read again from the shield. The buttons are wired once in Start. Closing only posts
 * uiHideElevatorDialog, so whatever listens for it hides the dialog.
 */
using UnityEngine;
using System.Collections;

public class UI_PC_ElevatorDialog : MonoBehaviour 
{
	public string needItem;
	public InteractiveElectricityShield shield;
	public tk2dSprite itemImage;
	public tk2dTextMesh itemName;
	
	public tk2dUIItem yesBtn;
	public tk2dUIItem noBtn;

	private System.Random rnd = new System.Random();

	//------------------------------------------------------------------------------------------------------------------------------------------
	
	private void OnEnable()
	{
		refresh();
	}
	//------------------------------------------------------------------------------------------------------------------------------------------

	private void refresh()
	{
		needItem = shield.needItemName;
		itemImage.SetSprite(needItem);
		itemName.text = "- " + LanguageManager.Instance.GetTextValue("InventoryItemName: "+needItem);
		itemName.Commit();
	}
	//------------------------------------------------------------------------------------------------------------------------------------------
	private void Start () 
	{
		noBtn.OnUp += close;
		yesBtn.OnUp += tryToRepair;
	}
	//------------------------------------------------------------------------------------------------------------------------------------------
	private void close()
	{
		NotificationCenter.getI.postNotification("uiHideElevatorDialog",this);
	}
	//------------------------------------------------------------------------------------------------------------------------------------------
	private void tryToRepair()
	{
		// Next's upper bound is exclusive, so the cost is 5 to 14 food.
		int requiredFood = rnd.Next(5,15);
		bool success = false;
		string lostItem = string.Empty;

		// Rolls 0 to 100 inclusive, and values 0 to 79 succeed: 80 of 101 outcomes.
		if(rnd.Next(0,101)<80)
			success = true;

		// An independent roll takes an item in 30 of 101 outcomes, a material first and otherwise
		// a weapon. lostItem can still end up empty. A weapon pick also clears the weapon from the
		// fighting slots, so the weapons changer is told to refresh.
		if(rnd.Next(0,101)<30)
		{
			lostItem = pickFirstItemFromInventoryWithType("material");

			if(lostItem == string.Empty)
			{
				lostItem = pickFirstItemFromInventoryWithType("weapon");

				NotificationCenter.getI.postNotification("refreshWeaponsChanger",this);
			}

			
		}
		//damage to player
		if(Character.getInstance().model.food>=requiredFood)
		{
			Character.getInstance().model.food-=requiredFood;
		}
		else
		{
			// Food short of the cost comes out of health instead. With 3 food and a cost of 10,
			// remain is 7, food drops by 3 to 0 and health drops by 7. Health is then floored at
			// 1, so a repair never kills.
			float remain = requiredFood-Character.getInstance().model.food;
			Character.getInstance().model.food-=requiredFood-remain;
			Character.getInstance().model.health-=remain;
			if(Character.getInstance().model.health<=0)
				Character.getInstance().model.health = 1;
		}

		if(success)
		{
			// On success the lost item, possibly empty, is handed to shield.repair. Only the
			// failure branch removes it from the inventory here.
			shield.repair(lostItem);

			if(lostItem != string.Empty)
			{
				Character.getInstance().talker.talk(LanguageManager.Instance.GetTextValue("Talk: electricity_shield_repaired_losed_item").Replace("XXX",LanguageManager.Instance.GetTextValue("InventoryItemName: "+lostItem)),5f,false,-1,-1);
			}
			else
			{
				Character.getInstance().talker.talk("electricity_shield_repaired",4f,true,-1f,-1f);
			}

			SelvolioAchievementsManager.getI.achievementUnlocked("achievement_39");
		}
		else
		{
			if(lostItem != string.Empty)
			{
				Character.getInstance().model.removeInventoryItem(lostItem);
				Character.getInstance().addLostItemInfo(lostItem);
				Character.getInstance().talker.talk(LanguageManager.Instance.GetTextValue("Talk: electricity_shield_repair_failed_losed_item").Replace("XXX",LanguageManager.Instance.GetTextValue("InventoryItemName: "+lostItem)),5f,false,-1,-1);
			}
			else
			{
				Character.getInstance().talker.talk("electricity_shield_repair_failed",4f,true,-1f,-1f);
			}
		}

		// Stats change on every outcome, so the display is refreshed before closing.
		NotificationCenter.getI.postNotification("updateCharacterStats",this);

		close();
	}
	//------------------------------------------------------------------------------------------------------------------------------------------
	private string pickFirstItemFromInventoryWithType(string type_in)
	{
		// Returns the identity of the first inventory entry whose type equals type_in, or empty if
		// none matches. item is reset on each non-matching pass, so a non-matching last entry is
		// never returned. A match equipped in a fighting slot is cleared, and the other slot
		// becomes Hands if it was empty. A matching current weapon becomes Hands.
		string item = string.Empty;
		System.Collections.ArrayList inventory = Character.getInstance().model.getInventory();
		
		for(int i=0;i<inventory.Count;i++)
		{
			item = ((DbObject)inventory[i]).getDataValue("identity");
			
			if(GameItemsDataManager.getI.getDataForItemWithName(item).getDataValue("type") == type_in)
			{
				Character m = Character.getInstance();
				if(m.model.fightingItemFirst == item)
				{
					m.model.fightingItemFirst = string.Empty;
					if(m.model.fightingItemSecond == string.Empty)
						m.model.fightingItemSecond = "Hands";
				}
				if(m.model.fightingItemSecond == item)
				{
					m.model.fightingItemSecond = string.Empty;
					if(m.model.fightingItemFirst == string.Empty)
						m.model.fightingItemFirst = "Hands";
				}
				if(m.model.current_weapon == item)
				{
					m.model.current_weapon = "Hands";
				}
				
				break;
			}
			item = string.Empty;	
		}
		return item;
	}




}
