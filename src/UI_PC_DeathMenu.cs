using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Death screen. Start also records the death, grants death achievements and starts a new game
/// save, so it must run once per death.
/// </summary>
public class UI_PC_DeathMenu : MonoBehaviour
{
	public tk2dUIItem toMainMenuButton;
	public tk2dTextMesh floor;
	public GameObject perk;
	public GameObject newPerksText;
	public Transform perksContainer;
	private void Start()
	{
		this.toMainMenuButton.OnUp += new Action(this.toMainMenu);
		ArrayList newPerks = PerksManager.getI.getNewPerks();
		ArrayList arrayList = new ArrayList();
		for (int i = 0; i < newPerks.Count; i++)
		{
			DbObject dbObject = newPerks[i] as DbObject;
			GameObject gameObject = UnityEngine.Object.Instantiate(this.perk) as GameObject;
			gameObject.transform.parent = this.perk.transform.parent;
			gameObject.transform.position = this.perk.transform.position;
			// New perk icons are laid out 60 units apart; the container is then shifted left by
			// half the row width, e.g. three perks span 120, shift -60.
			gameObject.transform.position += new Vector3((float)(i * 60), 0f);
			gameObject.GetComponent<tk2dSprite>().SetSprite(dbObject.getDataValue("name"));
			arrayList.Add(gameObject);
		}
		this.perksContainer.position += new Vector3((float)(-(arrayList.Count - 1) * 60 / 2), 0f);
		// The template is destroyed only after it has been cloned.
		UnityEngine.Object.Destroy(this.perk);
		if (arrayList.Count == 0)
		{
			UnityEngine.Object.Destroy(this.newPerksText);
		}
		DbObject dbObject2 = DbManager.instance.fetch("character")[0] as DbObject;
		if (dbObject2.getDataValue("floor_name") == "Home")
		{
			this.floor.text = "100";
		}
		else
		{
			// Floor names carry a six-character prefix before the number; Home shows as 100.
			this.floor.text = dbObject2.getDataValue("floor_name").Substring(6);
		}
		if (Convert.ToInt32(this.floor.text) < 10)
		{
			SelvolioAchievementsManager.getI.achievementUnlocked("achievement_36");
		}
		DbObject dataFromTable = DbManager.instance.getDataFromTable("achievement_vars", "name", "death_count");
		int num = Convert.ToInt32(dataFromTable.getDataValue("value"));
		num++;
		// The counter was just incremented, so this is always true and the first-death achievement
		// fires on every death.
		if (num >= 1)
		{
			SelvolioAchievementsManager.getI.achievementUnlocked("achievement_19");
		}
		if (num >= 20)
		{
			SelvolioAchievementsManager.getI.achievementUnlocked("achievement_40");
		}
		if (num >= 100)
		{
			SelvolioAchievementsManager.getI.achievementUnlocked("achievement_46");
		}
		dataFromTable.setDataValue("value", num.ToString());
		DbManager.instance.save(dataFromTable);
		this.floor.Commit();
		SavesManager.getI.beginNewGame();
	}
	private void toMainMenu()
	{
		Application.LoadLevelAsync("main_menu");
	}
}
