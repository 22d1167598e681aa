/*
 * Shows a looping fish animation until the object is used once, then plays no_fish without
 * looping. configurate and checkState both map the saved state to the animation, action gives a
 * drop and marks the object used, and hovering shows a grey overlay.
 */
using UnityEngine;
using System.Collections.Generic;

public class Fish : BaseInteractiveComponent
{
    private SkeletonAnimation anim;

	public override void configurate (DbObject DbObject_in, bool isKnownRoom)
	{
        // anim lives on a child named anim and is looked up before base.configurate, so it is
        // ready for the switch below.
        anim = transform.FindChild("anim").GetComponent<SkeletonAnimation>();
		base.configurate (DbObject_in, isKnownRoom);
        // States other than used and not_used fall through and leave the animation and isActive
        // untouched.
        switch (state) 
        {   
            case "used":
                isActive = false;
                anim.loop = false;
                anim.AnimationName = "no_fish";
                break;
            case "not_used":
                isActive = true;
                anim.AnimationName = "fish";
                anim.loop = true;
                break;
        }
	}

    #region hashtables of sprites
    static Dictionary<string, int> fish_sprites_used = new Dictionary<string, int>{
        {"residential_building_entrans/residential_building_entrans_floor_3/apartment_302_1/windows_0", 5},
        {"residential_building_entrans/residential_building_entrans_floor_3/apartment_303_2/windows_2", 9}
    };
    static Dictionary<string, int> fish_sprites_not_used = new Dictionary<string, int>{
        {"residential_building_entrans/residential_building_entrans_floor_3/apartment_302_1/windows_0", 6},
        {"residential_building_entrans/residential_building_entrans_floor_3/apartment_303_2/windows_2", 10}
    };
    #endregion
	
    
    public override void action ()
    {
        // When its checks pass, base.action resets the tint to white and schedules the quest
        // report; the transparent grey set after checkState then overrides that white.
        base.action ();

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
        state = "used";

        checkState();
        GetComponent<tk2dSprite>().color = new Color(0.3f, 0.3f, 0.3f, 0f);
		
	
    }

    public override void checkState()
    {
        base.checkState();
        switch (state)
        {
            case "used":
                isActive = false;
                nonActive();
                anim.loop = false;
                anim.AnimationName = "no_fish";
                break;
            case "not_used":
                isActive = true;
                break;
        }
    }

    protected override void onHoverOver()
    {
        if(!isActive)
        {    
            return;
        }
        
        if(!isChecked)
        {    
            return;
        }
        
        // Hover raises the grey overlay's alpha to 0.5 and hover out drops it to 0, so the overlay
        // is visible only while pointed at.
        GetComponent<tk2dSprite>().color = new Color(0.3f, 0.3f, 0.3f, 0.5f);
    }
    
    protected override void onHoverOut()
    {
        if(!isActive)
        {
            return;
        }       
        
        if(!isChecked)
        {
            return;
        }

        GetComponent<tk2dSprite>().color = new Color(0.3f, 0.3f, 0.3f, 0.0f);
    }
}
