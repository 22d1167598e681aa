/*
 * Triggers an ending when used on floor_-7. It unlocks achievements for difficulty 4 and for the
 * vegan flag, saves and flushes the data, grants perks, queues the end_4 cutscene, starts a new
 * game and loads the cutscene scene.
 */
using UnityEngine;

public class SuperSecretEndingItem : BaseInteractiveComponent
{
    public override void action()
    {
        if (Character.getInstance().model.floor_name != "floor_-7")
        {
            return;
        }

        DbObject settings = DbManager.instance.fetch("settings")[0] as DbObject;
        if (settings.getDataValue("difficulty") == "4")
        {
            SelvolioAchievementsManager.getI.achievementUnlocked("achievement_14");
        }
        if (DbManager.instance.getDataFromTable("achievement_vars", "name", "vegan_flag").getDataValue("value") == "True")
        {
            SelvolioAchievementsManager.getI.achievementUnlocked("achievement_25");
        }

        // Settings are saved and flushed before beginNewGame and the scene load.
        DbManager.instance.save(settings);
        DbManager.instance.flush();

        PerksManager.getI.getNewPerks();

        CutscenesManager.getI.cutsceneForShow = "end_4";
        CutscenesManager.getI.isEnd = true;
        CutscenesManager.getI.isShowcaseMode = false;

        SavesManager.getI.beginNewGame();

        Application.LoadLevel("CutscenesShowcase");
    }
}
