/*
 * Computes a weapon's damage range for the current character. The str, dex and spd requirements in
 * the weapon config are checked against the character's stats; meeting every nonzero one adds a
 * stat-based bonus, while missing any scales damage by 0.67. The result is a string dictionary
 * holding the base and final ranges, the bonus and whether the skill condition held.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
/// <summary>
/// Weapons checker.
/// </summary>
public class WeaponsChecker
{
    public WeaponsChecker()
    {
        mgr = this;
    }
    
    /// <summary>
    /// The constructor stores each new instance in mgr, so getI returns the one built here unless
    /// another is constructed.
    /// </summary>
    static WeaponsChecker mgr = new WeaponsChecker();
    
    /// <summary>
    /// Gets the instance.
    /// </summary>
    /// <value>The instance.</value>
    public static WeaponsChecker getI
    {
        get
        {
            return mgr;
        }
    }    

    /// <summary>
    /// Gets the damage for weapon.
    /// </summary>
    /// <returns>The damage for weapon.</returns>
    /// <param name="weaponName_in">Weapon name_in.</param>
    public Dictionary<string, string> getDamageForWeapon(string weaponName_in)
    {
        // Stats go through Convert.ToInt32, so they must hold whole numbers; the bonus factor is
        // parsed as a float.
        float speed = Convert.ToInt32(Character.getInstance().model.specs.getDataValue("speed"));
        float dexterity = Convert.ToInt32(Character.getInstance().model.specs.getDataValue("dexterity"));
        float strenght = Convert.ToInt32(Character.getInstance().model.specs.getDataValue("strength"));
        float bonusFactor = float.Parse(Character.getInstance().model.specs.getDataValue("weapon_bonus_factor"));

        Dictionary<string, string> weaponConfig = InventoryItemsConfigsBase.getI.getConfigForItem(weaponName_in);     
        float minDamage = float.Parse(weaponConfig["damage_min"]);
        float maxDamage = float.Parse(weaponConfig["damage_max"]);
        float bonusDamage = 0f;
        bool usesBonus = false;

        int condCount = 0;
        int condPassed = 0;

        // Only requirements above 0 count, and a met one adds the whole stat, not the excess: with
        // str 5 and spd 3 required, strength 6 and speed 4 give condCount 2, condPassed 2 and
        // bonusDamage 10.
        if (float.Parse(weaponConfig["str"].ToString()) > 0)
        {
            condCount++;
            if (strenght >= float.Parse(weaponConfig["str"].ToString()))
            {
                bonusDamage += strenght;
                condPassed++;
            }
        }
        if (float.Parse(weaponConfig["dex"].ToString()) > 0)
        {
            condCount++;
            if (dexterity >= float.Parse(weaponConfig["dex"].ToString()))
            {
                bonusDamage += dexterity;
                condPassed++;
            }
        }
        if (float.Parse(weaponConfig["spd"].ToString()) > 0)
        {
            condCount++;
            if (speed >= float.Parse(weaponConfig["spd"].ToString()))
            {
                bonusDamage += speed;
                condPassed++;
            }
        }

        Dictionary<string, string> outDict = new Dictionary<string, string>();
        // Base values are recorded before any bonus or penalty is applied.
        outDict.Add("base_damage_min", minDamage.ToString());
        outDict.Add("base_damage_max", maxDamage.ToString());
        
        // A weapon with no requirements passes 0 of 0, so it takes this branch with a bonus of 0.
        if (condPassed == condCount)
        {
            // Two or three requirements replace the single factor with double_weapon_factor or
            // tripple_weapon_factor; one requirement keeps weapon_bonus_factor.
            if (condCount == 2)
            {
                bonusFactor = float.Parse(Character.getInstance().model.specs.getDataValue("double_weapon_factor"));
            }
            else if (condCount == 3)
            {
                bonusFactor = float.Parse(Character.getInstance().model.specs.getDataValue("tripple_weapon_factor"));
            }
            float realBonus = bonusDamage * bonusFactor;
            // Scaling by 10 and using Convert.ToInt32 rounds to one decimal, with halves going to
            // the even digit.
            realBonus = Convert.ToInt32(realBonus * 10) / 10f;
            minDamage += realBonus;
            maxDamage += realBonus;

            outDict.Add("bonus", realBonus.ToString());
        }
        else
        {
            // Missing any requirement cuts both ends to 67%: a minimum of 10 becomes 6.7.
            minDamage *= 0.67f;
            maxDamage *= 0.67f;
            outDict.Add("bonus", "0");
        }

        minDamage = Convert.ToInt32(minDamage * 10) / 10f;
        maxDamage = Convert.ToInt32(maxDamage * 10) / 10f;

        outDict.Add("damage_min", minDamage.ToString());
        outDict.Add("damage_max", maxDamage.ToString());

        outDict.Add("skill_condition", (condPassed == condCount).ToString());
        return outDict;
    }

}
