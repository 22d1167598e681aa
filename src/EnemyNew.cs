/*
 * AI opponent that runs the same meter cycle as the player but attacks on its own. When the
 * coroutine fills the meter, it calls attack directly. The hit lands on the hero at the Spine
 * event, and the fill restarts when the hit animation ends. Being hit cancels any pending attack
 * handlers, empties the meter and plays a hurt animation before refilling. There is no dodge.
 */
using UnityEngine;
using System.Collections;
using Spine;

public class EnemyNew : MonoBehaviour
{
    public BaseSkeletonAnimation graphix;

    public tk2dUIProgressBar speedBar;


    public CharacterNew hero;

    private float currentTime;


    private float needTime = 1;
    /// <summary>
    /// 1 / 0.02 = 50 steps to fill, against the hero's 67, so the enemy is ready sooner.
    /// </summary>
    private float speed = 0.02f;

    private bool isInAction;
    private bool isReady;

    void Start()
    {
        
        StartCoroutine("gameCycle");
    }


    void attack()
    {
        if (isInAction)
            return;

        if (!isReady)
            return;

        isInAction = true;

        graphix.changeAnimation("hit", false);
        graphix.getSkeletonAnimation().state.End += onAttackCompleted;

        graphix.getSkeletonAnimation().state.Event += attackMoment;

        clearCurrentTime();
    }

    private void onAttackCompleted(Spine.AnimationState state, int trackIndex)
    {
        isInAction = false;
        graphix.getSkeletonAnimation().state.End -= onAttackCompleted;
        graphix.changeAnimation("idle", true);

        StartCoroutine("gameCycle");
    }


    void attackMoment(Spine.AnimationState state, int trackIndex, Spine.Event e)
    {
        // If the hero is dodging, this only ends the dodge and causes no hurt.
        hero.attacked();
        graphix.getSkeletonAnimation().state.Event -= attackMoment;
    }


    IEnumerator gameCycle()
    {
        while (true)
        {
            if (currentTime >= needTime)
            {
                isReady = true;
                // isReady is set on the line above, so attack passes its readiness check unless an
                // action is still in progress.
                attack();
                break;
            }
            currentTime += speed;
            if (currentTime > needTime)
                currentTime = needTime;
            refreshGUI();
            yield return new WaitForSeconds(0.01f);
        }
    }

    void clearCurrentTime()
    {
        currentTime = 0;
        isReady = false;
        refreshGUI();
    }

    void refreshGUI()
    {
        speedBar.Value = currentTime / needTime;
    }

    public void attacked()
    {
        // Stops an interrupted attack's end from restarting the fill, and its pending hit from
        // landing. afterAttacked restarts the fill after the hurt animation.
        graphix.getSkeletonAnimation().state.End -= onAttackCompleted;
        graphix.getSkeletonAnimation().state.Event -= attackMoment;
        isInAction = false;
        // Stops a fill in progress before clearCurrentTime resets the meter.
        StopCoroutine("gameCycle");
        clearCurrentTime();
        graphix.changeAnimation("hurt", false);
        graphix.getSkeletonAnimation().state.End += afterAttacked;
    }

    private void afterAttacked(Spine.AnimationState state, int trackIndex)
    {
        graphix.getSkeletonAnimation().state.End -= afterAttacked;
        graphix.changeAnimation("idle", true);

        StartCoroutine("gameCycle");
    }
}
