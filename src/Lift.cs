/*
 * Controls one elevator door. Each frame it decides whether the player can use the lift. A click
 * either speaks a phrase explaining why the door cannot open, or opens it and asks for the lift
 * menu half a second later. Whether the lift works comes from LiftsManager through refresh, which
 * the shield and this class also call. Every lift listens for closeLiftMenu, so each one resets
 * its opened flag. It then plays the closing animation, or, if the character has left this floor,
 * fires the hall trigger's exit handler.
 */
using UnityEngine;
using System.Collections;

public class Lift : MonoBehaviour
{
    public bool isVip = false;
    /// <summary>
    /// 100 marks a lift with no floor number, and refresh then leaves its state unchanged.
    /// </summary>
    public int floorNum = 100;
    public GameObject hoverImage;
    public GameObject brokenImage;
    public SkeletonAnimation graphix;
	public UI_PC_ClickZone clickZone;
    /// <summary>
    /// Set only when the lift is disabled; true means the cause is missing power rather than
    /// damage.
    /// </summary>
    bool byElectricity = false;
    public bool isLockedByEnemy = false;

    bool isEnabled = true;
    bool isActive = false;
    bool isOpened = false;

    BoxCollider collider=null;

    Character _character=null;
    private Character character
    {
        get
        {
            // The character is looked up once and then cached.
            if (_character == null) _character = Character.getInstance();
            return _character;
        }
    }

    //инициализация
    void Start()
    {
        hoverImage.gameObject.SetActive(false);

        tk2dUIItem tempTk2DUIItem = gameObject.GetComponent<tk2dUIItem>();
        tempTk2DUIItem.OnHoverOver += this.onHoverOver;
        tempTk2DUIItem.OnHoverOut += this.onHoverOut;
        tempTk2DUIItem.OnDown += this.onClicked;

        NotificationCenter.getI.addCallback("closeLiftMenu", new NotificationCenter.callback(this.liftMenuClosed));
        this.refresh();
    }
    #region clickzone
    // --------------------------------------------------------------------------------
    protected virtual void onHoverOver()
    {
        // No hover highlight is shown during a fight, while aiming, or while the character is not
        // idle.
        if(!character.fightingManager.fightingIsBegin && !character.isReadyForAttack && character.State == Character.ActionState.idle)
        {
            hoverImage.gameObject.SetActive(true);
        }
    }
    protected virtual void onHoverOut()
    {
        hoverImage.gameObject.SetActive(false);
    }
    #endregion

    // Update is called once per frame
    void Update()
    {
		if(character.fightingManager.fightingIsBegin || character.isReadyForAttack)
		{
			clickZone.cursorState = "arrow";
            this.onHoverOut();
		} else {
			clickZone.cursorState = "hand";
		}
		
        // The lift is usable only on the character's floor, from the center room or anywhere on
        // Home, while the character stands still, and while the lift's menu is not open.
        this.isActive = ((transform.parent).name == character.model.floor_name) && (character.model.room_name == "room_center" || character.model.floor_name == "Home") && (!character.pathfinder.isMoving) && !isOpened;
        // A lift without power stays clickable so the click can explain the electricity problem;
        // only a damaged lift is switched off here.
        if (!this.isEnabled && !byElectricity)
            isActive = false;
        clickZone.isActive = isActive;

        // The collider follows isActive, so an inactive lift cannot be hit by pointer events.
        if (collider == null) collider = GetComponent<BoxCollider>();
        collider.enabled = isActive;

        //когда состояние меняется на неактивное, дезактивируем зону
        if (!isActive)
        {
            hoverImage.gameObject.SetActive(false);
        }
    }
    #region interactive
    // --------------------------------------------------------------------------------
    private void onClicked()
    {
        if (character.fightingManager.fightingIsBegin || character.isReadyForAttack) return;
        //проверяем корректность состояний
        this.refresh();

        // The checks run in this order: VIP card, then power or damage, then the monster lock. The
        // first check that fails speaks its phrase and leaves the door shut.
        if (character.model.checkInventoryContainsItem("vip_card") == - 1 && isVip)
        {
            character.talker.talk("VIP_CARD_PHRASE", 4f, true);
            return;
        }
        if (!this.isEnabled)
        {
            if (byElectricity)
                Character.getInstance().talker.talk("ELECTRICITY_PROBLEM_PHRASE", 4f, true);
            else
                Character.getInstance().talker.talk("elevator_is_broken", 4f, true);
            return;
        }
        if (isLockedByEnemy)
        {
            character.talker.talk("MONSTER_STOPPER_PHRASE", 4f, true);
            return;
        }

        // Set before the menu opens, so Update keeps the lift inactive until closeLiftMenu
        // arrives.
        isOpened = true;

        Character.getInstance().isLockedForMoving = true;

		graphix.AnimationName ="open";
        graphix.Reset();

        // The delay lets the open animation play before the menu appears.
        Invoke("showLiftMenu", 0.5f);

        GetComponent<EventSounds>().ReceiveEvent("lift_open");
    }

    private void showLiftMenu()
    {
        NotificationCenter.getI.postNotification("showLiftMenu", this);
    }

    private void liftMenuClosed(object sender_in)
    {
        isOpened = false;
        // If the character is still on this floor, the menu was closed without travelling.
        if (character.model.floor_name == transform.parent.name)
        {
            graphix.AnimationName = "close";
            graphix.Reset();

            GetComponent<EventSounds>().ReceiveEvent("lift_close");
        }else{
			if(transform.parent.FindChild("hall_trigger")!=null)
                transform.parent.FindChild("hall_trigger").GetComponent<RoomTrigger>().triggerExitHandler();
		}
    }
    
    /// <summary>
    /// Posts liftIteration before closeLiftMenu, so listeners see the iteration before every lift
    /// resets.
    /// </summary>
    private void close()
    {
        NotificationCenter.getI.postNotification("liftIteration", this);
        NotificationCenter.getI.postNotification("closeLiftMenu", this);
    }
    #endregion

    public void refresh()
    {
        if (floorNum == 100)
            return;
        // The returned table carries is_enabled and, when that is false, by_electricity.
        Hashtable ht = LiftsManager.getI.checkLiftIsEnabled(floorNum);
        if ((bool)ht["is_enabled"])
        {
            isEnabled = true;
        }
        else
        {
            byElectricity = (bool)ht["by_electricity"];
            isEnabled = false;
            // A damaged lift has the hover and click handlers from Start unhooked, gets an arrow
            // cursor and shows the broken image.
            if(!byElectricity)
            {
                tk2dUIItem tempTk2DUIItem = gameObject.GetComponent<tk2dUIItem>();
                tempTk2DUIItem.OnHoverOver -= this.onHoverOver;
                tempTk2DUIItem.OnHoverOut -= this.onHoverOut;
                tempTk2DUIItem.OnDown -= this.onClicked;
                clickZone.cursorState = "arrow";
                brokenImage.gameObject.SetActive(true);
            }
        }
    }
}
