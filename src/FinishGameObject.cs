/*
 * Finishes a run: unlocks achievements based on the difficulty and the vegan flag, persists
 * settings, grants new perks, primes the end cutscene, starts a new game and loads the cutscene
 * scene.
 */
using UnityEngine;

public class FinishGameObject : BaseInteractiveComponent
{
    public override void action()
    {
        base.action();
        
        SelvolioAchievementsManager.getI.achievementUnlocked("achievement_6");
        DbObject Settings = ((DbObject)DbManager.instance.fetch("settings")[0]);
        if (Settings.getDataValue("difficulty") == "3")
        {
            Settings.setDataValue("is_hc_available", "True");
        }
        if(Settings.getDataValue("difficulty") == "4")
        {
            SelvolioAchievementsManager.getI.achievementUnlocked("achievement_14");
        }
        if (DbManager.instance.getDataFromTable("achievement_vars", "name", "vegan_flag").getDataValue("value") == "True")
        {
            SelvolioAchievementsManager.getI.achievementUnlocked("achievement_25");
        }
        // Settings are saved and flushed before beginNewGame and the scene load, so the
        // is_hc_available change is written first.
        DbManager.instance.save(Settings);
        DbManager.instance.flush();

        PerksManager.getI.getNewPerks();

        CutscenesManager.getI.cutsceneForShow = CutscenesManager.getI.getCurrentCutscene();
        CutscenesManager.getI.isEnd = true;
        CutscenesManager.getI.isShowcaseMode = false;

        SavesManager.getI.beginNewGame();

        Application.LoadLevel("CutscenesShowcase");
    }
}
