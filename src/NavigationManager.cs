/*
 * Locks or unlocks rooms around a center room depending on whether it still has live enemies.
 * Awake subscribes checkRoom to checkRoomsAroundForLock. checkRoom ignores anything not named
 * room_center, scans the enemies child for a BaseEnemy in state live, and passes the result to
 * lockRoomsByEnemy. That method sets the lock on the floor's left and right rooms and its lift,
 * then on up to seven floors counting down from the current one. Each area it updates is tagged
 * with the number of the floor that holds the enemies.
 */
using UnityEngine;

public class NavigationManager : MonoBehaviour {
    private Transform house;
    public NavigationManager(){}

    void Awake(){
        house = transform.FindChild("Level");
        NotificationCenter.getI.addCallback("checkRoomsAroundForLock", checkRoom);
    }
    void checkRoom(object room_in){
        GameObject currentRoom = room_in as GameObject;
        // The sender must be a GameObject; a center room needs an enemies child whose children
        // each carry a BaseEnemy.
        if (currentRoom.name != "room_center") return;
		Transform roomEnemies = currentRoom.transform.FindChild("enemies");
		int enemiesCount = roomEnemies.childCount;
		bool isRoomLocked = false;
        int i;
		for (i = 0; i < enemiesCount; i++) {
			BaseEnemy enemy = roomEnemies.GetChild(i).GetComponent<BaseEnemy>();			
			// One living enemy is enough to lock; a room with no enemies, or only non-live ones,
			// is unlocked.
			if(enemy.state == "live"){
				isRoomLocked = true;
				break;
			}
		}
		lockRoomsByEnemy (currentRoom, isRoomLocked);
	}
	void lockRoomsByEnemy(GameObject currentRoom_in, bool isLocked_in){
        AreaClick leftAreaClickComp = currentRoom_in.transform.parent.FindChild("room_left").GetComponent<AreaClick>();
        leftAreaClickComp.IsLockedByEnemy = isLocked_in;
        // The floor number is the parent's name after its first six characters, so a parent named
        // floor_12 gives 12.
        leftAreaClickComp.enemyFloorNum = System.Convert.ToInt32(currentRoom_in.transform.parent.name.Substring(6));
        AreaClick rightAreaClickComp = currentRoom_in.transform.parent.FindChild("room_right").GetComponent<AreaClick>();
        rightAreaClickComp.IsLockedByEnemy = isLocked_in;
        rightAreaClickComp.enemyFloorNum = System.Convert.ToInt32(currentRoom_in.transform.parent.name.Substring(6));
        currentRoom_in.transform.parent.FindChild("lift").GetComponent<Lift>().isLockedByEnemy = isLocked_in;

        int currentFloorNum = System.Convert.ToInt32(currentRoom_in.transform.parent.name.Substring(6));
        // Seven passes cover the current floor and the six below it, so floor 12 touches floor_12
        // down to floor_6. The loop stops once the number would drop below 0, and floors that are
        // not found are skipped.
        for (int i = 0; i < 7; i++) {
            if (currentFloorNum - i < 0) {
                return;
            }
            Transform tempLowerFloorTransform = currentRoom_in.transform.parent.parent.FindChild("floor_" + (currentFloorNum - i));

            if (tempLowerFloorTransform != null) {
                // A floor flagged as the first floor gets the lock on its own AreaClick only, with
                // no rooms and no enemy floor number.
                if (tempLowerFloorTransform.GetComponent<Floor>().isFirstFloor) {
                    tempLowerFloorTransform.GetComponent<AreaClick>().IsLockedByEnemy = isLocked_in;
                    continue;
                }
                // Other floors get all three rooms locked and tagged; this includes the current
                // floor's center room.
                AreaClick rooomCenterAreaClickComp = tempLowerFloorTransform.FindChild("room_center").GetComponent<AreaClick>();
                rooomCenterAreaClickComp.IsLockedByEnemy = isLocked_in;
                rooomCenterAreaClickComp.enemyFloorNum = System.Convert.ToInt32(currentRoom_in.transform.parent.name.Substring(6));
                AreaClick rooomLeftAreaClickComp = tempLowerFloorTransform.FindChild("room_left").GetComponent<AreaClick>();
                rooomLeftAreaClickComp.IsLockedByEnemy = isLocked_in;
                rooomLeftAreaClickComp.enemyFloorNum = System.Convert.ToInt32(currentRoom_in.transform.parent.name.Substring(6));
                AreaClick rooomRightAreaClickComp = tempLowerFloorTransform.FindChild("room_right").GetComponent<AreaClick>();
                rooomRightAreaClickComp.IsLockedByEnemy = isLocked_in;
                rooomRightAreaClickComp.enemyFloorNum = System.Convert.ToInt32(currentRoom_in.transform.parent.name.Substring(6));
            }
        }
	}
}
