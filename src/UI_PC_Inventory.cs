/*
 * Builds the PC inventory panel from the character's item list, groups the icons into three
 * labelled categories and reacts to using, dragging, swapping and trashing items. The component
 * listens on the NotificationCenter while it is enabled, and most handlers end the same way:
 * clear() removes every child of the ITEMS node that is not in the pooled icon list, then
 * layoutItems() refills and places the pooled icons. Items that sit in the craft UI's prepared
 * list are subtracted from the shown counts, so crafting and inventory share that list. Handlers
 * are registered in OnEnable and removed in OnDisable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

public class UI_PC_Inventory : MonoBehaviour
{
    [SerializeField]
    public UI_PC_Craft craftUI;
    [SerializeField]
    public UI_PC_Recipes recipes;

    /// <summary>
    /// Only items whose data has a "storage" value equal to this string are shown; all others are
    /// skipped during layout.
    /// </summary>
    private string itemsFilter = "Inventory";
    private GameObject invItemPrefab;
    private GameObject selectedItem;

    private Dictionary<string, string> currentItemConfig;
    private int currentCategory;
    private UnityEngine.Object categoryNamePrefab;

    /// <summary>
    /// Pool of icon GameObjects, one per displayed item after a layout. clear() spares the objects
    /// in this list, so taking an icon out of it before clear() destroys that icon.
    /// </summary>
    private ArrayList inventoryItems;


    private void OnEnable()
    {
        // The icon prefab is loaded once and reused across later enables.
        if (this.invItemPrefab == null)
        {
            this.invItemPrefab = Resources.Load("UI/pc/ui_pc_inventory_icon") as GameObject;
        }

        this.inventoryItems = new ArrayList();
        
        NotificationCenter.getI.postNotification("hideCraftSlotHelpers", this); 
        NotificationCenter.getI.addCallback("userInventoryItem", this.useItemHandler);
        NotificationCenter.getI.addCallback("inventoryItemHeld", this.inventoryItemHeld);
        NotificationCenter.getI.addCallback("inventoryItemUnheld", this.inventoryItemUnheld);
        NotificationCenter.getI.addCallback("putUiItem", this.putItem);
        NotificationCenter.getI.addCallback("inventoryClear", this.clear);
        NotificationCenter.getI.addCallback("inventoryLayoutItems", this.layoutItems);
        NotificationCenter.getI.addCallback("craftRecipeClicked", this.craftRecipeClicked);

        // Old children of ITEMS are removed before the layout request is posted. The callback is
        // registered just above, so this component is among the listeners of its own layout
        // request.
        this.clear();
        NotificationCenter.getI.postNotification("inventoryLayoutItems", this);

        NotificationCenter.getI.postNotification("resetCraftResult", this);

        this.transform.FindChild("craft").gameObject.SetActive(true);

        Character.getInstance().talker.stop();

        NotificationCenter.getI.postNotification("showWeaponsChanger", this);

        // The handler added here is removed again in OnDisable, so repeated enables do not stack
        // handlers.
        this.transform.FindChild("CloseInvButton").GetComponent<tk2dUIItem>().OnUp += this.onCloseButtonClicked;

        this.correctUI();
    }

    /// <summary>
    /// Moves the panel onto the camera's "middle_center" anchor in x and y, keeping the panel's own
    /// z depth.
    /// </summary>
    private void correctUI()
    {
        Vector3 tmpPoint = tk2dCamera.inst.transform.FindChild("middle_center").position;
        this.transform.position = new Vector3(tmpPoint.x, tmpPoint.y, this.transform.position.z);
    }

    /// <summary>
    /// Matches the pool to the model's item count, then fills one pooled icon per shown item in
    /// model order. Each icon goes into the weapons, healthy or others list for category placement,
    /// and the scroll length is set from where the content ends.
    /// </summary>
    private void layoutItems(object sender_in = null)
    {
        NotificationCenter.getI.postNotification("refreshWeaponsChanger", this);

        ArrayList tmpItems = Character.getInstance().model.getInventory();

        ArrayList weapons = new ArrayList();
        ArrayList healthy = new ArrayList();
        ArrayList others = new ArrayList();

        int futureInvItemsCount = tmpItems.Count;
        this.checkInventoryItems(futureInvItemsCount);

        int currentInvItemIndex = 0;

        for (int i = 0; i < futureInvItemsCount; i++)
        {
            DbObject tmpItemModel = tmpItems[i] as DbObject;

            string identity = tmpItemModel.getDataValue("identity");
            UnityEngine.Debug.Log(identity);
            DbObject itemData = GameItemsDataManager.getI.getDataForItemWithName(identity);

            // An item is hidden when its storage is not this panel's filter, or when every unit of
            // it is already in the craft prepared list. For example, count 2 with the identity
            // listed twice in _preparedItems is hidden.
            if (itemData.getDataValue("storage") != this.itemsFilter || ((this.craftUI._preparedItems.IndexOf(identity) >= 0) && (int.Parse(tmpItemModel.getDataValue("count")) == this.getNumOfItemsInPreparedList(identity))))
            {
                // For a skipped item the last pooled icon is dropped, so the pool shrinks by one
                // for every item that is not shown.
                UnityEngine.Object.Destroy(this.inventoryItems[this.inventoryItems.Count - 1] as GameObject);
                this.inventoryItems.RemoveAt(this.inventoryItems.Count - 1);
                               
                continue;
            }

            // The shown count is the model count minus each occurrence of the identity in the
            // prepared list. For example, count 3 with two prepared copies shows 2.
            int countToDisplay = Int32.Parse(tmpItemModel.getDataValue("count"));
            for (int j = 0, preparedItemsCount = this.craftUI._preparedItems.Count; j < preparedItemsCount; j++)
            {
                if (((string)this.craftUI._preparedItems[j]) == identity)
                {
                    --countToDisplay;
                }
            }

            if (countToDisplay==0)
            {
                this.inventoryItems.RemoveAt(this.inventoryItems.Count - 1);
                continue;
            }

            // currentInvItemIndex only advances for items that are shown, so shown items fill the
            // pool from index 0 without gaps.
            GameObject tmpGo = (GameObject)this.inventoryItems[currentInvItemIndex];

            tmpGo.transform.FindChild("icon").gameObject.GetComponent<tk2dSprite>().SetSprite(itemData.getDataValue("sprite"));

            UI_PC_InventoryItem tmpItem = tmpGo.GetComponent<UI_PC_InventoryItem>();
            tmpItem.changeCounter(countToDisplay);

            tmpItem.setModel(tmpItemModel);

            tmpItem.configurate();

            // Weapons go to Weapons; food and medical go to Healthy; others, special_using and
            // material go to Other. An item of any other type is configured but placed in no
            // category list.
            switch (itemData.getDataValue("type"))
            {
                case "weapon":
                    weapons.Add(tmpGo);
                    break;
                case "food":
                    healthy.Add(tmpGo);
                    break;
                case "medical":
                    healthy.Add(tmpGo);
                    break;
                case "others":
                    others.Add(tmpGo);
                    break;
                case "special_using":
                    others.Add(tmpGo);
                    break;
                case "material":
                    others.Add(tmpGo);
                    break;
                default:
                    break;
            }

            ++currentInvItemIndex;
        }

        float contentEndPoint = this.layoutInventoryCategories(weapons, healthy, others);

        this.correctScrollableArea(contentEndPoint);

        NotificationCenter.getI.postNotification("updateCharacterStats", this); 
    }

    /// <summary>
    /// Counts how many entries of the craft UI's prepared list equal the given identity; returns 0
    /// when there are none.
    /// </summary>
    private int getNumOfItemsInPreparedList(string identity_in)
    {
        int result = 0;
        foreach (string iterItem in this.craftUI._preparedItems)
        {
            if (iterItem.ToString() == identity_in)
            {
                ++result;
            }
        }

        return result;
    }

    /// <summary>
    /// Grows or shrinks the pooled icon list to match the item count. When shrinking, the surplus
    /// icons are destroyed as they leave the list, because clear() has already run before a layout.
    /// </summary>
    private void checkInventoryItems(int futureInvItemsCount)
    {
        if (inventoryItems.Count < futureInvItemsCount)
        {
            int futureCreationTimes = futureInvItemsCount - this.inventoryItems.Count;
            for (int i = 0; i < futureCreationTimes; i++)
            {
                GameObject tmpGo = UnityEngine.Object.Instantiate(this.invItemPrefab, Vector3.zero, Quaternion.identity) as GameObject;
                tmpGo.transform.parent = this.transform.FindChild("InventoryList").FindChild("ScrollableArea").FindChild("Content").FindChild("ITEMS");
                this.inventoryItems.Add(tmpGo);
            }
        }
        else if (inventoryItems.Count > futureInvItemsCount)
        {
            // Walks down from the end so that RemoveAt does not shift the indexes still to be
            // visited.
            for (int i = this.inventoryItems.Count - 1; i > futureInvItemsCount - 1; i--)
            {
                UnityEngine.Object.Destroy(this.inventoryItems[i] as GameObject);
                this.inventoryItems.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Stacks the three categories top to bottom in a fixed order, each starting where the previous
    /// one ended, and returns the lowest y used minus a margin of 10.
    /// </summary>
    private float layoutInventoryCategories(ArrayList weapons, ArrayList healthy, ArrayList others)
    {      
        float entryNamePos = 0f;
        entryNamePos = this.layoutInventoryCategory(weapons, entryNamePos, "Weapons");
        entryNamePos = this.layoutInventoryCategory(healthy, entryNamePos, "Healthy");
        entryNamePos = this.layoutInventoryCategory(others, entryNamePos, "Other");
        entryNamePos -= 10;
        return entryNamePos;
        
    }

    /// <summary>
    /// Places a header 25 units above startPoint, then lays the icons out in rows of 7, spaced 59
    /// units apart in x and 50 units apart in y, starting 14 units below startPoint. It returns 50
    /// below the last row. An empty list adds nothing and returns startPoint unchanged.
    /// </summary>
    private float layoutInventoryCategory(ArrayList categoryItemsList, float startPoint, string categoryName)
    {
        if (categoryItemsList.Count == 0)
        {
            return startPoint;
        }

        if (this.categoryNamePrefab == null)
        {
            this.categoryNamePrefab = Resources.Load("UI/pc/ui_pc_inventory_category_name");
        }

        // A new header is created on every layout. It is not pooled, so the next clear() destroys
        // it.
        GameObject tmpGo = UnityEngine.Object.Instantiate(this.categoryNamePrefab) as GameObject;
        tmpGo.transform.parent = this.transform.FindChild("InventoryList").FindChild("ScrollableArea").FindChild("Content").FindChild("ITEMS");
        tmpGo.transform.localPosition = new Vector3(-20, startPoint + 25);

        tk2dTextMesh categoryNameLabel = tmpGo.GetComponent<tk2dTextMesh>();
        categoryNameLabel.text = LanguageManager.Instance.GetTextValue(categoryName) + ":";
        categoryNameLabel.Commit();

        startPoint = startPoint - 14;
        int count = 0;
        for (int i = 0; i < categoryItemsList.Count; i++)
        {
            var tmpItem = ((GameObject)categoryItemsList[i]);
            // count / 7 is already integer division, so Floor keeps the row number. For example,
            // starting at 0 with nine items: the header is at y 25, item 8 is in row 1 at x 59 and
            // y -64, and the method returns -114.
            tmpItem.transform.localPosition = new Vector3(59 * (count % 7), startPoint + Mathf.Floor(count / 7) * -50, 0);

            if (i == categoryItemsList.Count - 1)
            {
                startPoint = tmpItem.transform.localPosition.y - 50;
            }

            count ++;
        }

        return startPoint;
    }

    /// <summary>
    /// Content that reaches below -248 gets a scroll length equal to the overflow; anything shorter
    /// is not scrollable. For example, an end point of -300 gives 52, and -200 gives 0.
    /// </summary>
    private void correctScrollableArea(float contentEndPoint)
    {
        tk2dUIScrollableArea scrollableArea = this.transform.FindChild("InventoryList").FindChild("ScrollableArea").GetComponent<tk2dUIScrollableArea>();
        float tmpOffset = 0;
        if (contentEndPoint < -248)
        {
            tmpOffset = Math.Abs(contentEndPoint) - 248;
        }
        scrollableArea.ContentLength = tmpOffset;
    }

    private void OnDisable()
    {
        // Leaving the panel discards the craft UI's pre-prepared items and clears the craft slots
        // and recipe selection. Each callback registered in OnEnable is removed here.
        this.craftUI._prePreparedItems = new ArrayList();

        this.transform.FindChild("CloseInvButton").GetComponent<tk2dUIItem>().OnUp -= this.onCloseButtonClicked;

        this.clear();
        NotificationCenter.getI.postNotification("clearCraftSlots", this);
        NotificationCenter.getI.postNotification("unselectCraftRecipe", this);
        NotificationCenter.getI.removeCallback("userInventoryItem", this.useItemHandler);
        NotificationCenter.getI.removeCallback("putUiItem", this.putItem);
        NotificationCenter.getI.removeCallback("inventoryItemHeld", this.inventoryItemHeld);
        NotificationCenter.getI.removeCallback("inventoryItemUnheld", this.inventoryItemUnheld);
        NotificationCenter.getI.removeCallback("inventoryClear", this.clear);
        NotificationCenter.getI.removeCallback("inventoryLayoutItems", this.layoutItems);
        NotificationCenter.getI.removeCallback("craftRecipeClicked", this.craftRecipeClicked);
    }

    /// <summary>
    /// Destroys every child of ITEMS that is not a pooled icon, which removes category headers and
    /// any icon taken out of the pool. Pooled icons are kept for reuse.
    /// </summary>
    private void clear(object sender_in = null)
    {
        Transform items = this.transform.FindChild("InventoryList").FindChild("ScrollableArea").FindChild("Content").FindChild("ITEMS").transform;
        foreach (Transform item in items)
        {
            if (!this.inventoryItems.Contains(item.gameObject))
            {
                UnityEngine.Object.Destroy(item.gameObject);
            }
        }
    }

    /// <summary>
    /// Replaces the pool with an empty list without destroying anything. A following clear() then
    /// destroys all icons, and the next layout creates fresh ones.
    /// </summary>
    public void clearItemsList()
    {
        this.inventoryItems = new ArrayList();
    }

    /// <summary>
    /// Uses the icon passed as the notification target. Photo pieces and the maniac photo open the
    /// journal showcase and hide the inventory. Food and medical items are consumed, and other
    /// known types are sent back to their slot. Afterwards stats, craft slots and recipes are
    /// refreshed.
    /// </summary>
    private void useItemHandler(object target)
    {
        UI_PC_InventoryItem itemBaseView = ((GameObject)target).GetComponent<UI_PC_InventoryItem>();
        this.currentItemConfig = itemBaseView.currentItemConfig;
        
        if (this.currentItemConfig["name"].ToString().Contains("piece_of_photo_"))
        {
            UI_PC_JournalShowcase tmpJournalShowcase = GameObject.Find("UI").transform.FindChild("Modal").FindChild("journal_showcase").GetComponent<UI_PC_JournalShowcase>();
            // Picks the single character at index 15, which follows the 15-character
            // "piece_of_photo_" prefix when the name starts with it, and appends it to the note
            // key.
            tmpJournalShowcase.nameContent = "MANIAC_ENDING_NOTE_" + this.currentItemConfig["name"].ToString().Substring(15, 1);
            tmpJournalShowcase.isShowByJournal = false;
            tmpJournalShowcase.toOpenInventoryOnClose = true;
            NotificationCenter.getI.postNotification("hideInventory", this);
            NotificationCenter.getI.postNotification("hideWeaponsChanger", this);
            NotificationCenter.getI.postNotification("uiShowJournalShowcase", this);
            return;
        }

        if (this.currentItemConfig["name"].ToString() == "maniac_photo")
		{
			UI_PC_JournalShowcase tmpJournalShowcase = GameObject.Find("UI").transform.FindChild("Modal").FindChild("journal_showcase").GetComponent<UI_PC_JournalShowcase>();
			tmpJournalShowcase.nameContent = "MANIAC_ENDING_NOTE_5";
            tmpJournalShowcase.isShowByJournal = false;
            tmpJournalShowcase.toOpenInventoryOnClose = true;
            NotificationCenter.getI.postNotification("hideInventory", this);
            NotificationCenter.getI.postNotification("hideWeaponsChanger", this);
            NotificationCenter.getI.postNotification("uiShowJournalShowcase", this);
            return;
        }

        switch (this.currentItemConfig["type"].ToString())
        {
            case "weapon":
                itemBaseView.returnAfterHoldByUICursor(UICursor.cursorInstance.transform.position);
                break;
            case "material":
                itemBaseView.returnAfterHoldByUICursor(UICursor.cursorInstance.transform.position);
                break;
            case "food":

                bool isOverdueIllness = false;
                // Overdue food can cause illness unless the passive perk matches the given one.
                // Next(0, 101) returns 0 to 100, so 50 of the 101 values trigger the illness and
                // unlock the achievement.
                if (itemBaseView.model.getDataValue("identity").Contains("overdue") && SettingsManager.getI.passivePerk != "PASSIVE_PERK_5")
                {
                    System.Random r = new System.Random();
                    int rInt = r.Next(0, 101);
                    
                    if(rInt < 50)
                    {
                        SelvolioAchievementsManager.getI.achievementUnlocked("achievement_13");
                        isOverdueIllness = true;
                    }
                }

                // Eating any item on the non-vegan list saves the "vegan_flag" achievement
                // variable as "False"; nothing here sets it back.
                if (!checkForVeganFood(itemBaseView.model.getDataValue("identity")))
                {
                    DbObject tmpTermAchievement = DbManager.instance.getDataFromTable("achievement_vars","name","vegan_flag");
                    tmpTermAchievement.setDataValue("value","False");
                    DbManager.instance.save(tmpTermAchievement);
                }

                Character.getInstance().eat(itemBaseView.model.getDataValue("identity"), isOverdueIllness);
                
                itemBaseView.setSelected(false);
                // The used icon is taken out of the pool first so that the clear() below destroys
                // it before the layout rebuilds the list.
                this.inventoryItems.Remove(itemBaseView.gameObject);
                this.clear();

                this.layoutItems();

                break;
            case "medical":

                Character.getInstance().useMedical(itemBaseView.model.getDataValue("identity"));

                // An antidote also unlocks its achievement and clears the character's poison flag,
                // on top of the generic medical use.
                if(itemBaseView.model.getDataValue("identity") == "antidote")
                {
                    SelvolioAchievementsManager.getI.achievementUnlocked("achievement_3");
                    Character.getInstance().model.isPoison = false;
                }

                itemBaseView.setSelected(false);
                this.inventoryItems.Remove(itemBaseView.gameObject);
                this.clear();

                this.layoutItems();

                break;
            case "special_using":
                itemBaseView.returnAfterHoldByUICursor(UICursor.cursorInstance.transform.position);
                break;
            case "others":
                itemBaseView.returnAfterHoldByUICursor(UICursor.cursorInstance.transform.position);
                break;
            default:
                break;
        }

        NotificationCenter.getI.postNotification("updateCharacterStats",this);
        NotificationCenter.getI.postNotification("clearCraftSlots",this);

        NotificationCenter.getI.postNotification("recipesLayoutItems", this); 
    }

    /// <summary>
    /// Returns false when the name exactly matches an entry of the fixed list and true otherwise,
    /// including for unknown names.
    /// </summary>
    private bool checkForVeganFood(string foodName)
    {
        bool result = true;
        string[] nonVeganFood = {"boiled_egg", "army_food", "bread_with_butter", "bread_with_cheese", "burger", "butter", "cheese", "coctail",
                                "coffee_with_milk", "egg", "egg_nog", "feeder_stuff", "fish", "fish_n_chips", "food_for_animals", 
                                "fried_fish", "fried_meat", "joulien", "meat", "meat_soup", "milk", "milk_shake", "overdue_meat", 
                                 "overdue_milk", "pancakes", "pie_1", "pie_2", "pie_3", "preserves", "ragout", "sushi", "taco"};
        for(int i=0; i<nonVeganFood.Length; i++)
        {
            if(foodName == nonVeganFood[i])
            {
                result = false;
                break;
            }
        }

        return result;
    }


    /// <summary>
    /// Picking up an item cancels any selected recipe and clears its unavailable craft slots before
    /// the slot helpers are shown.
    /// </summary>
    private void inventoryItemHeld(object sender_in)
    {
        if (this.recipes.selectedRecipe != null)
        {
            NotificationCenter.getI.postNotification("unselectCraftRecipe", this);
            this.craftUI.clearUnavailableSlots();
        }

        NotificationCenter.getI.postNotification("showCraftSlotHelpers", this);  
    }

    private void inventoryItemUnheld(object sender_in)
    {
        NotificationCenter.getI.postNotification("hideCraftSlotHelpers", this);  
    }

    /// <summary>
    /// Acts only when the cursor holds an inventory icon. The drop target decides the action:
    /// another icon swaps the two, "char_info" uses the item, "trash" discards it, and a fighting
    /// item slot is assigned the item.
    /// </summary>
    private void putItem(object sender_in)
    {
        if (UICursor.cursorInstance.currentHoldItem.GetComponent<UI_PC_InventoryItem>() != null)
        {
            if (UICursor.cursorInstance.itemForPut.GetComponent<UI_PC_InventoryItem>() != null)
            {
                this.swapInventoryItems(
                        UICursor.cursorInstance.currentHoldItem.GetComponent<UI_PC_InventoryItem>(),
                        UICursor.cursorInstance.itemForPut.GetComponent<UI_PC_InventoryItem>());
            }
            else if (UICursor.cursorInstance.itemForPut.name == "char_info")
            {
                this.useItemHandler(UICursor.cursorInstance.currentHoldItem.GetComponent<UI_PC_InventoryItem>().gameObject);
            }
            else if (UICursor.cursorInstance.itemForPut.name == "trash")
            {
                // Emptying the pool before clear() makes every icon be destroyed, so the layout
                // below rebuilds all icons from the changed model.
                this.clearItemsList();
                this.clear();
                Dictionary<string, string> itemConfig = InventoryItemsConfigsBase.getI.getConfigForItem(UICursor.cursorInstance.currentHoldItemName);

                if (itemConfig["type"] == "weapon")
                {
                    string[] craftParts = { "wood", "glandules", "nails", "mechanism", "scotch", "copper_wires" };

                    System.Random r = new System.Random();
                    // Next(0, Length) picks an index from 0 to 5, so trashing a weapon gives back
                    // one of the six parts at random.
                    int rInt = r.Next(0, craftParts.Length);

                    string partToReturn = craftParts[rInt];

                    Character.getInstance().model.addInventoryItem(partToReturn, 1);
                }

                // The model is updated first, removing the held item, and only then is the panel
                // laid out again, so the new layout reflects the change.
                Character.getInstance().model.removeInventoryItem(UICursor.cursorInstance.currentHoldItemName); 
                this.layoutItems();

                this.GetComponent<EventSounds>().ReceiveEvent("trash");
            }
            else if (UICursor.cursorInstance.itemForPut.GetComponent<UI_PC_FightingItem>() != null)
            {
                this.addItemToFightingItem(UICursor.cursorInstance.currentHoldItem.GetComponent<UI_PC_InventoryItem>(), UICursor.cursorInstance.itemForPut.GetComponent<UI_PC_FightingItem>());
            }
        }
    }

    /// <summary>
    /// The order change is made in the character model by identity; the panel is then rebuilt from
    /// the model rather than by moving the icons directly.
    /// </summary>
    private void swapInventoryItems(UI_PC_InventoryItem cursorItem_in, UI_PC_InventoryItem tartegItem_in)
    {
        Character.getInstance().model.swapInventoryItems(cursorItem_in.model.getDataValue("identity"), 
                                                        tartegItem_in.model.getDataValue("identity"));
        this.clear();
        this.layoutItems();

        NotificationCenter.getI.postNotification("hideCraftSlotHelpers", this);
    }

    /// <summary>
    /// Empties the pre-prepared list and the craft slots, then asks the craft UI to fill slots from
    /// the recipe's identity_1 to identity_4 values in order.
    /// </summary>
    private void craftRecipeClicked(object recipes_in)
    {
        Stopwatch tmpWatch = new Stopwatch();
        tmpWatch.Start();
        DbObject tmpRecipe = (recipes_in as UI_PC_Recipes).selectedRecipe;

        this.craftUI._prePreparedItems = new ArrayList();

        NotificationCenter.getI.postNotification("clearCraftSlots", this);
        NotificationCenter.getI.postNotification("hideCraftSlotHelpers", this);

        for (int i = 0; i < 4; i++)
        {
            this.craftUI.addItemToCraftSlotFromRecipe(tmpRecipe.getDataValue("identity_" + (i + 1)));
        }
        tmpWatch.Stop();
    }

    /// <summary>
    /// The fighting item stores the identity, and the relayout then updates the inventory icons.
    /// </summary>
    private void addItemToFightingItem(UI_PC_InventoryItem inventoryItem_in, UI_PC_FightingItem fightingItem_in)
    {
        fightingItem_in.setItemInInventory(inventoryItem_in.model.getDataValue("identity"));
        this.clear();
        this.layoutItems();
    }

    private void onCloseButtonClicked()
    {
        NotificationCenter.getI.postNotification("hideWeaponsChanger", this);
        NotificationCenter.getI.postNotification("hideInventory", this);
    }


    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.I))
        {
            this.onCloseButtonClicked();
        }       
    }
}
