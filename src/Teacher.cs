/*
 * Shows tutorial hints for the player's first room clicks. A center hint comes first, the left and
 * right hints appear once the center room is visited, and all hints are removed after a side room
 * is visited. Progress is restored from the floor_99 record in Start and afterwards driven by
 * areaClicked notifications. Destroyed hints compare equal to null in Unity, which the null checks
 * rely on.
 */
using UnityEngine;

public class Teacher : MonoBehaviour
{
    public GameObject teachCenter;
    public GameObject teachLeft;
    public GameObject teachRight;

    private bool roomCenterIsClicked = false;
    private bool roomSideIsClicked = false;
    private bool sightIsUsed = false;

    void Start()
    {
        teachLeft.SetActive(false);
        teachRight.SetActive(false);

        NotificationCenter.getI.addCallback("areaClicked", new NotificationCenter.callback(this.roomClicked));

        // The criterion applies to the next fetch, whose first record is taken.
        DbManager.instance.addEqualCriteria("name", "floor_99");
        DbObject floorData= DbManager.instance.fetch("floors")[0] as DbObject;

        // The center is restored before the sides, so if both are known the side hints are shown
        // and then destroyed.
        if (floorData.getDataValue("center_known") == "True")
        {
            roomCenterClicked();
        }
        if (floorData.getDataValue("left_known") == "True" || floorData.getDataValue("right_known") == "True")
        {
            roomSideClicked();
        }
    }

    #region notifications handlers
    // --------------------------------------------------------------------------------
    private void roomClicked(object sender_in)
    {
        GameObject tempGO = sender_in as GameObject;

        // The sender must be a GameObject, and its name chooses the room.
        switch (tempGO.name)
        {
            case "room_center":
                if (!roomCenterIsClicked)
					roomCenterClicked();
                break;
            case "room_left":
                if (!roomSideIsClicked)
					roomSideClicked();
                break;
            case "room_right":
                if (!roomSideIsClicked)
					roomSideClicked();
                break;
        }
    }
	
	private void roomCenterClicked()
	{
		// tutorial
		if ((DbManager.instance.fetch("settings")[0] as DbObject).getDataValue("tutorial") == "True" && SettingsManager.getI.letMeShowTutorial(1))
		{
			NotificationCenter.getI.postNotification("uiShowTutorialHunger", this);
		}
	
		roomCenterIsClicked = true;
		Destroy(teachCenter);
		// The side hints may already have been destroyed by an earlier side visit.
		if (teachLeft != null)
			teachLeft.SetActive(true);
		if (teachRight != null)
			teachRight.SetActive(true);
	}
	
	private void roomSideClicked()
	{
		roomSideIsClicked = true;
		// If the center was already visited, its hint is already gone.
		if (!roomCenterIsClicked)
			Destroy(teachCenter);
		Destroy(teachLeft);
		Destroy(teachRight);
	}
    #endregion
	
	public void sightUsed() {
		// Runs once; later calls do nothing.
		if(!sightIsUsed) {
			Destroy(GameObject.Find("sight").transform.FindChild("teach").gameObject);
			sightIsUsed = true;
		}
	}
}
