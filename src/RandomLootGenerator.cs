using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Loot of the tower's objects from the save's "loot" table: each row gives an item identity that
/// an object (by name) drops with a chance in percent, on floors from floor_from down to floor_to.
/// "any_storyline" stands for the next storyline note, and for nothing once all are found.
/// </summary>
public class RandomLootGenerator
{
	public RandomLootGenerator()
	{
		mgr = this;
	}

	static RandomLootGenerator mgr = new RandomLootGenerator();

	public static RandomLootGenerator getI
	{
		get
		{
			return mgr;
		}
	}

	private System.Random rnd = new System.Random();

	public ArrayList getLootForObject(string objectName, int floorNum)
	{
		ArrayList loot = new ArrayList();
		DbManager.instance.addEqualCriteria("object", objectName);
		foreach (DbObject row in DbManager.instance.fetch("loot"))
		{
			if (floorNum > Convert.ToInt32(row.getDataValue("floor_from")) || floorNum < Convert.ToInt32(row.getDataValue("floor_to")))
				continue;

			if (rnd.Next(0, 100) >= Convert.ToInt32(row.getDataValue("percent")))
				continue;

			string identity = row.getDataValue("identity");
			if (identity == "any_storyline")
				identity = JournalManager.getI.getNextJournalItem();
			if (identity != string.Empty)
				loot.Add(identity);
		}
		return loot;
	}
}
