/*
 * A vending machine that takes one coin and drops a random item from a pool chosen by its sprite
 * name: medic, food or tech. action checks for a coin and either speaks a phrase or posts a
 * confirmation menu. Pay, called once the purchase is confirmed, removes the coin, records it as
 * lost and generates the drop.
 */
using System;
using UnityEngine;

public class TradingMachine : BaseInteractiveComponent
{
    protected override void Awake()
    {
        base.Awake();

        // Set in Awake, so the value is present before any use.
        needItemName = "coin";
    }

    public override void action()
    {
        base.action();
        //проверили - либо выполняем действие, либо активируем зону перехода
        if (!isChecked)
            return;

        if (!isActive)
            return;

		clickZone.cursorState = "hand";
		
        if (Character.getInstance().model.checkInventoryContainsItem("coin") == -1)
        {
            Character.getInstance().talker.talk("COINS_PHRASE", 4f, true);
        }
        else
        {
            NotificationCenter.getI.postNotification("uiShowTradingMachineSureMenu", this);
        }
    }

    public void Pay()
    {
        string itemStr = string.Empty;
        // The three checks are independent, so a name containing several keywords ends with the
        // pool of the last match.
        if (GetComponent<tk2dSprite>().CurrentSprite.name.Contains("medic"))
        {
            string[] propertiesArray = { "small_med", "bandage", "anesthetic", "antibiotics" };
            System.Random random = new System.Random();

            // Next excludes its upper bound, so every pool entry can come up.
            int desireID = random.Next(0, propertiesArray.Length);
            itemStr = propertiesArray[desireID];
        }
        if (GetComponent<tk2dSprite>().CurrentSprite.name.Contains("food"))
        {
            string[] propertiesArray = { "water", "chocolate", "cola", "nut", "milk", "overdue_milk" };
            System.Random random = new System.Random();

            int desireID = random.Next(0, propertiesArray.Length);
            itemStr = propertiesArray[desireID];
        }
        if (GetComponent<tk2dSprite>().CurrentSprite.name.Contains("tech"))
        {
            string[] propertiesArray = { "glue", "scotch", "rag", "mechanism" };
            System.Random random = new System.Random();

            int desireID = random.Next(0, propertiesArray.Length);
            itemStr = propertiesArray[desireID];
        }

        // Exactly one coin is removed per payment.
        Character.getInstance().model.removeInventoryItem("coin");
        Character.getInstance().addLostItemInfo("coin");
        gameObject.GetComponent<DropGeneragor>().getDrop(itemStr);
    }
}
