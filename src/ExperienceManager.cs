/*
 * Adds experience to the character's stored specs and turns enough of it into levels.
 * addExperience scales the award by the difficulty coefficient, saves it, shows it and then calls
 * checkLevel. checkLevel spends one threshold per pass and recurses while experience still reaches
 * the new, larger threshold. useSkillPoint takes one free skill point. All values are read from
 * the specs DbObject through Convert.ToInt32 and saved through DbManager after each change.
 */
using System;
using UnityEngine;
public class ExperienceManager : MonoBehaviour{
    int firstLevelBorder = 50;
    public ExperienceManager() {
        mgr = this;
    }

    private static ExperienceManager mgr = new ExperienceManager();
    public static ExperienceManager getI {
        get {
            return mgr;
        }
    }

	public void addExperience (int expNum_in){
        DbObject specs = Character.getInstance().model.getSpecs();

        int currentExp = Convert.ToInt32(specs.getDataValue("experience_points"));

        // The award is divided by the difficulty coefficient, so 100 experience at a coefficient
        // of 2 adds 50.
        expNum_in = Convert.ToInt32(expNum_in / SavesManager.getI.currentDifficultyKoeff);
        currentExp += expNum_in;

        specs.setDataValue("experience_points", currentExp);

        DbManager.instance.save(specs);
        Character.getInstance().addExperienceText(expNum_in);
        checkLevel();
        NotificationCenter.getI.postNotification("updateCharacterStats", this);

    }
    /// <summary>
    /// Example: 130 experience against a max of 50 levels up, leaving 80 with a max of 75 (50 *
    /// 1.5). The recursion then levels again, leaving 5 with a max of 112, because Convert.ToInt32
    /// rounds 112.5 to even. Each level grants 4 free skill points, or 1 with PASSIVE_PERK_7.
    /// </summary>
    public void checkLevel(object sender_in = null) {
        DbObject specs = Character.getInstance().model.getSpecs();

        int currentExp = Convert.ToInt32(specs.getDataValue("experience_points"));
        int currentLvl = Convert.ToInt32(specs.getDataValue("level_num"));
        int maxExp = Convert.ToInt32(specs.getDataValue("experience_points_max"));
        int skillPointsNum = Convert.ToInt32(specs.getDataValue("free_skill_points"));
        bool isNewLevel = false;

        if (currentExp >= maxExp) {
            isNewLevel = true;
            currentLvl++;

            // Difficulty is read from the first settings row: "0" adds 25 health per level, "1"
            // adds 10, and any other value adds nothing.
            DbObject settings = DbManager.instance.fetch("settings")[0] as DbObject;
			switch(settings.getDataValue("difficulty")) {
			case "0":
				Character.getInstance().model.health += 25;
				break;
			case "1":
				Character.getInstance().model.health += 10;
				break;
			}
			// Called on every level-up from 7 on; achievementUnlocked skips rows that are already
			// unlocked.
			if (currentLvl >= 7) {
				SelvolioAchievementsManager.getI.achievementUnlocked("achievement_33");
			}

            currentExp = currentExp - maxExp;
            maxExp = Convert.ToInt32(maxExp * 1.5f);
            if(SettingsManager.getI.passivePerk == "PASSIVE_PERK_7"){
				skillPointsNum ++;
			}else{
				skillPointsNum+=4;
			}
        }

        // Saved even when no level was gained, in which case the same values are written back.
        specs.setDataValue("experience_points", currentExp);
        specs.setDataValue("level_num", currentLvl);
        specs.setDataValue("experience_points_max", maxExp);
        specs.setDataValue("free_skill_points", skillPointsNum);

        DbManager.instance.save(specs);

        if (isNewLevel) {
            NotificationCenter.getI.postNotification("newExperienceLevel", this);
        }
        // Recursion handles awards large enough for several levels, and each pass posts its own
        // newExperienceLevel notification.
        if (currentExp >= maxExp) {
            checkLevel();
        }
    }
    public void useSkillPoint() {
        DbObject specs = Character.getInstance().model.getSpecs();
        int skillPointsNum = Convert.ToInt32(specs.getDataValue("free_skill_points"));
        skillPointsNum--;
        specs.setDataValue("free_skill_points", skillPointsNum);
        DbManager.instance.save(specs);
    }
}
