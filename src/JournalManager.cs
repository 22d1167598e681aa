using UnityEngine;
using System.Collections;

/// <summary>
/// The storyline notes in the order they are found: the "journal" items of the item catalogue named
/// STORY_NOTE_N, in catalogue order. Other notes (EXPERIMENT_NOTE_1) drop from their own loot.
/// </summary>
public class JournalManager
{
	public JournalManager()
	{
		mgr = this;
	}

	static JournalManager mgr = new JournalManager();

	public static JournalManager getI
	{
		get
		{
			return mgr;
		}
	}

	/// <summary>
	/// The identity of the first storyline note not in the hero's journal yet; empty (nothing to
	/// drop) once every one is found.
	/// </summary>
	public string getNextJournalItem()
	{
		DbManager.instance.addEqualCriteria("storage", "journal");
		foreach (DbObject note in DbManager.instance.fetch("game_items"))
		{
			string identity = note.getDataValue("identity");
			if (identity.StartsWith("STORY_NOTE_") && Character.getInstance().model.checkJournalContainsItem(identity) == -1)
				return identity;
		}
		return string.Empty;
	}
}
