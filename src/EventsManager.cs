/*
 * Picks a random good or bad event for the character, applies its immediate effects, and later
 * applies its follow-up effects. requestEvent loads the bad and good event rows on first use. It
 * rolls against a bad-event percentage that the door upgrade lowers, then makes a weighted pick
 * that avoids repeating the previous event of that kind and hands it to prepareEvent. prepareEvent
 * sets the localized text and changes health, food or inventory at once, keeping any removed item
 * in itemForRemove. doEvent relies on currentEventName and itemForRemove from that call to record
 * the lost item, poison the character or grant experience, and then asks listeners to refresh
 * stats.
 */
using System.Collections;
using UnityEngine;
using System;

public class EventsManager : MonoBehaviour {
	/// <summary>
	/// Shared by the bad-or-good roll and the weighted pick; Next(0, 101) yields 0 to 100
	/// inclusive.
	/// </summary>
	System.Random rnd = new System.Random ();
	/// <summary>
	/// Scale for the percentage-based health changes in prepareEvent, for example 0.2 of it for
	/// BAD_EVENT_2; nothing in this class assigns it.
	/// </summary>
	public float healthFactor;
	public float foodFactor;
	public string currentEventName;
	public string currentEventText;
	/// <summary>
	/// Result of the last roll in requestEvent, so callers can tell which kind the current event
	/// is.
	/// </summary>
	public bool isBad;
    DbObject currentEventData;
	/// <summary>
	/// The previous bad and good event names are kept separately, so getRandomEvent avoids the same
	/// event twice in a row within each kind only.
	/// </summary>
	string lastBadEvent;
	string lastGoodEvent;
    /// <summary>
    /// Loaded together from the events table; a null bad list is what makes requestEvent load both.
    /// </summary>
    ArrayList listOfBadEvents;
    ArrayList listOfGoodEvents;
    /// <summary>
    /// Identity of the item prepareEvent took from the inventory, kept until doEvent records it as
    /// lost and clears it.
    /// </summary>
    string itemForRemove;

    /// <summary>
    /// Each construction overwrites the static instance, so getI returns whichever EventsManager
    /// was built last.
    /// </summary>
    public EventsManager() {
        mgr = this;
    }

    private static EventsManager mgr = new EventsManager();
    public static EventsManager getI {
        get {
            return mgr;
        }
    }
		
