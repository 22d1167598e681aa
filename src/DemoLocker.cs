/*
 * Flags achievements as locked by the demo, then loads the "Demo End" scene whenever the hero
 * enters a room on floor 80 or lower. Home is exempt; floor_80 qualifies because 80 <= 80.
 */
using UnityEngine;

public class DemoLocker : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		SelvolioAchievementsManager.getI.lockByDemo = true;
		
		NotificationCenter.getI.addCallback("characterComesToRoom", heroComesToRoom);
	}
	
	private void heroComesToRoom(object sender_in) {
		if(Character.getInstance().model.floor_name != "Home" && System.Convert.ToInt32(Character.getInstance().model.floor_name.Substring(6)) <= 80) {
			Application.LoadLevel("Demo End");
		}
	}
}
