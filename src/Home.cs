/*
 * Shows the home furniture from the single home_progress row. refresh runs whenever refreshHome is
 * posted and builds each sprite name from a base name plus the stored level, so a bed value of 2
 * gives bed_2. It also unlocks achievements for the top levels.
 */
using UnityEngine;

public class Home : MonoBehaviour {
	public tk2dSprite door;
	public tk2dSprite table;
	public tk2dSprite bed;
	public tk2dSprite kitchen;
	public tk2dSprite vase;

	void Awake () {
		// With passive perk 4, the bed and door are raised to level 3 and saved, so the next
		// refresh unlocks achievements 21 and 11.
		if (SettingsManager.getI.passivePerk == "PASSIVE_PERK_4") {
			DbObject progress = DbManager.instance.fetch("home_progress")[0] as DbObject;
			progress.setDataValue ("bed", "3");
			progress.setDataValue ("door", "3");
			DbManager.instance.save(progress);
		}

		NotificationCenter.getI.addCallback ("refreshHome", refresh);
	}

	void refresh (object sender_in) {
		DbObject homeProgress = DbManager.instance.fetch("home_progress")[0] as DbObject;
		this.bed.SetSprite ("bed_"+homeProgress.getDataValue ("bed"));
		this.table.SetSprite ("table_"+homeProgress.getDataValue ("table"));
		this.door.SetSprite ("door_opened_"+homeProgress.getDataValue ("door"));
		this.kitchen.SetSprite ("kitchen_"+homeProgress.getDataValue ("kitchen"));
		this.vase.SetSprite ("vase_"+homeProgress.getDataValue ("rose"));

		if (homeProgress.getDataValue ("table") == "4") {
			SelvolioAchievementsManager.getI.achievementUnlocked ("achievement_26");
		}

		if (homeProgress.getDataValue ("bed") == "3") {
			SelvolioAchievementsManager.getI.achievementUnlocked ("achievement_21");
		}

		if (homeProgress.getDataValue ("door") == "3") {
			SelvolioAchievementsManager.getI.achievementUnlocked ("achievement_11");
		}
	}
}
