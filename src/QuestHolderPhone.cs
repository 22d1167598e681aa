/*
 * A vibrating phone that hands out the next quest of its floor: using it stores used, starts that
 * quest and hides the phone. The vibration sound and animation are switched off on configure and
 * on sleep. They are switched on when the room wakes, but only while the phone is unused. A phone
 * saved as used is hidden from configure onward.
 */
using UnityEngine;

public class QuestHolderPhone : BaseInteractiveComponent
{
    // Use this for initialization
    public override void configurate(DbObject dbObject_in, bool isKnownRoom)
    {
        base.configurate(dbObject_in, isKnownRoom);

        GetComponent<EventSounds>().ReceiveEvent("phone_vibro_off");
        transform.FindChild("anim").gameObject.SetActive(false);

        //изначальное пространство состояний: used -> not_used
        switch (state)
        {
            case "used":
                gameObject.SetActive(false);
                break;
            case "not_used":
                isActive = true;
                break;
        }
    }
	
	protected override void createHoverHighlights () {
		base.createHoverHighlights ();
		
		// After base builds the highlights, the phone moves 2 units along negative z.
		this.transform.position += new Vector3(0f, 0f, -2f);
	}

    /// <summary>
    /// This has no isActive or isChecked check, so every call starts the next quest.
    /// </summary>
    public override void action()
    {
        base.action();

        GetComponent<EventSounds>().ReceiveEvent("phone_vibro_off");

        state = "used";

        QuestsManager.getI.startNextQuest(floorNum);
        gameObject.SetActive(false);
    }

    public override void sleep(bool isSleep_in)
    {
        base.sleep(isSleep_in);
        if (isSleep_in)
        {
            GetComponent<EventSounds>().ReceiveEvent("phone_vibro_off");
            transform.FindChild("anim").gameObject.SetActive(false);
        }
        else
        {
            if (state == "not_used")
            {
                GetComponent<EventSounds>().ReceiveEvent("phone_vibro_on");
                transform.FindChild("anim").gameObject.SetActive(true);
            }
        }
    }
}
