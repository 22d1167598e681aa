/*
 * Models an electrical shield that starts broken, asks the player for one randomly chosen repair
 * item, and once repaired turns power back on for a run of floors at and below its own.
 * configurate reads the saved state, and for a fresh shield it appends the needed item to that
 * state. action compares that suffix with the inventory and posts one of two elevator
 * notifications. repair, called from outside, stores used, writes shield_enabled into the floor
 * records, refreshes their lifts and floors, and checks the achievement condition. sleep only
 * switches the hum sound.
 */
using System;
using System.Collections;
using UnityEngine;

public class InteractiveElectricityShield : BaseInteractiveComponent
{
    /// <summary>
    /// Broken-shield animation, shown only while the state still contains not_used.
    /// </summary>
    private SkeletonAnimation crashedAnimation;

    #region overriden
    // --------------------------------------------------------------------------------
    /// <summary>
    /// recieves data from db manager and parsing it
    /// </summary>
    public override void configurate(DbObject dbObject_in, bool isKnownRoom)
    {		
		base.configurate(dbObject_in, isKnownRoom);
		
		crashedAnimation = transform.FindChild("crashed_anim").GetComponent<SkeletonAnimation>();

        // This uses Contains rather than equality, so a state saved as not_used_wires also lands
        // here and keeps its item.
        if (state.Contains("not_used"))
        {
			clickZone.cursorState = "tool";
			clickZone.specialActionState = "repair";
			isActive = true;

            crashedAnimation.gameObject.SetActive(true);

            //изначальное пространство состояний: -> not_used
            if (state == "not_used")
            {
                // Only the bare not_used state picks an item, so the choice is made once and then
                // persisted with the state.
                randomNeed();
            }
        }
        else
        {
            crashedAnimation.gameObject.SetActive(false);
			isActive = false;
			
			nonActive();
        }
    }

    private void randomNeed()
    {
        string[] propertiesArray = { "wires", "scotch", "copper_wires", "mechanism", "generator" };
        
        System.Random random = new System.Random();

        // Next excludes its upper bound, so the index runs from 0 to 4 and every entry can be
        // picked.
        int desireID = random.Next(0, propertiesArray.Length);
        // For example, not_used plus wires gives not_used_wires.
        state = (state + "_" + propertiesArray[desireID]);
    }

    public override void action()
    {
        base.action();

		if (!isActive) return;
		if (!isChecked) return;

        // not_used_ is nine characters, so Substring(9) yields the item suffix:
        // not_used_copper_wires gives copper_wires.
        needItemName = this.state.Substring(9);
        // The call returns -1 when the item is missing, so any index of 0 or above means the item
        // is in the inventory.
        if (Character.getInstance().model.checkInventoryContainsItem(this.state.Substring(9)) >= 0)
        {
			clickZone.cursorState = "tool";
            NotificationCenter.getI.postNotification("uiShowElevatorSureMenu", this);
        }
        else
        {
			clickZone.cursorState = "tool";
            NotificationCenter.getI.postNotification("uiShowElevatorDialog", this);
        }
    }
    #endregion

    #region effectmethods
    // --------------------------------------------------------------------------------

    public void repair(string itemName = "")
    {		
		GetComponent<EventSounds>().ReceiveEvent("el_shield_off");
        
        crashedAnimation.gameObject.SetActive(false);
        clickZone.cursorState = "arrow";

        // An empty name repairs without consuming or logging any inventory item.
        if (itemName != string.Empty)
        {
            Character.getInstance().model.removeInventoryItem(itemName);
           Character.getInstance().addLostItemInfo(itemName);
        }

        isActive = false;
        nonActive();
        this.state = "used";

        // This runs after state is set, and it ends with the achievement check over all floor
        // records.
        this.setFloorsLocked(false);
    }

    private void showElevatorDialog()
    {
    }

    private void setFloorsLocked(bool isLocked)
    {
        // Reads the number after the six-character floor_ prefix of the great-grandparent's name,
        // so floor_12 gives 12.
        int tempFloorNum = Convert.ToInt32(transform.parent.parent.parent.name.Substring(6));
        // Walks down at most five floors, starting with its own, and stops before floor 1. From
        // floor_4 it updates floors 4, 3 and 2; from floor_12 it updates 12 through 8.
        for (int i = 0; i < 5; i++)
        {
            if (tempFloorNum - i <= 1)
                break;
            Transform tempFloor = GameObject.Find("Level").transform.FindChild("floor_" + (tempFloorNum - i));
            DbManager.instance.addEqualCriteria("name", tempFloor.name);
            // Takes the first record that matches the name criterion added just before.
            DbObject floorOut = DbManager.instance.fetch("floors")[0] as DbObject;
            floorOut.setDataValue("shield_enabled", !isLocked);
            DbManager.instance.save(floorOut);

            // The lift and floor are refreshed after the save so they read the new shield value.
            tempFloor.FindChild("lift").GetComponent<Lift>().refresh();
            tempFloor.GetComponent<Floor>().checkElectrecity();
        }
        this.checkIfAllRepaired();
    }

    private void checkIfAllRepaired()
    {
        bool value = true;
        ArrayList floors = DbManager.instance.fetch("floors");
        for (int ind = 0; ind < floors.Count; ind++)
        {
            // Home and floor_1 are skipped, so they never block the achievement.
            if ((floors[ind] as DbObject).getDataValue("name") == "Home")
                continue;

            if ((floors[ind] as DbObject).getDataValue("name") == "floor_1")
                continue;

            string tempValue = (floors[ind] as DbObject).getDataValue("shield_enabled");
            // Any floor reading False ends the scan, so achievement_2 unlocks only when none does.
            if (tempValue == "False")
            {
                value = false;
                break;
            }
        }
        if (value)
        {
            SelvolioAchievementsManager.getI.achievementUnlocked("achievement_2");
        }
    }
    #endregion

    public override void sleep(bool isSleep_in)
    {
        base.sleep(isSleep_in);

        if (isSleep_in)
        {
            GetComponent<EventSounds>().ReceiveEvent("el_shield_off");
        }
        else
        {
            // A repaired shield stays silent when the room wakes.
            if (state != "used")
            {
                GetComponent<EventSounds>().ReceiveEvent("el_shield_on");
            }
        }
    }
}
