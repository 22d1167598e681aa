/*
 * Builds the death screen when it starts. It lays out icons for newly earned perks and shows the
 * floor reached. It updates the death-count and floor achievements, then begins a new game, so the
 * save is reset before the player returns to the main menu.
 */
using System;
using System.Collections;
using UnityEngine;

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
		ArrayList perkIcons = new ArrayList();
		for (int i = 0; i < newPerks.Count; i++)
		{
			DbObject perkData = newPerks[i] as DbObject;
			// Each perk is cloned from the template and offset 60 units further right than the
			// previous one.
			GameObject perkIcon = UnityEngine.Object.Instantiate(this.perk) as GameObject;
			perkIcon.transform.parent = this.perk.transform.parent;
			perkIcon.transform.position = this.perk.transform.position;
			perkIcon.transform.position += new Vector3((float)(i * 60), 0f);
			perkIcon.GetComponent<tk2dSprite>().SetSprite(perkData.getDataValue("name"));
			perkIcons.Add(perkIcon);
		}
		// Shifts the row left by half its span to centre it, e.g. 3 perks give -(2*60/2) = -60;
		// this uses integer arithmetic, so 2 perks give -30.
		this.perksContainer.position += new Vector3((float)(-(perkIcons.Count - 1) * 60 / 2), 0f);
		// The template is destroyed after cloning, and the "new perks" caption too when there were
		// no perks.
		UnityEngine.Object.Destroy(this.perk);
		if (perkIcons.Count == 0)
		{
			UnityEngine.Object.Destroy(this.newPerksText);
		}
		DbObject characterData = DbManager.instance.fetch("character")[0] as DbObject;
		if (characterData.getDataValue("floor_name") == "Home")
		{
			// Home is shown as floor 100. Any other floor shows floor_name minus its first six
			// characters, and that text must parse as an integer for the check below.
			this.floor.text = "100";
		}
		else
		{
			this.floor.text = characterData.getDataValue("floor_name").Substring(6);
		}
		if (Convert.ToInt32(this.floor.text) < 10)
		{
			SelvolioAchievementsManager.getI.achievementUnlocked("achievement_36");
		}
		// The stored death counter is incremented, checked against the 1, 20 and 100 thresholds,
		// and saved back as a string.
		DbObject deathCountData = DbManager.instance.getDataFromTable("achievement_vars", "name", "death_count");
		int deathCount = Convert.ToInt32(deathCountData.getDataValue("value"));
		deathCount++;
		if (deathCount >= 1)
		{
			SelvolioAchievementsManager.getI.achievementUnlocked("achievement_19");
		}
		if (deathCount >= 20)
		{
			SelvolioAchievementsManager.getI.achievementUnlocked("achievement_40");
		}
		if (deathCount >= 100)
		{
			SelvolioAchievementsManager.getI.achievementUnlocked("achievement_46");
		}
		deathCountData.setDataValue("value", deathCount.ToString());
		DbManager.instance.save(deathCountData);
		this.floor.Commit();
		// Runs after the stats are saved, so the new game starts with the updated counters.
		SavesManager.getI.beginNewGame();
	}
	private void toMainMenu()
	{
		Application.LoadLevelAsync("main_menu");
	}
}
