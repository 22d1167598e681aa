/*
 * Drives a television that, on its first wake-up while unused, plays a lamp-breaking effect and
 * then sits switched off until the player turns it on. isLampCrashed is shared by configurate,
 * sleep and crashLamp, so the crash happens at most once per loaded object. A TV saved as used
 * skips the crash and resumes the tv_on animation. action turns the TV on, stores used and unlocks
 * an achievement.
 */
using UnityEngine;

public class InteractiveTv : BaseInteractiveComponent
{
    private SkeletonAnimation tvAnimation;
    private bool isLampCrashed = false;

    public override void configurate(DbObject dbObject_in, bool isKnownRoom)
    {
        base.configurate(dbObject_in, isKnownRoom);

        tvAnimation = this.transform.FindChild("tv_animation").GetComponent<SkeletonAnimation>();

        //изначальное пространство состояний: used -> not_used
        switch (state)
        {
            case "used":
                isActive = false;
                tvAnimation.AnimationName = "tv_on";
                nonActive();
                tvAnimation.enabled = false;
                // A used TV counts as already crashed, so waking it resumes the animation instead
                // of replaying the crash.
                isLampCrashed = true;
                break;
            case "not_used":
                isActive = true;
                break;
        }
    }


    public override void sleep(bool isSleep_in)
    {
        base.sleep(isSleep_in);

        if (!isSleep_in)
        {
            if (!isLampCrashed)
            {
                // The animation stays hidden for the half second before crashLamp, which Invoke
                // finds by its method name.
                tvAnimation.gameObject.SetActive(false);
                Invoke("crashLamp", 0.5f);
            }
            else
            {
                tvAnimation.enabled = true;
                // Only a TV that is already switched on plays the on sound when woken.
                if (tvAnimation.AnimationName == "tv_on")
                {
                    GetComponent<EventSounds>().ReceiveEvent("tv_on");
                }
                tvAnimation.gameObject.SetActive(true);
            }
        }
        else
        {
            tvAnimation.enabled = false;
            GetComponent<EventSounds>().ReceiveEvent("tv_off");
        }
    }

    private void crashLamp()
    {
        GetComponent<EventSounds>().ReceiveEvent("lamp_broken");
        tvAnimation.gameObject.SetActive(true);
        tvAnimation.AnimationName = "tv_off";
        isLampCrashed = true;
        tvAnimation.enabled = true;
        // Reset restarts the skeleton so the newly set tv_off animation plays from its start.
        tvAnimation.Reset();
    }

    public override void action()
    {
        base.action();
        //проверили - либо выполняем действие, либо активируем зону перехода
        if (!isActive) return;
        if (!isChecked) return;

        //выполняем какое-то действие - ВКЛЮЧАЕМ
        GetComponent<EventSounds>().ReceiveEvent("tv_on");

        isActive = false;
        tvAnimation.AnimationName = "tv_on";
        tvAnimation.Reset();
        state = "used";

        SelvolioAchievementsManager.getI.achievementUnlocked("achievement_30");
    }
}
