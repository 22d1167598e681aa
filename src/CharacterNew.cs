/*
 * Player-controlled fighter in a timed duel. A coroutine fills a readiness meter; once it is full,
 * Left Shift dodges and Right Shift attacks. An attack plays a Spine animation, hits the enemy at
 * the animation's event, and restarts the fill when the animation ends. A hit taken during a dodge
 * only ends the dodge early. Any other hit cancels a pending attack, empties the meter and plays a
 * hurt animation, whose end restarts the fill. The fill loop exits once the meter is full, so each
 * action path must start it again.
 */
using UnityEngine;
using System.Collections;
using Spine;

public class CharacterNew : MonoBehaviour
{
    public BaseSkeletonAnimation graphix;
    
    
    public tk2dUIProgressBar speedBar;

    
    public EnemyNew enemy;

    private float currentTime;


    private float needTime = 1;
    /// <summary>
    /// Added on each coroutine step. With needTime 1 the bar fills in 67 steps: 66 × 0.015 = 0.99,
    /// and the 67th step clamps to 1.
    /// </summary>
    private float speed = 0.015f;

    private bool isInAction;
    private bool isReady;
    private bool isInDodge;

    void Start ()
    {
        
        StartCoroutine("gameCycle");
    }
    
    void Update () {
        // Left Shift is checked first, so if both keys go down in one frame only the dodge runs.
        if (Input.GetKeyDown(KeyCode.LeftShift))
        {
                        dodge();
        } else
            if (Input.GetKeyDown(KeyCode.RightShift))
        {
            attack();
        }

    }

    void attack()
    {
        if (isInAction)
            return;
        
        if (!isReady)
            return;

        isInAction = true;
        
        graphix.changeAnimation("cold_hit", false);
        // The handler removes itself when the non-looping hit animation ends.
        graphix.getSkeletonAnimation().state.End += onAttackCompleted;

        // Damage is dealt at the Spine event inside the animation, not when it starts.
        graphix.getSkeletonAnimation().state.Event += attackMoment;



        // The fill coroutine has already exited because the meter was full. It restarts only from
        // onAttackCompleted or afterAttacked.
        clearCurrentTime();
    }

    private void onAttackCompleted(Spine.AnimationState state, int trackIndex)
    {
        isInAction = false;
        graphix.getSkeletonAnimation().state.End -= onAttackCompleted;
        graphix.changeAnimation("cold_idle", true);
        
        StartCoroutine("gameCycle");
    }


    void attackMoment(Spine.AnimationState state, int trackIndex, Spine.Event e)
    {
        enemy.attacked();
        graphix.getSkeletonAnimation().state.Event -= attackMoment;
    }

    void dodge()
    {
        if (isInAction)
            return;
        if (!isReady)
            return;

        isInDodge = true;
        // Mirrors the sprite as the dodge visual; afterDodge restores scale 1.
        graphix.transform.localScale = new Vector3(-1,1,1);

        isInAction = true;


    
        clearCurrentTime();
        // The dodge lasts 0.5 s unless attacked cancels this call and ends it at once.
        Invoke("afterDodge", 0.5f);
    }

    void afterDodge()
    {
        isInDodge = false;
        graphix.transform.localScale = new Vector3(1, 1, 1);
        
        isInAction = false;
        StartCoroutine("gameCycle");
    }
    

    IEnumerator gameCycle()
    {
        while (true)
        {
            // isReady is set only here, just before the loop ends.
            if (currentTime >= needTime)
            {
                isReady = true;
                break;
            }
            currentTime += speed ;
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
        if (isInDodge)
        {
            CancelInvoke("afterDodge");
            afterDodge();
            return;
        }

        // Stops an interrupted attack's end from restarting the fill, and its pending hit from
        // landing. afterAttacked restarts the fill instead.
        graphix.getSkeletonAnimation().state.End -= onAttackCompleted;
        graphix.getSkeletonAnimation().state.Event -= attackMoment;

        isInAction = false;
        // Stops a fill still in progress, so it cannot keep counting up from the cleared value.
        StopCoroutine("gameCycle");
        clearCurrentTime();
        graphix.changeAnimation("cold_hurt", false);
        graphix.getSkeletonAnimation().state.End += afterAttacked;
       
    }

    private void afterAttacked(Spine.AnimationState state, int trackIndex)
    {
        graphix.getSkeletonAnimation().state.End -= afterAttacked;
        graphix.changeAnimation("cold_idle", true);

        StartCoroutine("gameCycle");
    }
}
