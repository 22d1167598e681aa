using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The lift menu a working lift opens ("showLiftMenu", the lift handed in). It offers Home and the
/// floors whose hall the hero has seen and whose lift works, never the floor he stands on; plus and
/// minus step through them and the text shows the chosen floor's number (Home for Home). Going
/// there places the hero in that floor's hall as the level build does, and he arrives as from a
/// walk; the lift's own close() ends the ride (one hunger step, then "closeLiftMenu"). Closing
/// without a ride posts "closeLiftMenu" alone.
/// </summary>
public class UI_PC_LiftMenu : MonoBehaviour
{
	public Lift lift;

	public tk2dTextMesh floorText;
	public tk2dUIItem plusBtn;
	public tk2dUIItem minusBtn;
	public tk2dUIItem goBtn;
	public tk2dUIItem closeBtn;

	private List<string> floors = new List<string>();
	private int chosen;

	void Awake()
	{
		plusBtn.OnClick += plus;
		minusBtn.OnClick += minus;
		goBtn.OnClick += go;
		closeBtn.OnClick += close;
	}

	void OnEnable()
	{
		string current = Character.getInstance().model.floor_name;
		floors.Clear();
		if (current != "Home")
			floors.Add("Home");
		DbManager.instance.addEqualCriteria("center_known", "True");
		foreach (DbObject floor in DbManager.instance.fetch("floors"))
		{
			string name = floor.getDataValue("name");
			if (name != current && (bool)LiftsManager.getI.checkLiftIsEnabled(int.Parse(name.Substring(6)))["is_enabled"])
				floors.Add(name);
		}
		chosen = 0;
		refresh();
	}

	void plus()
	{
		if (chosen < floors.Count - 1)
			chosen++;
		refresh();
	}

	void minus()
	{
		if (chosen > 0)
			chosen--;
		refresh();
	}

	private void refresh()
	{
		// At Home with no other floor known there is nothing to offer.
		string floor = floors.Count > 0 ? floors[chosen] : string.Empty;
		floorText.text = floor == "Home" ? LanguageManager.Instance.GetTextValue("Home") : floor.Replace("floor_", "");
		floorText.Commit();
	}

	void go()
	{
		if (floors.Count == 0)
			return;
		Character hero = Character.getInstance();
		string floor = floors[chosen];
		Transform area = GameObject.Find("Level").transform.FindChild(floor);
		GameObject hall = floor == "Home" ? area.FindChild("waypoint").gameObject : area.GetComponent<Floor>().getWaypointByRoomName("room_center");

		hero.model.floor_name = floor;
		hero.model.room_name = floor == "Home" ? "" : "room_center";
		hero.setCurrentWayPoint(hall);
		hero.transform.position = hall.transform.position;
		hero.onMovingEnded();
		// The ride is paid by the lift's own step: the hall he is set down in costs no food when
		// its trigger meets him, as the room of the level build does not.
		hero.firstRoomFlag = false;
		lift.SendMessage("close");
	}

	void close()
	{
		Character.getInstance().isLockedForMoving = false;
		NotificationCenter.getI.postNotification("closeLiftMenu", this);
	}
}
