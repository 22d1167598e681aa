using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Perks. The catalogue ("perks": name, need_rooms) says how many rooms of the tower a run must
/// have discovered to unlock each perk. Unlocked perks outlive a run in settings.unlocked_perks;
/// perks earned in the current run wait in settings.new_perks until the run ends (getNewPerks) or
/// are dropped (dontAddNewPerks). The chosen perks are settings.passive_perk/active_perk, and the
/// active perk's state ("ready", "prepared" or a cooldown 0-100) belongs to the run
/// (character.active_perk_state).
/// </summary>
public class PerksManager
{
	public PerksManager()
	{
		mgr = this;
	}

	static PerksManager mgr = new PerksManager();

	public static PerksManager getI
	{
		get
		{
			return mgr;
		}
	}

	/// <summary>
	/// A used active perk counts down this much per step of the hero (hunger or lift tick), from
	/// "100" back to "ready".
	/// </summary>
	const int cooldownStep = 1;

	public string passivePerk
	{
		get
		{
			return SettingsManager.getI.passivePerk;
		}
	}

	DbObject settings
	{
		get
		{
			return DbManager.instance.fetch("settings")[0] as DbObject;
		}
	}

	DbObject character
	{
		get
		{
			return DbManager.instance.fetch("character")[0] as DbObject;
		}
	}

	/// <summary>
	/// Counts down a used active perk; at 0 it is ready again.
	/// </summary>
	public void characterPathIteration()
	{
		int state;
		if (!int.TryParse(getStateOfCurrentActivePerk(), out state))
			return;

		state -= cooldownStep;
		setStateForCurrentActivePerk(state > 0 ? state.ToString() : "ready");
		NotificationCenter.getI.postNotification("uiUpdatePerks", null);
	}

	public string getStateOfCurrentActivePerk()
	{
		return character.getDataValue("active_perk_state");
	}

	public void setStateForCurrentActivePerk(string state)
	{
		DbObject row = character;
		row.setDataValue("active_perk_state", state);
		DbManager.instance.save(row);
	}

	/// <summary>
	/// The perks earned in this run, as catalogue rows (field "name"); they become unlocked for
	/// good and are no longer pending.
	/// </summary>
	public ArrayList getNewPerks()
	{
		ArrayList result = new ArrayList();
		DbObject row = settings;
		ArrayList unlocked = split(row.getDataValue("unlocked_perks"));
		foreach (string name in split(row.getDataValue("new_perks")))
		{
			result.Add(DbManager.instance.getDataFromTable("perks", "name", name));
			if (!unlocked.Contains(name))
				unlocked.Add(name);
		}
		row.setDataValue("unlocked_perks", String.Join(",", (string[])unlocked.ToArray(typeof(string))));
		row.setDataValue("new_perks", string.Empty);
		DbManager.instance.save(row);
		return result;
	}

	/// <summary>
	/// Applied when the level has been built: a run without an active perk state starts with it
	/// ready; the perk UI is refreshed.
	/// </summary>
	public void startWithPerks()
	{
		if (getStateOfCurrentActivePerk() == string.Empty)
			setStateForCurrentActivePerk("ready");

		NotificationCenter.getI.postNotification("uiUpdatePerks", null);
	}

	/// <summary>
	/// Called when the hero discovers a room: every perk not yet unlocked whose room count the run
	/// has reached (counting the room being discovered) becomes pending.
	/// </summary>
	public void checkForNewPerks()
	{
		int knownRooms = 1;
		foreach (DbObject floor in DbManager.instance.fetch("floors"))
		{
			foreach (string room in new string[] { "left", "right", "center" })
			{
				if (floor.getDataValue(room + "_known") == "True")
					knownRooms++;
			}
		}

		DbObject row = settings;
		ArrayList unlocked = split(row.getDataValue("unlocked_perks"));
		ArrayList pending = split(row.getDataValue("new_perks"));
		bool changed = false;
		foreach (DbObject perk in DbManager.instance.fetch("perks"))
		{
			string name = perk.getDataValue("name");
			if (unlocked.Contains(name) || pending.Contains(name))
				continue;
			if (knownRooms >= Convert.ToInt32(perk.getDataValue("need_rooms")))
			{
				pending.Add(name);
				changed = true;
			}
		}

		if (changed)
		{
			row.setDataValue("new_perks", String.Join(",", (string[])pending.ToArray(typeof(string))));
			DbManager.instance.save(row);
		}
	}

	/// <summary>
	/// Back in the main menu without the run's end: the pending perks are dropped.
	/// </summary>
	public void dontAddNewPerks()
	{
		DbObject row = settings;
		row.setDataValue("new_perks", string.Empty);
		DbManager.instance.save(row);
	}

	static ArrayList split(string list)
	{
		ArrayList result = new ArrayList();
		foreach (string name in list.Split(','))
		{
			if (name != string.Empty)
				result.Add(name);
		}
		return result;
	}
}
