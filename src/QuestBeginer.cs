/*
 * Starts a quest when the player uses it. When that quest reports completion, it drops a reward
 * chosen by the quest's type and switches to its used look. configurate and checkState share the
 * state switch, and their used branch swaps in the _used sprite. Every instance subscribes to
 * questCompleted, acts only when the sender's object name equals its own, and unsubscribes
 * afterwards.
 */
using UnityEngine;

public class QuestBeginer : BaseInteractiveComponent
{
    // Use this for initialization
    public override void configurate(DbObject DbObject_in, bool isKnownRoom)
    {
        base.configurate(DbObject_in, isKnownRoom);

        //изначальное пространство состояний: used -> not_used
        switch (state)
        {
            case "used":
                isActive = false;
                // Appends _used to the current sprite name, so a sprite named box becomes
                // box_used.
                GetComponent<tk2dSprite>().SetSprite(GetComponent<tk2dSprite>().CurrentSprite.name + "_used");
                // Moves the object 20 units left and sets its local y to 0, keeping z.
                this.transform.localPosition = new Vector3(this.transform.localPosition.x - 20f, 0f, this.transform.localPosition.z);
                break;
            case "not_used":
                isActive = true;
                break;
        }

        // The callback is registered on every configure.
        NotificationCenter.getI.addCallback("questCompleted", new NotificationCenter.callback(this.checkIsThisQuest));
    }

    public override void action()
    {
        base.action();
        //проверили - либо выполняем действие, либо активируем зону перехода
        if (!isActive)
            return;
        if (!isChecked)
            return;

        //выполняем какое-то действие
        NotificationCenter.getI.postNotification("showQuest", this);
        clickZone.cursorState = "hand";
    }

    public void questCompleted(object sender_in)
    {
        // A dialog quest drops nothing. A change-man quest drops its held item's identity, a
        // dead-man quest drops a random loot name, and any other quest drops NOTHING.
        if (sender_in is SpecialQuest_PCDialog)
        {

        }
        else
        {
            if (sender_in is SpecialQuest_ChangeMan)
            {
                gameObject.GetComponent<DropGeneragor>().getDrop((sender_in as SpecialQuest_ChangeMan).haveItem.getDataValue("identity"));
            }
            else
            {
                if (sender_in is SpecialQuest_DeadMan)
                {
                    gameObject.GetComponent<DropGeneragor>().getDrop((sender_in as SpecialQuest_DeadMan).randomLoot());
                }
                else
                {
                    gameObject.GetComponent<DropGeneragor>().getDrop("NOTHING");
                }
            }
        }

        // Stored as used, so the next configure shows the used look.
        this.isActive = false;
        this.state = "used";
		checkState();
		
		clickZone.cursorState = "arrow";
    }

    private void checkIsThisQuest(object sender_in)
    {
        //проверяем, что данный объект - тот самый объект, который имел отношение к квесту
        if ((sender_in as MonoBehaviour).name == this.name)
        {
            // Names are compared rather than references, so objects that share a name all handle
            // the same completion.
            this.questCompleted(sender_in);
            // A new delegate for the same method and target compares equal, so this removes the
            // registration made in configurate.
            NotificationCenter.getI.removeCallback("questCompleted", new NotificationCenter.callback(this.checkIsThisQuest));
        }
    }
	
	public override void checkState()
	{
		base.checkState();
		
		switch (state)
        {
            case "used":
                isActive = false;
                GetComponent<tk2dSprite>().SetSprite(GetComponent<tk2dSprite>().CurrentSprite.name + "_used");
				nonActive();
				
				// Here only an object named dead_man is shifted, whereas configurate shifts any
				// used object.
				if(name == "dead_man") {
					this.transform.localPosition = new Vector3(this.transform.localPosition.x - 20f, 0f, this.transform.localPosition.z);
				}
                break;
            case "not_used":
                isActive = true;
                break;
        }
	}
}
