using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The hero's model, kept in the save: every value lives in the one row of "character" and is
/// written back (DbManager.save) as soon as it changes; the specs, inventory and journal are their
/// own tables, the known recipes are the "craft" table. Rows are read afresh on every access, so
/// other writers of the same tables (perks, experience, the skills panel) are never overwritten.
/// </summary>
public class CharacterData : MonoBehaviour
{
	DbObject row
	{
		get
		{
			return DbManager.instance.fetch("character")[0] as DbObject;
		}
	}

	string getValue(string key)
	{
		return row.getDataValue(key);
	}

	void setValue(string key, object value)
	{
		DbObject data = row;
		data.setDataValue(key, value);
		DbManager.instance.save(data);
	}

	float getFloat(string key)
	{
		return float.Parse(getValue(key));
	}

	public CharacterData configurate()
	{
		return this;
	}

	#region location
	/// <summary>
	/// "Home" or "floor_N".
	/// </summary>
	public string floor_name
	{
		get { return getValue("floor_name"); }
		set { setValue("floor_name", value); }
	}

	/// <summary>
	/// "room_left", "room_right", "room_center", a first or secret floor's own name, or empty at
	/// Home.
	/// </summary>
	public string room_name
	{
		get { return getValue("room_name"); }
		set { setValue("room_name", value); }
	}
	#endregion

	#region state
	public float health
	{
		get { return getFloat("health"); }
		set { setValue("health", value); }
	}

	public float maxHealth
	{
		get { return getFloat("max_health"); }
	}

	public float food
	{
		get { return getFloat("food"); }
		set { setValue("food", value); }
	}

	public float maxFood
	{
		get { return getFloat("max_food"); }
	}

	public float hungeFactor
	{
		get { return getFloat("hunge_factor"); }
	}

	public float hungeToHealthFactor
	{
		get { return getFloat("hunge_to_health_factor"); }
	}

	public float moveSpeed
	{
		get { return getFloat("move_speed"); }
		set { setValue("move_speed", value); }
	}

	public float damage
	{
		get { return getFloat("damage"); }
	}

	public bool isPoison
	{
		get { return getValue("is_poison") == "True"; }
		set { setValue("is_poison", value); }
	}
	#endregion

	#region weapons
	public string current_weapon
	{
		get { return getValue("current_weapon"); }
		set { setValue("current_weapon", value); }
	}

	public string fightingItemFirst
	{
		get { return getValue("fighting_item_first"); }
		set { setValue("fighting_item_first", value); }
	}

	public string fightingItemSecond
	{
		get { return getValue("fighting_item_second"); }
		set { setValue("fighting_item_second", value); }
	}

	/// <summary>
	/// Takes the weapon of an inventory item's config ("name").
	/// </summary>
	public void useWeapon(Dictionary<string, string> itemConfig)
	{
		current_weapon = itemConfig["name"];
	}
	#endregion

	#region specs
	public DbObject specs
	{
		get
		{
			return getSpecs();
		}
	}

	public DbObject getSpecs()
	{
		return DbManager.instance.fetch("specs")[0] as DbObject;
	}
	#endregion

	#region inventory
	/// <summary>
	/// Rows of "inventory" (identity, count) in their order in the bag.
	/// </summary>
	public ArrayList getInventory()
	{
		return DbManager.instance.fetch("inventory");
	}

	public int checkInventoryContainsItem(string identity)
	{
		return indexOf(getInventory(), identity);
	}

	public void addInventoryItem(string identity, int count)
	{
		ArrayList inventory = getInventory();
		int index = indexOf(inventory, identity);
		if (index != -1)
		{
			DbObject item = inventory[index] as DbObject;
			item.setDataValue("count", Convert.ToInt32(item.getDataValue("count")) + count);
			DbManager.instance.save(item);
		}
		else
		{
			DbObject item = new DbObject("inventory");
			item.setDataValue("identity", identity);
			item.setDataValue("count", count);
			DbManager.instance.insert(item, true);
		}
	}

	/// <summary>
	/// Takes one of the item; the last one leaves the bag.
	/// </summary>
	public void removeInventoryItem(string identity)
	{
		ArrayList inventory = getInventory();
		int index = indexOf(inventory, identity);
		if (index == -1)
			return;

		DbObject item = inventory[index] as DbObject;
		int count = Convert.ToInt32(item.getDataValue("count")) - 1;
		if (count > 0)
		{
			item.setDataValue("count", count);
			DbManager.instance.save(item);
		}
		else
		{
			DbManager.instance.delete(item);
		}
	}

	/// <summary>
	/// Swaps the places of two items in the bag (drag and drop).
	/// </summary>
	public void swapInventoryItems(string identityFirst, string identitySecond)
	{
		ArrayList inventory = getInventory();
		int first = indexOf(inventory, identityFirst);
		int second = indexOf(inventory, identitySecond);
		if (first == -1 || second == -1)
			return;

		DbObject firstItem = inventory[first] as DbObject;
		DbObject secondItem = inventory[second] as DbObject;
		string secondCount = secondItem.getDataValue("count");
		secondItem.setDataValue("identity", identityFirst);
		secondItem.setDataValue("count", firstItem.getDataValue("count"));
		firstItem.setDataValue("identity", identitySecond);
		firstItem.setDataValue("count", secondCount);
		DbManager.instance.save(firstItem);
		DbManager.instance.save(secondItem);
	}
	#endregion

	#region journal and recipes
	/// <summary>
	/// Rows of "journal" (identity, is_new).
	/// </summary>
	public ArrayList getJournalItems()
	{
		return DbManager.instance.fetch("journal");
	}

	public int checkJournalContainsItem(string identity)
	{
		return indexOf(getJournalItems(), identity);
	}

	/// <summary>
	/// A note found for the first time is kept as new until it is read.
	/// </summary>
	public void addJournalItem(string identity)
	{
		if (checkJournalContainsItem(identity) != -1)
			return;

		DbObject item = new DbObject("journal");
		item.setDataValue("identity", identity);
		item.setDataValue("is_new", "True");
		DbManager.instance.insert(item, true);
	}

	/// <summary>
	/// The recipes of "craft"; each row says itself whether it is known.
	/// </summary>
	public ArrayList getRecipes()
	{
		return DbManager.instance.fetch("craft");
	}
	#endregion

	static int indexOf(ArrayList rows, string identity)
	{
		for (int i = 0; i < rows.Count; i++)
		{
			if ((rows[i] as DbObject).getDataValue("identity") == identity)
				return i;
		}
		return -1;
	}
}
