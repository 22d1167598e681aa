/*
 * Builds a flat string dictionary describing one inventory item. The data comes from its
 * game_items row, plus, for weapon, food and medical items, the matching row from the weapons,
 * food or medical table. getConfigForItem fills the common keys in configDefault first, then
 * switches on the resulting type to append the type-specific keys. The three type tables are
 * loaded together on first use of any of them and keyed by their name column, which is matched
 * against the item's identity.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class InventoryItemsConfigsBase{
	private Hashtable _weaponConfigs;
	private Hashtable _foodConfigs;
	private Hashtable _medicalConfigs;
	
	public InventoryItemsConfigsBase() {
        mgr = this;
    }
    private static InventoryItemsConfigsBase mgr = new InventoryItemsConfigsBase();
    public static InventoryItemsConfigsBase getI {
        get {
            return mgr;
        }
    }
    
	/// <summary>
	/// Each of the three properties calls loadConfigs, which fills all three tables at once.
	/// </summary>
	private Hashtable weaponConfigs{
		get{
			if (_weaponConfigs == null) {
				loadConfigs();
			}
			return _weaponConfigs;
		}
	}
	private Hashtable foodConfigs{
		get{
			if (_foodConfigs == null) {
				loadConfigs();
			}
			return _foodConfigs;
		}
	}
	private Hashtable medicalConfigs{
		get{
			if (_medicalConfigs == null) {
				loadConfigs();
			}
			return _medicalConfigs;
		}
	}
	/// <summary>
	/// Precondition: the identity must exist in game_items. For weapon, food and medical items it
	/// must also exist as a name in the matching type table.
	/// </summary>
	public Dictionary<string,string> getConfigForItem(string itemName_in){
        DbObject itemData = GameItemsDataManager.getI.getDataForItemWithName(itemName_in);
		Dictionary<string,string> itemConfig = configDefault(itemData);
		// Types other than weapon, food and medical get only the common keys.
		switch(itemConfig["type"].ToString()){
		case "weapon":
			configWeapon(itemConfig);
			break;
		case "food":
			configFood(itemConfig);
			break;
		case "medical":
			configMedical(itemConfig);
			break;
		}
		return itemConfig;
	}
	private Dictionary<string,string> configDefault(DbObject itemConfigFromBase){
		Dictionary<string, string> itemConfig = new Dictionary<string, string> ();
        // The hands identity is forced to the weapon type whatever its stored type, so it takes
        // the weapon branch and needs a hands row in the weapons table.
        if (itemConfigFromBase.getDataValue("identity") == "hands") {
            itemConfig.Add("type", "weapon");
        } else {
            itemConfig.Add("type", itemConfigFromBase.getDataValue("type"));
        }
        
		itemConfig.Add("name", itemConfigFromBase.getDataValue("identity"));
		// The display_name key is filled from the column spelled dysplay_name.
		itemConfig.Add("display_name", itemConfigFromBase.getDataValue("dysplay_name"));
		itemConfig.Add("description", itemConfigFromBase.getDataValue("description"));
		itemConfig.Add("size", itemConfigFromBase.getDataValue("size"));
		return itemConfig;
	}
	private void configWeapon(Dictionary<string,string> itemConfig_in){
        // Dictionary.Add throws on an existing key, so each config method may run at most once per
        // dictionary.
        DbObject itemConfigFromBase = weaponConfigs[itemConfig_in["name"].ToString()] as DbObject;
		itemConfig_in.Add("weapon_type", itemConfigFromBase.getDataValue("weapon_type"));
		itemConfig_in.Add("damage_min", itemConfigFromBase.getDataValue("damage_min"));
		itemConfig_in.Add("damage_max", itemConfigFromBase.getDataValue("damage_max"));
		itemConfig_in.Add("skill", itemConfigFromBase.getDataValue("skill"));
		itemConfig_in.Add("skill_border", itemConfigFromBase.getDataValue("skill_border"));
		itemConfig_in.Add("dex", itemConfigFromBase.getDataValue("dex"));
		itemConfig_in.Add("str", itemConfigFromBase.getDataValue("str"));
		itemConfig_in.Add("spd", itemConfigFromBase.getDataValue("spd"));
	}
	private void configFood(Dictionary<string,string> itemConfig_in){
        DbObject itemConfigFromBase = foodConfigs[itemConfig_in["name"].ToString()] as DbObject;
		itemConfig_in.Add("energy", itemConfigFromBase.getDataValue("energy"));
	}
	private void configMedical(Dictionary<string,string> itemConfig_in){
        DbObject itemConfigFromBase = medicalConfigs[itemConfig_in["name"].ToString()] as DbObject;
		itemConfig_in.Add("health", itemConfigFromBase.getDataValue("health"));
	}
	private void loadConfigs(){
		_foodConfigs = loadConfig("food");
		// Weapon rows come from the table named weapons, while the item type value they serve is
		// weapon.
		_weaponConfigs = loadConfig("weapons");
		_medicalConfigs = loadConfig("medical");
	}
	private Hashtable loadConfig(string tableName){
        Hashtable configsHash = new Hashtable();
        ArrayList configsData = DbManager.instance.fetch(tableName);
        foreach (DbObject config in configsData) {
            // Keys come from the name column, and Hashtable.Add throws on a duplicate name.
            configsHash.Add(config.getDataValue("name"), config);
        }
        return configsHash;
	}
}