	public void requestEvent (){
		if (listOfBadEvents == null) {
			loadData ();
		}
		float badEventsPercent = float.Parse (RandomGenerationAssistant.getI.getRandomGenerationVar ("bad_events_percent"));
        // Example: with bad_events_percent 40 and a door next level of 3, the threshold is 40 - (3
        // - 1) * 15 = 10, so rolls 0 to 9 give a bad event. A threshold of 0 or less always gives
        // a good one.
        badEventsPercent -= (VipUpgradesManager.getI.getNextLevelByUpgradeName("door") - 1) * 15;
        if (rnd.Next (0, 101) < badEventsPercent) {
			isBad = true;
            addBadEvent();
		} else {
			isBad = false;
            addGoodEvent ();
		}
		currentEventName = currentEventData.getDataValue("name");
        // The name is set first because prepareEvent switches on it. When prepareEvent finds no
        // item to take, it calls requestEvent again, and that call overwrites these fields with a
        // fresh event.
        prepareEvent();
	}
    /// <summary>
    /// Criteria are added right before each fetch, filtering the events table by type "b" and then
    /// by type "g".
    /// </summary>
    private void loadData() {
        DbManager.instance.addEqualCriteria ("type", "b");
		listOfBadEvents = DbManager.instance.fetch("events");
		DbManager.instance.addEqualCriteria ("type", "g");
		listOfGoodEvents = DbManager.instance.fetch("events");
	}
	private void addBadEvent(){
		DbObject eventData = getRandomEvent (listOfBadEvents, lastBadEvent);
        lastBadEvent = eventData.getDataValue ("name");
        currentEventData = eventData;
	}
	private void addGoodEvent(){
		DbObject eventData = getRandomEvent (listOfGoodEvents, lastGoodEvent);
        lastGoodEvent = eventData.getDataValue ("name");
        currentEventData = eventData;
	}
	/// <summary>
	/// Weighted pick: each row's percent is added to a running sum, and the first row whose sum
	/// reaches the roll wins. With percents 30, 50 and 20, a roll of 45 passes 30, stops at 80 and
	/// picks the second row. If the sums never reach the roll, the last row is kept. A pick equal
	/// to lastEventName rolls again by recursion.
	/// </summary>
	private DbObject getRandomEvent(ArrayList eventsList, string lastEventName){
		int randomNum = rnd.Next (0, 101);
		float range = 0;
        DbObject currentEvent = null;
		for (int i = 0; i < eventsList.Count; i++) {
			currentEvent = eventsList [i] as DbObject;
			range += float.Parse (currentEvent.getDataValue ("percent"));
			if (randomNum <= range) {
				break;
			}
		}
		if (currentEvent.getDataValue ("name") == lastEventName) {
			currentEvent = getRandomEvent (eventsList, lastEventName);
		}
        return currentEvent;
	}
	/// <summary>
	/// Text defaults to the plain localized string. Only BAD_EVENT_1 and BAD_EVENT_5 replace its
	/// XXX marker with the removed item's localized name.
	/// </summary>
	private void prepareEvent(){
        currentEventText = LanguageManager.Instance.GetTextValue(currentEventName);
        Debug.Log(currentEventName);
        switch(currentEventName) {
		case "BAD_EVENT_1":
			// Item loss prefers an item of a matching type (food here, material for BAD_EVENT_5,
			// weapon for BAD_EVENT_8) and otherwise takes the first inventory item. With an empty
			// inventory the whole event is rerolled through requestEvent and this call returns
			// early, so the clamps at the end run in the nested call instead.
			string inventoryItem = pickFirstItemFromInventoryWithType("food");
			if (inventoryItem == string.Empty) {
				inventoryItem = pickFirstInventoryItem();
			}
			if (inventoryItem == string.Empty) {
				requestEvent();
				return;
			}
			itemForRemove = inventoryItem;
			Character.getInstance().model.removeInventoryItem(itemForRemove);
			// The item's display name is looked up under a key made of the "InventoryItemName: "
			// prefix followed by the item identity.
			currentEventText = LanguageManager.Instance.GetTextValue(currentEventName).Replace("XXX", LanguageManager.Instance.GetTextValue("InventoryItemName: " + inventoryItem));
			break;
		case "BAD_EVENT_2":
            Character.getInstance().model.health -= healthFactor*0.2f;
			break;
		case "BAD_EVENT_3":
			// Flat food loss, floored at 0 right here; the healthFactor-based health losses are
			// only floored by the clamp at the end.
			Character.getInstance().model.food -= 20;
			if (Character.getInstance().model.food < 0) {
				Character.getInstance().model.food = 0;
			}
			break;
		case "BAD_EVENT_4":
            Character.getInstance().model.health -= healthFactor * 0.4f;
			break;
		case "BAD_EVENT_5":
			inventoryItem = pickFirstItemFromInventoryWithType("material");
			if (inventoryItem == string.Empty) {
				inventoryItem = pickFirstInventoryItem();
			}
			if (inventoryItem == string.Empty) {
				requestEvent();
				return;
			}
			itemForRemove = inventoryItem;
			Character.getInstance().model.removeInventoryItem(itemForRemove);
			currentEventText = LanguageManager.Instance.GetTextValue(currentEventName).Replace("XXX", LanguageManager.Instance.GetTextValue("InventoryItemName: " + inventoryItem));
			break;
		case "BAD_EVENT_6":
			// Flat loss of 20 that never takes health below 1, unlike the healthFactor-based
			// losses, which can reach 0; doEvent then poisons the character.
			Character.getInstance().model.health -= 20;
			if (Character.getInstance().model.health < 1) {
				Character.getInstance().model.health = 1;
			}
			break;
		case "BAD_EVENT_7":
			Character.getInstance().model.health -= healthFactor * 0.7f;
			break;
		case "BAD_EVENT_8":
			inventoryItem = pickFirstItemFromInventoryWithType("weapon");
			if (inventoryItem == string.Empty) {
				inventoryItem = pickFirstInventoryItem();
			}
			if (inventoryItem == string.Empty) {
				requestEvent();
				return;
			}
			itemForRemove = inventoryItem;
			Character.getInstance().model.removeInventoryItem(itemForRemove);
			break;
		case "GOOD_EVENT_1":
			break;
		case "GOOD_EVENT_2":
            Character.getInstance().model.health += healthFactor * 0.25f;
			break;
		case "GOOD_EVENT_3":
			break;
		case "GOOD_EVENT_4":
			// Food gain is capped at maxFood, while the healthFactor-based health gains have no
			// upper cap here.
			Character.getInstance().model.food += 20;
			if (Character.getInstance().model.food > Character.getInstance().model.maxFood) {
				Character.getInstance().model.food = Character.getInstance().model.maxFood;
			}
			break;
		case "GOOD_EVENT_5":
			Character.getInstance().model.health += healthFactor * 0.5f;
			break;
		case "GOOD_EVENT_6":
			break;
		}
		// Keeps health and food from going negative; the upper bound of int.MaxValue leaves them
		// effectively unbounded above.
		Character.getInstance().model.health = Mathf.Clamp(Character.getInstance().model.health, 0, int.MaxValue);
		Character.getInstance().model.food = Mathf.Clamp(Character.getInstance().model.food, 0, int.MaxValue);
	}
	/// <summary>
	/// Second stage of the event chosen by the last requestEvent. It records the item removed by
	/// BAD_EVENT_1, 5 or 8 as lost and clears itemForRemove, poisons the character for BAD_EVENT_6,
	/// and grants 25 or 100 experience for GOOD_EVENT_3 and GOOD_EVENT_6. updateCharacterStats is
	/// posted for every event, including those with no effect here.
	/// </summary>
	public void doEvent(){
		switch(currentEventName) {
		case "BAD_EVENT_1":
			Character.getInstance().addLostItemInfo(itemForRemove);
            itemForRemove = string.Empty;
            break;
		case "BAD_EVENT_2":
			break;
		case "BAD_EVENT_3":
			break;
		case "BAD_EVENT_4":
			break;
		case "BAD_EVENT_5":
			Character.getInstance().addLostItemInfo(itemForRemove);
			itemForRemove = string.Empty;
			break;
		case "BAD_EVENT_6":
			Character.getInstance().poisoned();
			break;
		case "BAD_EVENT_7":
			break;
		case "BAD_EVENT_8":
			Character.getInstance().addLostItemInfo(itemForRemove);
            itemForRemove = string.Empty;
            break;
		case "GOOD_EVENT_1":
			break;
		case "GOOD_EVENT_2":
			break;
		case "GOOD_EVENT_3":
			ExperienceManager.getI.addExperience (25);
			break;
		case "GOOD_EVENT_4":
			break;
		case "GOOD_EVENT_5":
			break;
		case "GOOD_EVENT_6":
			ExperienceManager.getI.addExperience (100);
			break;
		}
		NotificationCenter.getI.postNotification ("updateCharacterStats", this);
	}
	/// <summary>
	/// Scans the inventory in order and returns the identity of the first item whose game item data
	/// has the given type, or string.Empty if none matches. itemName is reset on each miss, so a
	/// non-matching last item is not returned.
	/// </summary>
	private string pickFirstItemFromInventoryWithType(string type_in){
		string itemName = string.Empty;
		ArrayList inventory = Character.getInstance().model.getInventory();
		for (int i = 0; i < inventory.Count; i++) {
			itemName = (inventory[i] as DbObject).getDataValue("identity");
			if (GameItemsDataManager.getI.getDataForItemWithName(itemName).getDataValue("type") == type_in) {
				break;
			}else{
				itemName = string.Empty;
			}
		}
		return itemName;
	}
	/// <summary>
	/// Returns the identity of the first inventory item, or string.Empty for an empty inventory.
	/// </summary>
	private string pickFirstInventoryItem(){
		string itemName = string.Empty;
		ArrayList inventory = Character.getInstance().model.getInventory();
		if (inventory.Count > 0) {
			itemName = (inventory[0] as DbObject).getDataValue("identity");
		}
		return itemName;
	}
	private void removeItemFromInventory(string itemName){
		Character.getInstance().model.removeInventoryItem(itemName);
		Character.getInstance().addLostItemInfo(itemName);
	}
}
