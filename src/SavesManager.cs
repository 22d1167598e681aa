using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// Opens the save, replaces a save older than the shipped database, starts new runs and keeps the
/// chosen difficulty.
/// </summary>
public class SavesManager
{
	public SavesManager()
	{
		mgr = this;
	}

	static SavesManager mgr = new SavesManager();

	public static SavesManager getI
	{
		get
		{
			return mgr;
		}
	}

	/// <summary>
	/// Tables that outlive a run; every other table goes back to its shipped rows on a new game.
	/// </summary>
	static readonly string[] keptTables = { "settings", "achievements", "achievement_vars", "cutscenes" };

	/// <summary>
	/// Enemy health is multiplied and experience divided by it; follows settings.difficulty.
	/// </summary>
	public float currentDifficultyKoeff
	{
		get
		{
			switch (settings.getDataValue("difficulty"))
			{
			case "0":
				return 0.8f;
			case "3":
				return 1.25f;
			case "4":
				return 1.5f;
			default:
				return 1f;
			}
		}
	}

	DbObject settings
	{
		get
		{
			return DbManager.instance.fetch("settings")[0] as DbObject;
		}
	}

	/// <summary>
	/// The first access of DbManager copies the shipped files into the save folder. A save whose
	/// settings.db_version is lower than the shipped one is replaced by the shipped database.
	/// </summary>
	public void checkDbVersion()
	{
		int saveVersion = 0;
		int.TryParse(settings.getDataValue("db_version"), out saveVersion);

		XmlNode shippedSettings = shippedDb().SelectSingleNode("//root/settings/*");
		int shippedVersion = Convert.ToInt32(shippedSettings.Attributes["db_version"].Value);

		if (saveVersion < shippedVersion)
		{
			Debug.Log("Save version " + saveVersion + " is older than " + shippedVersion + ": the shipped database replaces it");
			DbManager.instance.deleteAllUserData();
		}
	}

	/// <summary>
	/// Puts the run's own tables back to their shipped rows and writes the save.
	/// </summary>
	public void beginNewGame()
	{
		XmlDocument shipped = shippedDb();
		foreach (string table in DbManager.instance.getTables())
		{
			if (Array.IndexOf(keptTables, table) >= 0)
				continue;

			ArrayList rows = DbManager.instance.fetch(table);
			for (int i = rows.Count - 1; i >= 0; i--)
			{
				DbManager.instance.delete(rows[i] as DbObject);
			}

			XmlNode shippedTable = shipped.SelectSingleNode("//root/" + table);
			if (shippedTable == null)
				continue;

			foreach (XmlNode record in shippedTable.ChildNodes)
			{
				DbObject row = new DbObject(table);
				foreach (XmlAttribute attribute in record.Attributes)
				{
					row.setDataValue(attribute.Name, attribute.Value);
				}
				DbManager.instance.insert(row, true);
			}
		}
		DbManager.instance.flush();
	}

	/// <summary>
	/// Stores the level id ("0" easy … "4" hardcore) of the difficulty menu's button.
	/// </summary>
	public void difficultyLevelChanged(string difficultyLevel)
	{
		DbObject settingsRow = settings;
		settingsRow.setDataValue("difficulty", difficultyLevel);
		DbManager.instance.save(settingsRow);
	}

	XmlDocument shippedDb()
	{
		XmlDocument shipped = new XmlDocument();
		shipped.LoadXml(((TextAsset)Resources.Load("Db")).text);
		return shipped;
	}
}
