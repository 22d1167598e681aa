/*
 * Ends the demo when clicked while the player holds audio_tape_2: the tape is consumed and the
 * finish scene loads one second later.
 */
using UnityEngine;

public class DemoEndComponent : BaseInteractiveComponent 
{
  

	public override void action ()
	{
        string itemName = "audio_tape_2";
        if (Character.getInstance().model.checkInventoryContainsItem(itemName) >= 0)
        {
            base.action();
            Character.getInstance().model.removeInventoryItem(itemName);
            Character.getInstance().addLostItemInfo(itemName);
            Invoke("loadEndOfDemo", 1f);
        }
	}

    void loadEndOfDemo()
    {
        Application.LoadLevel("finish");
    }
}
