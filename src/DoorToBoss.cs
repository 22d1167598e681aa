/*
 * Walks the character through a door to or from the boss room. Only an idle character and an
 * active door react, and the door deactivates itself on use. The target waypoint is found on a
 * sibling floor three levels up the hierarchy.
 */
using UnityEngine;
using System.Collections;

/* Скрипт на дверь в комнату босса и в сам кабинет босса
 */
public class DoorToBoss : BaseInteractiveComponent
{
    public bool isDoorFromBoss = false;
    
    LevelViewer levelViewer;
    
    public override void action()
    {
        if (Character.getInstance().State != Character.ActionState.idle)
        {
            return;
        }
        
        if (!isActive)
        {
            return;
        }
        isActive = false;
        
        if (isDoorFromBoss)
        {
            Character.getInstance().pathfinder.findPath(null, transform.parent.parent.parent.FindChild("floor_-5").FindChild("waypoint").gameObject);
            Character.getInstance().walk();
            Character.getInstance().isLockedForMoving = false;
            StartCoroutine("moveCameraFromBoss");
        }
        else
        {
            Character.getInstance().pathfinder.findPath(null, transform.parent.parent.parent.FindChild("floor_-4").FindChild("left_waypoint").gameObject);
            Character.getInstance().walk();
            // Going toward the boss locks free movement; the return path clears that lock and
            // scrolls the camera back.
            Character.getInstance().isLockedForMoving = true;
        }
    }
    
    /// <summary>
    /// Moves levelX down by 2 per step, about 0.01 s apart, and stops once it drops below -2225;
    /// starting from -2000 that takes 113 steps.
    /// </summary>
    IEnumerator moveCameraFromBoss()
    {   
        levelViewer = GameObject.Find("LevelViewer").GetComponent<LevelViewer>();
        
        while (true)
        {
            levelViewer.levelX -= 2f;
            
            if (levelViewer.levelX < -2225f)
            {
                yield break; 
            }
            yield return new WaitForSeconds(0.01f);
        }
    }
}
