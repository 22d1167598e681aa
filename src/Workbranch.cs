/*
 * A crafting bench: its click zone is marked with the craft action, and using it opens the
 * inventory.
 */
using UnityEngine;

public class Workbranch : BaseInteractiveComponent
{
    protected override void createClickZone()
    {
        base.createClickZone();
        clickZone.GetComponent<UI_PC_ClickZone>().specialActionState = "craft";
    }

    public override void action()
    {
        // base.action is not called, so every use opens the inventory directly.
        NotificationCenter.getI.postNotification("showInventory", this);
    }
}
