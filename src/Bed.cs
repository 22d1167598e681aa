/*
 * Turns a bed into a sleep trigger: its click zone shows the sleep cursor and a click posts
 * uiShowSleepingManager.
 */
using UnityEngine;

public class Bed : BaseInteractiveComponent
{
    protected override void createClickZone()
    {
        base.createClickZone();
        clickZone.cursorState = "sleep";
        clickZone.GetComponent<UI_PC_ClickZone>().specialActionState = "sleep";
    }

	public override void action ()
	{
        NotificationCenter.getI.postNotification("uiShowSleepingManager", this);
		
	}
}
