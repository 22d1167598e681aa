/*
 * Locks a neighbouring room until the player uses the matching key item, the master_key or a
 * prepared ACTIVE_PERK_5. Subclasses choose the room by setting roomForLock before configurate,
 * which finds that room's AreaClick three levels up and applies the saved state. In the not_used
 * and invisible states a click on the room calls known, which marks the locker not_used and tries
 * action; a successful unlock stores used, swaps the sprite and unsubscribes known.
 */
using UnityEngine;
using System.Collections.Generic;

public class InteractiveDoorLocker : BaseInteractiveComponent
{
    protected string roomForLock;
    /// <summary>
    /// Filled by configurate from the sprite name; action and setRoomLocked read this private
    /// field, not the inherited one.
    /// </summary>
    private string needItemName;
    
    #region hashtables of sprites
    static Dictionary<string, int> sprites_used = new Dictionary<string, int>{
        {"residential_building_entrans/residential_building_entrans_floor_2/apartment_206_7/door_locker_2", 14},
        {"residential_building_entrans/residential_building_entrans_floor_1/class_1_4/door_locker_1", 20},
        {"residential_building_entrance_inside/residential_building_entrans_floor_1/class_3_room_4/door_locker_2", 24},
        {"residential_building_entrance_inside/residential_building_entrans_floor_1/class_3_room_5/door_locker_2", 28}
        
    };
    
    static Dictionary<string, int> sprites_not_used = new Dictionary<string, int>{
        {"residential_building_entrans/residential_building_entrans_floor_2/apartment_206_7/door_locker_2", 13},
        {"residential_building_entrans/residential_building_entrans_floor_1/class_1_4/door_locker_1", 19},
        {"residential_building_entrance_inside/residential_building_entrans_floor_1/class_3_room_4/door_locker_2", 23},
        {"residential_building_entrance_inside/residential_building_entrans_floor_1/class_3_room_5/door_locker_2", 27}
        
    };
    #endregion

	public override void configurate (DbObject DbObject_in, bool isKnownRoom)
	{
		base.configurate (DbObject_in, isKnownRoom);
        string spriteName = GetComponent<tk2dSprite>().CurrentSprite.name;
        // The first 13 characters plus _item name the key: a sprite door_locker_2_a gives
        // door_locker_2_item, and a sprite name shorter than 13 characters throws.
        needItemName = spriteName.Substring(0, 13) + "_item";
        
        AreaClick areaClick = transform.parent.parent.parent.FindChild(roomForLock).GetComponent<AreaClick>();
        switch (state) 
        {   
            case "used":
                isActive = false;
                GetComponent<tk2dSprite>().SetSprite(spriteName + "_used");
                areaClick.changeLocked(false, "DOOR_LOCKED_PHRASE");
                break;
            case "not_used":
                isActive = true;
                setRoomLocked();
                areaClick.onRoomClicked_evnt += known;
                break;
            // invisible locks the room with the generic phrase and waits for a room click without
            // making the locker itself clickable.
            case "invisible":
                isActive = false;
                areaClick.onRoomClicked_evnt += known;
                areaClick.changeLocked(true,"DOOR_LOCKED_PHRASE");
                break;
        }
	}
    
    private void setRoomLocked()
    {
        string lockedPhrase = string.Empty;
        // A name matching neither pattern leaves the phrase empty; if both match, CARDKEY_PHRASE
        // wins because it is checked last.
        if (needItemName.Contains("door_locker_2"))
        {
            lockedPhrase = "KEY_PHRASE";
        }
        if (needItemName.Contains("door_locker_1"))
        {
            lockedPhrase = "CARDKEY_PHRASE";
        }
        
        transform.parent.parent.parent.FindChild(roomForLock).GetComponent<AreaClick>().changeLocked(true, lockedPhrase);
    }
    
    void known(AreaClick areaClick)
    {
        state = "not_used";
        // Without a key, action ends in setRoomLocked, so the room stays locked and shows the key
        // or card phrase.
        action();
    }
    
    protected override void createClickZone()
    {
        base.createClickZone();
        clickZone.ShowActionIcon = false;
    }

    public override void action()
    {
        //если активный перк = open is best и он подготовлен
        if (SettingsManager.getI.activePerk == "ACTIVE_PERK_5" && PerksManager.getI.getStateOfCurrentActivePerk() == "prepared")
        {
            // The perk path unlocks without spending an item, sets the perk state to 100 and
            // refreshes the perk UI.
            PerksManager.getI.setStateForCurrentActivePerk("100");
            NotificationCenter.getI.postNotification("uiUpdatePerks",this);
            base.action();
            transform.parent.parent.parent.FindChild(roomForLock).GetComponent<AreaClick>().changeLocked(false, "DOOR_LOCKED_PHRASE");
            state = "used";
            checkState();
            transform.parent.parent.parent.FindChild(roomForLock).GetComponent<AreaClick>().onRoomClicked_evnt -= known;
            return;
        }

        string needItemName_ = string.Empty;
        
        // The door's own key is preferred; master_key is spent only when that key is missing.
        if (Character.getInstance().model.checkInventoryContainsItem(needItemName) >= 0)
        {
            needItemName_ = needItemName;
        }
        else if (Character.getInstance().model.checkInventoryContainsItem("master_key") >= 0)
        {
            needItemName_ = "master_key";
        }
        
        if (needItemName_ != string.Empty)
        {
            base.action();
            if(needItemName.Contains("door_locker_2"))
            {
                // The achievement depends on the lock type, not on which item was spent.
                SelvolioAchievementsManager.getI.achievementUnlocked("achievement_18");
            }
            Character.getInstance().model.removeInventoryItem(needItemName_);
            transform.parent.parent.parent.FindChild(roomForLock).GetComponent<AreaClick>().changeLocked(false, "DOOR_LOCKED_PHRASE");
            state = "used";
            checkState();
            Character.getInstance().addLostItemInfo(needItemName_);
            // Unsubscribing stops later room clicks from calling known and re-running action on an
            // unlocked door.
            transform.parent.parent.parent.FindChild(roomForLock).GetComponent<AreaClick>().onRoomClicked_evnt -= known;
        }
        else 
        {
            setRoomLocked();
        }
    }

    public override void checkState()
    {
        base.checkState();
        switch (state)
        {
            case "used":
                isActive = false;
                NotificationCenter.getI.postNotification("hideIconForItem", gameObject);
                // Appends _used to whatever sprite is current, so it expects the unused sprite to
                // be showing.
                GetComponent<tk2dSprite>().SetSprite(GetComponent<tk2dSprite>().CurrentSprite.name + "_used");
                nonActive();
                break;
            case "not_used":
                isActive = true;
                break;
        }
    }
}
