/*
 * Turns an object into a one-use container that gives a drop when clicked, then disables its
 * collider and swaps to a _used sprite when one exists. configurate restores that look from the
 * saved state at load, while action and checkState apply it live and fire nonActive. A not_used
 * object named paper may instead be deleted from room_objects and destroyed, depending on the
 * journal's row count.
 */
using UnityEngine;
using System.Collections.Generic;

public class InteractiveContainer : BaseInteractiveComponent
{
    /// <summary>
    /// Cached by configurate; checkState fetches it again if it is still null.
    /// </summary>
    private tk2dSprite spriteComp;
    
    #region hashtables of sprites

    static Dictionary<string, int> sprites_used = new Dictionary<string, int>{
        {"residential_building_outside_house/apartment_sallow/traffic_lights", 1},
        {"residential_building_outside_house/residential_building_outside_house_first_cutscene/car_5", 3},
        {"residential_building_entrans/residential_building_entrans_floor_2/apartment_202_3/window", 6},
        {"residential_building_outside_house/residential_building_outside_house_first_cutscene/car_1", 7},
        {"residential_building_outside_house/residential_building_outside_house_first_cutscene/car_3", 11},
        {"residential_building_entrans/residential_building_entrans_floor_3/apartment_301_0/radio", 13},
        {"residential_building_entrans/residential_building_entrans_floor_2/apartment_204_5/front_door", 16},
        {"residential_building_entrans/residential_building_entrans_cutscene/all_big_door/door_big_secret", 19},
        {"residential_building_outside_house/residential_building_outside_house_first_cutscene/car_2", 23},
        {"apartment_sallow/SallowMap/BigCamera/big_map_toilet_5/toilet", 30},
        {"residential_building_entrans/residential_building_entrans_floor_3/apartment_301_0/window_0", 32},
        {"residential_building_entrance_inside/residential_building_entrans_floor_1/items/paper_3", 33},
        {"residential_building_entrance_inside/residential_building_entrans_floor_1/items/paper_1", 34},
        {"residential_building_entrance_inside/residential_building_entrans_floor_1/items/paper_2", 35}
        
    };
    
    static Dictionary<string, int> sprites_not_used = new Dictionary<string, int>{
        {"residential_building_outside_house/apartment_sallow/traffic_lights", 0},
        {"residential_building_outside_house/residential_building_outside_house_first_cutscene/car_5", 2},
        {"residential_building_entrans/residential_building_entrans_floor_2/apartment_202_3/window", 5},
        {"residential_building_outside_house/residential_building_outside_house_first_cutscene/car_1", 8},
        {"residential_building_outside_house/residential_building_outside_house_first_cutscene/car_3", 10},
        {"residential_building_entrans/residential_building_entrans_floor_3/apartment_301_0/radio", 12},
        {"residential_building_entrans/residential_building_entrans_floor_2/apartment_204_5/front_door", 15},
        {"residential_building_entrans/residential_building_entrans_cutscene/all_big_door/door_big_secret", 18},
        {"residential_building_outside_house/residential_building_outside_house_first_cutscene/car_2", 21},
        {"apartment_sallow/SallowMap/BigCamera/big_map_toilet_5/toilet", 27},
        {"residential_building_entrans/residential_building_entrans_floor_3/apartment_301_0/window_0", 31},
        {"residential_building_entrance_inside/residential_building_entrans_floor_1/items/paper_3", 33},
        {"residential_building_entrance_inside/residential_building_entrans_floor_1/items/paper_1", 34},
        {"residential_building_entrance_inside/residential_building_entrans_floor_1/items/paper_2", 35}
    };
    #endregion

	public override void configurate (DbObject DbObject_in, bool isKnownRoom)
	{
		base.configurate(DbObject_in, isKnownRoom);
        spriteComp = GetComponent<tk2dSprite>();
        switch (state) 
        {   
            case "used":
                isActive = false;
                
                // With the collider off, the object no longer receives hover or click events.
                GetComponent<BoxCollider>().enabled = false;
                string spriteName = spriteComp.CurrentSprite.name;
                // An id of 0 is read as no _used variant, so the current sprite stays; for a
                // sprite named lamp the lookup tries lamp_used.
                if (spriteComp.GetSpriteIdByName(spriteName + "_used") == 0)
                {
                    spriteComp.SetSprite(spriteName);
                }
                else
                {
                    spriteComp.SetSprite(spriteName + "_used");
                }
                break;
            case "not_used":
                isActive = true;
                if (name == "paper")
                {
                    // && binds tighter than ||: removal happens when the journal table holds
                    // exactly 52 rows, or exactly 51 rows and EXPERIMENT_NOTE_1 is not in the
                    // journal (index -1).
                    if (DbManager.instance.fetch("journal").Count == 52 || DbManager.instance.fetch("journal").Count == 51 && Character.getInstance().model.checkJournalContainsItem("EXPERIMENT_NOTE_1") == -1)
                    {
                        // The three criteria set right before the fetch narrow it to this paper's
                        // name, floor number and room; the room is the grandparent's name minus
                        // its first five characters, so abcde7 gives 7 and a name shorter than
                        // five characters throws.
                        DbManager.instance.addEqualCriteria("name", "paper");
                        DbManager.instance.addEqualCriteria("floor_index", floorNum.ToString());
                        DbManager.instance.addEqualCriteria("room", this.transform.parent.parent.name.Substring(5));
                        var removeData = DbManager.instance.fetch("room_objects");
                        // Only the first match is deleted, and the game object is destroyed even
                        // when nothing matched.
                        if (removeData.Count > 0)
                        {
                            DbManager.instance.delete(removeData[0] as DbObject);
                        }
                        Destroy(this.gameObject);
                    }
                }
                break;
        }      
       
	}

    public override void action()
    {
        // The checks are repeated below because base.action returns void and cannot stop this
        // method when it bails out.
        base.action();
        
        if (!isActive) 
        {
            return;
        }
        
        if (!isChecked)
        {
            return;
        }
        
        GetComponent<DropGeneragor>().getDrop("NOTHING");
        isActive = false;
        // Setting state persists used when toSaveStates is on; checkState then applies the used
        // look and raises nonActive.
        state = "used";
        
        checkState();
    }

    public override void checkState()
    {
        base.checkState();
        switch (state)
        {
            case "used":
                isActive = false;
                
                GetComponent<BoxCollider>().enabled = false;
                // checkState can run before configurate has cached the sprite, so it is fetched on
                // demand.
                if (spriteComp == null)
                {
                    spriteComp = GetComponent<tk2dSprite>();
                }
                string spriteName = spriteComp.CurrentSprite.name;
                if (spriteComp.GetSpriteIdByName(spriteName + "_used") == 0)
                {
                    spriteComp.SetSprite(spriteName);
                }
                else
                {
                    spriteComp.SetSprite(spriteName + "_used");
                }
                // nonActive clears isChecked and notifies nonActive_evnt listeners after the
                // visual change.
                nonActive();

                break;
            case "not_used":
                isActive = true;
                break;
        }
    }
}
