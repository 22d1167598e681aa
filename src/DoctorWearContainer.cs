/*
 * One-shot locker: the first active click switches the character skin to med, marks the sprite
 * used, disables its click zone and sets a PlayerPrefs flag.
 */
using UnityEngine;

public class DoctorWearContainer : BaseInteractiveComponent
{

    public override void action()
    {
        Debug.Log(isActive);
        if (!isActive)
        {
            return;
        }

       
        isActive = false;

        Character.getInstance().animationGraphix.changeSkin("med");
    
        GetComponent<tk2dSprite>().SetSprite("storage_locker_used");

        GetComponent<UI_PC_ClickZone>().isActive = false;

        PlayerPrefs.SetString("doctor_wear_taked", "True");
    }
}
