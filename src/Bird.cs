/*
 * Runs a window bird that shows up after the player wakes and can then be clicked once for a drop
 * and an achievement. The saved state goes from a value containing unknown, to not_used when show
 * runs, to used after action; configurate picks cursor, animation and visibility from it.
 */
using UnityEngine;
using System;

/// <summary>
/// Bird.
/// </summary>
public class Bird : BaseInteractiveComponent
{
    private SkeletonAnimation anim;

    public override void configurate(DbObject dbObject_in, bool isKnownRoom)
    {
        base.configurate(dbObject_in, isKnownRoom);
        
        // Shifts the object 0.01 along negative z each time configurate runs, so repeated calls
        // add up.
        transform.localPosition += new Vector3(0f, 0f, -0.01f);
        
        anim = GetComponent<SkeletonAnimation>();
        
        // The unknown test comes first; a state matching neither substring, such as used, hides
        // the bird and fires nonActive.
        if (state.Contains("unknown"))
        {
            clickZone.cursorState = "arrow";
            isActive = true;
            anim.AnimationName = "animation";
            anim.enabled = false;
        }
        else if (state.Contains("not_used"))
        {
            clickZone.cursorState = "hand";
            isActive = true;
            anim.AnimationName = "dead_bird";
        }
        else 
        {
            isActive = false;
            nonActive();
            renderer.enabled = false;
            anim.AnimationName = "dead_bird";
        }    
    }
      

    protected override void createHoverHighlights()
    {
        base.createHoverHighlights();
        GetComponent<BoxCollider>().center = new Vector3(-28f, 9f, -2.2f);
        GetComponent<BoxCollider>().size = new Vector3(30f, 25f, 1f);
    }

    /// <summary>
    /// Only a bird still in the unknown state is scheduled; show runs one second after waking
    /// unless sleep(true) cancels it first.
    /// </summary>
    public override void sleep(bool isSleep_in)
    {
        base.sleep(isSleep_in);
        
        if (!isSleep_in)
        {
            if (state.Contains("unknown"))
            {
                Invoke("show", 1f);
            }
        }
        else
        {
            CancelInvoke("show");
        }
    }

    void show()
    {
        state = "not_used";
        anim.enabled = true;
        clickZone.cursorState = "hand";
        GetComponent<EventSounds>().ReceiveEvent("bird_in_window");
    }

    /// <summary>
    /// These empty overrides keep the base class from tinting the sprite on hover.
    /// </summary>
    protected override void onHoverOver()
    {
    }

    protected override void onHoverOut()
    {
    }

    public override void action()
    {
        if (!isActive)
        {
            return;
        }
        
        if (!isChecked)
        {
            return;
        }
        
        // This override never calls base.action, so no quest report is scheduled; cancelling here
        // stops a pending show from writing not_used over the used state set below.
        CancelInvoke("show");
        
        SelvolioAchievementsManager.getI.achievementUnlocked("achievement_9");
        
        clickZone.cursorState = "arrow";
        
        GetComponent<DropGeneragor>().getDrop("NOTHING");
        isActive = false;
        state = "used";
        renderer.enabled = false;
    }
}
