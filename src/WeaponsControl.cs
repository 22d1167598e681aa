/*
 * Drives the hero's weapon draw and holster by chaining Spine animations named "<type>_pick" and
 * "<type>_hide" on a BaseSkeletonAnimation. It sets the "weapon" slot attachment on both that
 * skeleton and its connected shadow and plays matching sounds. configurate must run first. While a
 * weapon is drawn, changeWeapon hides the old one; weaponIsOut then swaps the attachment and
 * starts the pick, and weaponIsIn raises onWeaponIsChanged_evnt. With no weapon drawn,
 * changeWeapon starts the pick directly. outWeapon plays the hide, and weaponOutEnded clears the
 * attachment and raises onWeaponIsOutComplete_evnt.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class WeaponsControl : MonoBehaviour 
{

	private SkeletonAnimation skeletonAnimation;
	private BaseSkeletonAnimation animationGraphix;
	private BaseSkeletonAnimation shadow;
    
    public bool isWithWeaponNow;
	public string currentWeaponName
    { 
        get{return _currentWeaponName;}
        // Setting the name also sets currentWeaponType from the item's "weapon_type" config entry,
        // which must exist.
        set
        {
            _currentWeaponName = value;
            var dict = InventoryItemsConfigsBase.getI.getConfigForItem(_currentWeaponName);
            currentWeaponType = dict["weapon_type"];
        }
    }
	public string currentWeaponType = string.Empty;
	public event Action<WeaponsControl> onWeaponIsChanged_evnt;
	public event Action<WeaponsControl> onWeaponIsOutComplete_evnt;

	string oldWeaponType = string.Empty;
	string oldWeaponName = string.Empty;
    private string _currentWeaponName;


	public void configurate(BaseSkeletonAnimation animationGraphix_in, string currentWeaponName_in)
	{
        this.animationGraphix = animationGraphix_in;
		this.shadow = animationGraphix.connectedAnimation;
		this.skeletonAnimation = animationGraphix.getSkeletonAnimation();
		this.currentWeaponName = currentWeaponName_in;
	}

	public void Clear()
	{
        if (skeletonAnimation != null)
        {
            try
            {
                Debug.Log("Clear");
                // Edits the weapon slot's default attachment name in the skeleton data on both the
                // body and the shadow; any failure is only logged.
                this.skeletonAnimation.skeleton.Data.FindSlot("weapon").AttachmentName = null;
                this.shadow.skeletonAnimation.skeleton.Data.FindSlot("weapon").AttachmentName = null;
            }
            catch (Exception e)
            {
                Debug.Log(e);
            }
        }
	}
	
	public void changeWeapon(string weaponName_in)
	{
		// The same weapon is redrawn only when it is not currently out.
		if (this.currentWeaponName == weaponName_in && this.isWithWeaponNow) return;

		// All three chain handlers are removed so an interrupted draw or holster does not continue
		// into this change.
		this.animationGraphix.onAnimationFinished_evnt -= (weaponOutEnded);
		this.animationGraphix.onAnimationFinished_evnt -= (weaponIsOut);
		this.animationGraphix.onAnimationFinished_evnt -= (weaponIsIn);

		// The old name and type are saved before the assignment because the setter overwrites the
		// type.
		this.oldWeaponName = this.currentWeaponName;
		this.oldWeaponType = this.currentWeaponType;
		this.currentWeaponName = weaponName_in;
		Dictionary<string, string> dict = InventoryItemsConfigsBase.getI.getConfigForItem(weaponName_in);
		this.currentWeaponType = dict["weapon_type"];

		if (this.isWithWeaponNow)
		{
			// The old weapon stays visible while its hide plays; "hands" has no attachment.
			if (this.oldWeaponName != "hands")
			{
				this.changeAttachmentWeapon(this.oldWeaponName);
			}
			this.animationGraphix.onAnimationFinished_evnt += weaponIsOut;
			this.animationGraphix.changeAnimation(this.oldWeaponType + "_hide", false, false);
			// Types containing "cold" share the "cold" sounds; any other type T uses "hero_T_hide"
			// or "hero_T_pick".
			string clipNameForSound = "cold";
			if (!this.oldWeaponType.Contains(clipNameForSound))
			{
				clipNameForSound = this.oldWeaponType;
			}
			Character.getInstance().eventSounds.ReceiveEvent("hero_" + clipNameForSound + "_hide");
		}
		else
		{
			// The flag is set when the pick starts, not when it finishes.
			this.isWithWeaponNow = true;
			this.animationGraphix.onAnimationFinished_evnt += weaponIsIn;
			if (this.currentWeaponName != "hands")
			{
				this.changeAttachmentWeapon(this.currentWeaponName);
			}
			this.animationGraphix.changeAnimation(this.currentWeaponType + "_pick", false, false);
			string clipNameForSound = "cold";
			if (!this.currentWeaponType.Contains(clipNameForSound))
			{
				clipNameForSound = this.currentWeaponType;
			}
			Character.getInstance().eventSounds.ReceiveEvent("hero_" + clipNameForSound + "_pick");
		}
	}

	/// <summary>
	/// Runs when the old weapon's hide finishes: clears the old attachment, shows the new one, then
	/// hands the chain to weaponIsIn by starting the pick.
	/// </summary>
	void weaponIsOut(BaseSkeletonAnimation animationGraphix_in)
	{
		if (this.oldWeaponName != "hands")
		{
			this.changeAttachmentWeapon(null);
		}
		if (this.currentWeaponName != "hands")
		{
			this.changeAttachmentWeapon(this.currentWeaponName);
		}
		this.animationGraphix.onAnimationFinished_evnt -= (weaponIsOut);
		this.animationGraphix.onAnimationFinished_evnt += (weaponIsIn);
		this.animationGraphix.changeAnimation(this.currentWeaponType + "_pick", false, false);
		string clipNameForSound = "cold";
		if (!this.currentWeaponType.Contains(clipNameForSound))
		{
			clipNameForSound = this.currentWeaponType;
		}
		Character.getInstance().eventSounds.ReceiveEvent("hero_" + clipNameForSound + "_pick");
	}

	void weaponIsIn(BaseSkeletonAnimation animationGraphix_in)
	{
		this.animationGraphix.onAnimationFinished_evnt -= (weaponIsIn);
		if (this.onWeaponIsChanged_evnt != null)
		{
			this.onWeaponIsChanged_evnt(this);
		}
	}

	public void outWeapon()
	{
        // Holstering starts now, so a draw asked for meanwhile plays in full.
        this.isWithWeaponNow = false;
        this.animationGraphix.onAnimationFinished_evnt += weaponOutEnded;
        this.animationGraphix.changeAnimation(this.currentWeaponType + "_hide", false, false);

		string clipNameForSound = "cold";
		if (!this.currentWeaponType.Contains(clipNameForSound))
		{
			clipNameForSound = this.currentWeaponType;
		}
		Character.getInstance().eventSounds.ReceiveEvent("hero_" + clipNameForSound + "_hide");
	}
	
	/// <summary>
	/// Runs when the holster animation finishes; removes itself first so it fires once per
	/// outWeapon.
	/// </summary>
	void weaponOutEnded(BaseSkeletonAnimation animation_in)
	{
        this.animationGraphix.onAnimationFinished_evnt -= (weaponOutEnded);
		if (this.currentWeaponName != "hands")
		{
			this.changeAttachmentWeapon(null, false);
		}
		if (this.onWeaponIsOutComplete_evnt != null)
		{
			this.onWeaponIsOutComplete_evnt(this);
		}
	}

	/// <summary>
	/// Instant holster with no animation, sound or events.
	/// </summary>
	public void hideWeapon()
    {
        if (this.currentWeaponName != "hands")
		{
			this.changeAttachmentWeapon(null, false);
		}
		this.isWithWeaponNow = false;
	}

	/// <summary>
	/// Cancels a pending holster callback; changeWeapon then draws the current weapon only if it is
	/// not already out.
	/// </summary>
	public void showCurrentWeapon()
	{
        this.animationGraphix.onAnimationFinished_evnt -= (weaponOutEnded);
		this.changeWeapon(this.currentWeaponName);
	}

    /// <summary>
    /// Null clears the slot; any other name sets "char_images/weapons/&lt;name&gt;" on the body and
    /// the shadow.
    /// </summary>
    void changeAttachmentWeapon(string weaponName_in, bool isOld=true)
    {
        if (weaponName_in == null)
        {
            if (isOld)
            {
                this.skeletonAnimation.skeleton.Data.FindSlot("weapon").AttachmentName = null;
                this.shadow.skeletonAnimation.skeleton.Data.FindSlot("weapon").AttachmentName = null;
            }
            else
            {
                this.skeletonAnimation.skeleton.Data.FindSlot("weapon").AttachmentName = null;
                this.shadow.skeletonAnimation.skeleton.Data.FindSlot("weapon").AttachmentName = null;
            }
            return;
        }
        this.skeletonAnimation.skeleton.Data.FindSlot("weapon").AttachmentName = "char_images/weapons/" + weaponName_in;
        this.shadow.skeletonAnimation.skeleton.Data.FindSlot("weapon").AttachmentName = "char_images/weapons/" + weaponName_in;
    }
}
