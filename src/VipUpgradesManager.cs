using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Homes the upgrades manager.
/// </summary>
public class VipUpgradesManager 
{
    /// <summary>
    /// Same self-registering singleton pattern as SettingsManager: the newest instance replaces the
    /// static one.
    /// </summary>
    public VipUpgradesManager()
    {
        mgr = this;
    }
    
    static VipUpgradesManager mgr = new VipUpgradesManager();
    /// <summary>
    /// Gets the instance.
    /// </summary>
    /// <value>The instance.</value>
    public static VipUpgradesManager getI
    {
        get
        {
            return mgr;
        }
    }


    Hashtable _craftData;
    /// <summary>
    /// Loaded lazily on first access and rebuilt by loadCraftData after every craft.
    /// </summary>
    Hashtable craftData
    {
        get
        {
            if (_craftData == null)
            {
                loadCraftData();
            }
            return _craftData;
        }
    }

    /// <summary>
    /// Crafted the specified craftedName.
    /// </summary>
    /// <param name="craftedName">Crafted name.</param>
    public void crafted(string craftedName)
    {   
        Debug.Log(craftedName);
        // The criteria apply to the next fetch only; fetch()[0] assumes exactly one matching craft
        // row exists.
        DbManager.instance.addEqualCriteria("result_identity", craftedName);
        DbObject dbObj = (DbObject)DbManager.instance.fetch("craft")[0];
        DbManager.instance.delete(dbObj);
        
        string upgradeName = getUpgradeNameByRecipeIdentity(craftedName);
        DbObject homeProgress = (DbObject)DbManager.instance.fetch("home_progress")[0];
        int currentLevel = Convert.ToInt32(homeProgress.getDataValue(upgradeName));
        ++currentLevel;
        homeProgress.setDataValue(upgradeName, currentLevel.ToString());
        DbManager.instance.save(homeProgress);
        
        // Level L+1's recipe is named "<upgrade>_<L+1>"; e.g. going from bed level 1 to 2 with
        // bed_max 4 marks "bed_3" as known.
        if (currentLevel < Convert.ToInt32(homeProgress.getDataValue(upgradeName + "_max")))
        {
            DbManager.instance.addEqualCriteria("result_identity", upgradeName + "_" + (currentLevel + 1));
            DbObject newDbObj = (DbObject)DbManager.instance.fetch("craft")[0];
            newDbObj.setDataValue("is_known", "True");
            DbManager.instance.save(newDbObj);
        }
        
        loadCraftData();
    }
    
    /// <summary>
    /// Gets the name of the upgrade by recipe identity.
    /// </summary>
    /// <returns>The upgrade by recipe identity.</returns>
    /// <param name="recipeIdentity">Recipe identity.</param>
    public string getUpgradeNameByRecipeIdentity(string recipeIdentity)
    {
        // Checks run in order and the last match wins; an identity that matches none returns an
        // empty string.
        string upgradeName = string.Empty;
        
        if (recipeIdentity.Contains("table"))
        {
            upgradeName = "table";
        }
        if (recipeIdentity.Contains("bed"))
        {
            upgradeName = "bed";
        }
        if (recipeIdentity.Contains("kitchen"))
        {
            upgradeName = "kitchen";
        }
        if (recipeIdentity.Contains("door"))
        {
            upgradeName = "door";
        }
        
        return upgradeName;
    }
    
    /// <summary>
    /// Gets the name of the next level by upgrade.
    /// </summary>
    /// <returns>The next level by upgrade name.</returns>
    /// <param name="upgradeName">Upgrade name.</param>
    public int getNextLevelByUpgradeName(string upgradeName)
    {
        DbObject homeProgress = (DbObject)DbManager.instance.fetch("home_progress")[0];
        return Convert.ToInt32(homeProgress.getDataValue(upgradeName));
    }
    
    /// <summary>
    /// Gets the max level by upgrade name.
    /// </summary>
    /// <returns>The max level by upgrade name.</returns>
    /// <param name="upgradeName">Upgrade name.</param>
    public int getMaxLevelByUpgradeName(string upgradeName)
    {
        DbObject homeProgress = (DbObject)DbManager.instance.fetch("home_progress")[0];
        return Convert.ToInt32(homeProgress.getDataValue(upgradeName + "_max"));
    }
    
    
    /// <summary>
    /// Determines whether this instance is can craft this recipe the specified resultIdentity homeProgressData.
    /// </summary>
    /// <returns><c>true</c> if this instance is can craft this recipe the specified resultIdentity homeProgressData; otherwise, <c>false</c>.</returns>
    /// <param name="resultIdentity">Result identity.</param>
    /// <param name="homeProgressData">Home progress data.</param>
    public bool isCanCraftThisRecipe(string resultIdentity, DbObject homeProgressData)
    { 
        // A recipe with no "need" is always craftable.
        bool isCan = true;
        
        DbObject dbObjRecipe = (DbObject)craftData[resultIdentity];
        
        string need = dbObjRecipe.getDataValue("need");
        if (need != null && need != string.Empty)
        {
            // "need" has the form "<digit><sep><param>": one digit for the required level, one
            // separator, then the home_progress key, e.g. "2_bed" means bed level at least 2.
            // Levels of 10 or more cannot be expressed.
            int needValue = Convert.ToInt32(need.Substring(0, 1));
            string needParam = need.Substring(2);
            
            if (Convert.ToInt32(homeProgressData.getDataValue(needParam)) < needValue)
            {
                isCan = false;
            }
        }
        
        return isCan;
    }

    /// <summary>
    /// Loads the craft data.
    /// </summary>
    public void loadCraftData()
    {
        ArrayList craftDataTable = DbManager.instance.fetch("craft");
        _craftData = new Hashtable();
        
        // Duplicate result_identity rows keep only the first one seen.
        foreach(DbObject obj in craftDataTable)
        {
            // Reads through the property, which is safe here because _craftData was just assigned,
            // so no reload loop.
            if (craftData[obj.getDataValue("result_identity")] == null)
            {
                craftData.Add(obj.getDataValue("result_identity"), obj);
            }
        }        
    }
}
