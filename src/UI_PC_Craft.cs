/*
 * Runs the crafting panel, which has four ingredient slots, a craft button and a clear button.
 * Recipe shortcuts fill the slots through addItemToCraftSlotFromRecipe, which records each chosen
 * identity in _prePreparedItems after checking inventory stock. craftItems compares those
 * identities against every row of the "craft" table and checks home and VIP conditions. On a match
 * it gives the reward, removes the used items from inventory, empties the slots and refreshes the
 * inventory views. The notification callbacks registered in Awake let other screens clear the
 * slots, reset the result icon and toggle the "plus" helpers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UI_PC_Craft : MonoBehaviour
{
	public tk2dUIItem craftButton;
	public tk2dUIItem clearButton;
	public tk2dSprite needHome;
	public ArrayList _preparedItems = new ArrayList();
	public ArrayList _prePreparedItems = new ArrayList();
	/// <summary>
	/// Wires both buttons and the notification callbacks, and starts with the popup, the slot
	/// helpers and the result icon hidden.
	/// </summary>
	private void Awake()
	{
		this.craftButton.OnDown += new Action(this.craftItems);
		this.clearButton.OnDown += new Action(this.onClearBtnClicked);
		this.needHome.gameObject.SetActive(false);
		this.hideCraftSlotHelpers(null);
		this.resetCraftResult(null);
		NotificationCenter.getI.addCallback("resetCraftResult", new NotificationCenter.callback(this.resetCraftResult));
		NotificationCenter.getI.addCallback("clearCraftSlots", new NotificationCenter.callback(this.clearCraftSlots));
		NotificationCenter.getI.addCallback("showCraftSlotHelpers", new NotificationCenter.callback(this.showCraftSlotHelpers));
		NotificationCenter.getI.addCallback("hideCraftSlotHelpers", new NotificationCenter.callback(this.hideCraftSlotHelpers));
	}
	/// <summary>
	/// Fruit and vegetable items are first collapsed to the group names recipes use, so "f1_apple"
	/// counts as "any_fruit". Each recipe's identity_1..identity_4 columns are then matched as a
	/// multiset against the slots, stopping at the first empty column. Example: slots
	/// ["f1_apple","salt"] become ["any_fruit","salt"], and a recipe "salt","any_fruit","" removes
	/// both, so it matches. A third slot item would stay in the list and fail the match.
	/// </summary>
	private void craftItems()
	{
		string craftedIdentity = string.Empty;
		ArrayList recipes = DbManager.instance.fetch("craft");
		int count = recipes.Count;
		DbObject craftedRecipe = null;
		for (int i = 0; i < count; i++)
		{
			DbObject recipe = (DbObject)recipes[i];
			ArrayList slotIdentities = new ArrayList();
			// The slot list is rebuilt for every recipe because the matching loop below removes
			// entries from it.
			for (int j = 0; j < this._prePreparedItems.Count; j++)
			{
				string slotIdentity = this._prePreparedItems[j].ToString();
				if (slotIdentity.Contains("f1"))
				{
					slotIdentity = "any_fruit";
				}
				if (slotIdentity.Contains("v1"))
				{
					slotIdentity = "any_veg";
				}
				slotIdentities.Add(slotIdentity);
			}
			bool isMatch = false;
			for (int k = 1; k < 5; k++)
			{
				string ingredient = recipe.getDataValue("identity_" + k);
				if (ingredient == string.Empty)
				{
					break;
				}
				if (slotIdentities.Contains(ingredient))
				{
					// Remove takes out only one occurrence, so a recipe that lists an ingredient
					// twice needs two slot entries of it.
					slotIdentities.Remove(ingredient);
					isMatch = true;
				}
				else
				{
					isMatch = false;
					break;
				}
			}
			// Every recipe ingredient must be found and no slot item may be left over. A recipe
			// with no ingredients leaves isMatch false and never matches.
			isMatch = (isMatch && slotIdentities.Count == 0);
			if (isMatch)
			{
				// The first matching recipe that needs the home floor ends the whole attempt when
				// the character is elsewhere, even if a later recipe would also match.
				if (recipe.getDataValue("need_home") == "True" && Character.getInstance().model.floor_name != "Home")
				{
					this.needHomePopup();
					base.GetComponent<EventSounds>().ReceiveEvent("craft_fail");
					return;
				}
				DbObject homeProgress = DbManager.instance.fetch("home_progress")[0] as DbObject;
				// If the VIP check refuses this recipe, the search goes on to the following
				// recipes.
				if (VipUpgradesManager.getI.isCanCraftThisRecipe(recipe.getDataValue("result_identity"), homeProgress))
				{
					craftedIdentity = recipe.getDataValue("result_identity");
					craftedRecipe = recipe;
					break;
				}
			}
		}
		if (craftedIdentity != string.Empty)
		{
			// Upgrade recipes go to VipUpgradesManager and trigger a home refresh rather than
			// adding an inventory item, so they also skip the result animation below.
			if (craftedRecipe.getDataValue("category") == "upgrades")
			{
				base.GetComponent<EventSounds>().ReceiveEvent("craft_succesful");
				VipUpgradesManager.getI.crafted(craftedIdentity);
				NotificationCenter.getI.postNotification("refreshHome", this);
			}
			else
			{
				base.GetComponent<EventSounds>().ReceiveEvent("craft_succesful");
				Character.getInstance().model.addInventoryItem(craftedIdentity, 1);
				if (craftedRecipe.getDataValue("category") == "weapons")
				{
					SelvolioAchievementsManager.getI.achievementUnlocked("achievement_5");
				}
				if (craftedRecipe.getDataValue("category") == "food" && (DbManager.instance.fetch("home_progress")[0] as DbObject).getDataValue("kitchen") == "4")
				{
					SelvolioAchievementsManager.getI.achievementUnlocked("achievement_23");
				}
				if (craftedIdentity == "normal_med")
				{
					// The laborant_count row is read, incremented and saved on every "normal_med"
					// craft; the achievement fires once the stored count reaches 3.
					DbObject laborantCounter = DbManager.instance.getDataFromTable("achievement_vars", "name", "laborant_count");
					int craftedCount = Convert.ToInt32(laborantCounter.getDataValue("value"));
					craftedCount++;
					if (craftedCount >= 3)
					{
						SelvolioAchievementsManager.getI.achievementUnlocked("achievement_24");
					}
					laborantCounter.setDataValue("value", craftedCount.ToString());
					DbManager.instance.save(laborantCounter);
				}
			}
			// Each slot entry removes one inventory unit, using the concrete item names as
			// recorded in the slots and not the group names.
			for (int l = 0; l < this._prePreparedItems.Count; l++)
			{
				Character.getInstance().model.removeInventoryItem(this._prePreparedItems[l].ToString());
			}
			this._prePreparedItems = new ArrayList();
			this.clearCraftSlots(null);
			GameObject.Find("Inventory").GetComponent<UI_PC_Inventory>().clearItemsList();
			NotificationCenter.getI.postNotification("inventoryClear", this);
			NotificationCenter.getI.postNotification("inventoryLayoutItems", this);
			if (craftedRecipe.getDataValue("category") != "upgrades")
			{
				this.animateCraftResult(craftedIdentity);
			}
		}
		else
		{
			base.GetComponent<EventSounds>().ReceiveEvent("craft_fail");
		}
		// After a failed attempt craftedIdentity is empty, so no showcase is triggered.
		this.checkForManiacItems(craftedIdentity);
	}
	/// <summary>
	/// Crafting any identity containing "maniac_photo" sets the journal showcase to a fixed note
	/// and opens it one second later through showJournalShowcase.
	/// </summary>
	private void checkForManiacItems(string itemName)
	{
		if (itemName.Contains("maniac_photo"))
		{
			GameObject.Find("UI").transform.FindChild("Modal").FindChild("journal_showcase").GetComponent<UI_PC_JournalShowcase>().nameContent = "MANIAC_ENDING_NOTE_5";
			GameObject.Find("UI").transform.FindChild("Modal").FindChild("journal_showcase").GetComponent<UI_PC_JournalShowcase>().isShowByJournal = false;
			base.Invoke("showJournalShowcase", 1f);
		}
	}
	private void showJournalShowcase()
	{
		NotificationCenter.getI.postNotification("hideInventory", this);
		NotificationCenter.getI.postNotification("uiShowJournalShowcase", this);
		NotificationCenter.getI.postNotification("hideWeaponsChanger", this);
	}
	/// <summary>
	/// Tells the recipe list to drop its selection, then empties all slots and the manual-selection
	/// list.
	/// </summary>
	private void onClearBtnClicked()
	{
		NotificationCenter.getI.postNotification("unselectCraftRecipe", this);
		this.clearCraftSlots(null);
		this._preparedItems = new ArrayList();
	}
	/// <summary>
	/// Empties the slot-identity list and clears the four child slots named ingredient_1 to
	/// ingredient_4.
	/// </summary>
	private void clearCraftSlots(object sender_in = null)
	{
		this._prePreparedItems = new ArrayList();
		for (int i = 0; i < 4; i++)
		{
			base.transform.FindChild("ingredient_" + (i + 1)).GetComponent<CraftSlot>().clear();
		}
	}
	/// <summary>
	/// Clears only the slots marked unavailable and keeps those that hold real items.
	/// </summary>
	public void clearUnavailableSlots()
	{
		for (int i = 0; i < 4; i++)
		{
			CraftSlot slot = base.transform.FindChild("ingredient_" + (i + 1)).GetComponent<CraftSlot>();
			if (slot.isUnavailable)
			{
				slot.clear();
			}
		}
	}
	/// <summary>
	/// Shows the crafted sprite in the result box and hides the craft button for one second, after
	/// which resetCraftResultAfterCraft restores both. It also plays the highlight animation on the
	/// first inventory list entry whose identity equals the crafted one.
	/// </summary>
	private void animateCraftResult(string craftedIdentity_in)
	{
		base.transform.FindChild("result").FindChild("result_icon").gameObject.SetActive(true);
		base.transform.FindChild("result").FindChild("result_icon").gameObject.GetComponent<tk2dSprite>().SetSprite(craftedIdentity_in);
		this.craftButton.gameObject.SetActive(false);
		base.Invoke("resetCraftResultAfterCraft", 1f);
		Transform items = base.transform.parent.FindChild("InventoryList").FindChild("ScrollableArea").FindChild("Content").FindChild("ITEMS").transform;
		foreach (object obj in items)
		{
			Transform item = (Transform)obj;
			UI_PC_InventoryItem itemView = item.GetComponent<UI_PC_InventoryItem>();
			if (itemView != null && itemView.model.getDataValue("identity") != null && itemView.model.getDataValue("identity") == craftedIdentity_in)
			{
				itemView.animateAsCraftResult();
				break;
			}
		}
	}
	private void resetCraftResultAfterCraft()
	{
		this.craftButton.gameObject.SetActive(true);
		this.resetCraftResult(null);
	}
	private void resetCraftResult(object sender_in = null)
	{
		base.transform.FindChild("result").FindChild("result_icon").gameObject.SetActive(false);
	}
	/// <summary>
	/// Manual slot assignment: an identity already in the slot is first removed through
	/// removeItemFromCraftSlot, then the new one is stored in the slot and in _preparedItems. An
	/// empty identity therefore just clears the slot.
	/// </summary>
	public void addItemToCraftSlot(object craftSlotButton_in, string itemIdentity_in = "")
	{
		CraftSlot craftSlot = (CraftSlot)craftSlotButton_in;
		if (craftSlot.selectedIdentity != string.Empty)
		{
			this.removeItemFromCraftSlot(craftSlotButton_in);
		}
		if (itemIdentity_in != string.Empty)
		{
			craftSlot.setSelectedIdentity(itemIdentity_in);
			this._preparedItems.Add(itemIdentity_in);
			craftSlot.transform.FindChild("plus").gameObject.SetActive(false);
		}
		NotificationCenter.getI.postNotification("inventoryClear", this);
		NotificationCenter.getI.postNotification("inventoryLayoutItems", this);
		this.hideCraftSlotHelpers(null);
	}
	/// <summary>
	/// Fills the first slot that is empty and not marked unavailable. Group names are first
	/// resolved to a concrete inventory item. The item is accepted only while the slots hold fewer
	/// copies of it than the inventory count. Example: with 2 "salt" in inventory and 2 already in
	/// the slots, 2 &lt; 2 fails and the slot is marked unavailable. When a group was resolved,
	/// both the concrete and the group name are passed to setAsNotAvailableIdentity.
	/// </summary>
	public void addItemToCraftSlotFromRecipe(string itemIdentity_in)
	{
		if (itemIdentity_in == string.Empty)
		{
			return;
		}
		CraftSlot craftSlot = null;
		for (int i = 0; i < 4; i++)
		{
			CraftSlot slot = base.transform.FindChild("ingredient_" + (i + 1)).GetComponent<CraftSlot>();
			if (slot.selectedIdentity == string.Empty && !slot.isUnavailable)
			{
				craftSlot = slot;
				break;
			}
		}
		string recipeIdentity = itemIdentity_in;
		if (itemIdentity_in == "any_veg" || itemIdentity_in == "any_fruit")
		{
			string groupItem = this.checkInventoryForGroup(itemIdentity_in);
			if (groupItem != string.Empty)
			{
				itemIdentity_in = groupItem;
			}
		}
		int inventoryIndex = Character.getInstance().model.checkInventoryContainsItem(itemIdentity_in);
		if (inventoryIndex != -1 && this.checkNumOfPreparedItemsWithName(itemIdentity_in) < Convert.ToInt32(((DbObject)Character.getInstance().model.getInventory()[inventoryIndex]).getDataValue("count")))
		{
			this._prePreparedItems.Add(itemIdentity_in);
			craftSlot.setSelectedIdentity(itemIdentity_in);
		}
		else
		{
			craftSlot.setAsNotAvailableIdentity(itemIdentity_in);
			if (recipeIdentity != itemIdentity_in)
			{
				craftSlot.setAsNotAvailableIdentity(recipeIdentity);
			}
		}
	}
	/// <summary>
	/// Counts how many slot entries equal the given identity exactly.
	/// </summary>
	private int checkNumOfPreparedItemsWithName(string name_in)
	{
		int count = 0;
		for (int i = 0; i < this._prePreparedItems.Count; i++)
		{
			if (this._prePreparedItems[i].ToString() == name_in)
			{
				count++;
			}
		}
		return count;
	}
	/// <summary>
	/// Returns the first listed group member that is in inventory and not yet placed in a slot. It
	/// returns an empty string if none qualifies or if the group name is unknown, since the list
	/// then stays empty.
	/// </summary>
	private string checkInventoryForGroup(string groupName)
	{
		string result = string.Empty;
		string[] groupItems = new string[0];
		switch (groupName)
		{
		case "any_veg":
			groupItems = new string[]
			{
				"v1_bolgar_pepper",
				"v1_brussels_cabbage",
				"v1_corn",
				"v1_garlic",
				"v1_onion",
				"v1_pepper"
			};
			break;
		case "any_fruit":
			groupItems = new string[]
			{
				"f1_apple",
				"f1_banana",
				"f1_cherry",
				"f1_melon",
				"f1_orange",
				"f1_qiwi",
				"f1_strawberry",
				"f1_watermelon",
				"f1_pear"
			};
			break;
		}
		ArrayList inventory = Character.getInstance().model.getInventory();
		for (int i = 0; i < groupItems.Length; i++)
		{
			string itemName = groupItems[i];
			int inventoryIndex = Character.getInstance().model.checkInventoryContainsItem(itemName);
			if (inventoryIndex != -1 && !this._prePreparedItems.Contains(itemName) && this.checkNumOfPreparedItemsWithName(itemName) < Convert.ToInt32(((DbObject)inventory[inventoryIndex]).getDataValue("count")))
			{
				result = groupItems[i];
				Debug.Log(result);
				break;
			}
		}
		return result;
	}
	/// <summary>
	/// Drops the slot's identity from _preparedItems, clears the slot, shows its "plus" helper
	/// again and asks the inventory to re-layout.
	/// </summary>
	private void removeItemFromCraftSlot(object craftSlotButton_in)
	{
		CraftSlot craftSlot = (CraftSlot)craftSlotButton_in;
		if (craftSlot.selectedIdentity != string.Empty)
		{
			this._preparedItems.Remove(craftSlot.selectedIdentity);
			craftSlot.setSelectedIdentity(string.Empty);
			craftSlot.transform.FindChild("plus").gameObject.SetActive(true);
		}
		NotificationCenter.getI.postNotification("inventoryClear", this);
		NotificationCenter.getI.postNotification("inventoryLayoutItems", this);
		this.hideCraftSlotHelpers(null);
	}
	/// <summary>
	/// Shows the "plus" helper only on slots whose ingredient icon is inactive, which are the empty
	/// slots.
	/// </summary>
	private void showCraftSlotHelpers(object sender_in = null)
	{
		for (int i = 1; i <= 4; i++)
		{
			GameObject slot = base.transform.FindChild("ingredient_" + i).gameObject;
			if (!slot.transform.FindChild("ingredient_icon").gameObject.activeInHierarchy)
			{
				slot.transform.FindChild("plus").gameObject.SetActive(true);
			}
		}
	}
	private void hideCraftSlotHelpers(object sender_in = null)
	{
		for (int i = 1; i <= 4; i++)
		{
			GameObject slot = base.transform.FindChild("ingredient_" + i).gameObject;
			slot.transform.FindChild("plus").gameObject.SetActive(false);
		}
	}
	/// <summary>
	/// Stopping the coroutine before starting it again makes a repeated failure restart the pulse
	/// from scale 1 instead of running two animations at once.
	/// </summary>
	private void needHomePopup()
	{
		this.needHome.gameObject.SetActive(true);
		this.needHome.transform.localScale = new Vector3(1f, 1f, 1f);
		base.StopCoroutine("needHomeAnim");
		base.StartCoroutine("needHomeAnim");
	}
	/// <summary>
	/// Yielding a float waits one frame. The scale grows by 0.03 per frame until x reaches 1.2,
	/// which takes about 7 frames from 1, then shrinks by 0.01 per frame back to 1. It then snaps
	/// to exactly 1 and hides the sprite.
	/// </summary>
	private IEnumerator needHomeAnim()
	{
		for (;;)
		{
			this.needHome.transform.localScale += new Vector3(0.03f, 0.03f);
			yield return Time.deltaTime;
			if (this.needHome.transform.localScale.x >= 1.2f)
			{
				break;
			}
		}
		for (;;)
		{
			this.needHome.transform.localScale -= new Vector3(0.01f, 0.01f);
			yield return Time.deltaTime;
			if (this.needHome.transform.localScale.x <= 1f)
			{
				break;
			}
		}
		this.needHome.transform.localScale = new Vector3(1f, 1f, 1f);
		this.needHome.gameObject.SetActive(false);
		yield break;
	}
}
