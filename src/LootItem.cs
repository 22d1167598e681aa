/*
 * Animates a picked-up item. After a delay it rises above its start, then flies to the inventory
 * bag, or to the dictaphone icon for a tape, growing as it goes, and finally destroys itself. The
 * coroutines are started by their string names. On arrival an ordinary item shows its name popup,
 * and a tape asks the dictaphone to play its last record.
 */
using System.Collections;
using UnityEngine;

public class LootItem : MonoBehaviour
{
    public string itemName;
    public float correctionY;
    public bool isTape = false;
    private Object lootItemNamePopupPrefab;
    /// <summary>
    /// Uses a default delay of 0.7 seconds.
    /// </summary>
    public void take()
    {
        StartCoroutine("popUpAction", 0.7f);
    }
    public void take(float delay)
    {
        StartCoroutine("popUpAction", delay);
    }

    #region animation
    // --------------------------------------------------------------------------------
    private float popupTime = 0.5f;
    private float gotoBagTime = 0.5f;
    private IEnumerator popUpAction(float inTime)
    {
        yield return new WaitForSeconds(inTime);
        Vector3 targetPoint = transform.position + 100 * Vector3.up;
        // The rise is always 100 units, so with popupTime at 0.5 the speed is 200 units per
        // second.
        float speed = Vector3.Distance(targetPoint, transform.position) / popupTime;
        // MoveTowards lands exactly on the target, so an exact zero distance ends the loop.
        while (Vector3.Distance(transform.position, targetPoint) != 0)
        {
            transform.position = Vector3.MoveTowards(transform.position, targetPoint, Time.deltaTime * speed);
            // Yielding a float makes the coroutine wait one frame; the value itself is not used as
            // a wait time.
            yield return Time.deltaTime;
        }
        StartCoroutine("gotoBagAction");
    }
    private IEnumerator gotoBagAction()
    {
        Vector3 targetPoint = transform.parent.FindChild("Bag").position;
        if (isTape)
        {
            targetPoint = transform.parent.FindChild("CharacterInfo").FindChild("dictapone_controller").FindChild("icon").position;
        }
        // Speed is the distance divided by gotoBagTime, times 1.5, so the flight takes about a
        // third of a second whatever the distance.
        float speed = Vector3.Distance(targetPoint, transform.position) / gotoBagTime * 1.5f;
        // At a targetFrameRate of 60 this is (1 / 0.5) / 60 / 2, about 0.017 scale per second.
        float scaleSpeed = (1 / gotoBagTime) / Application.targetFrameRate / 2;
        // The flight stops within one unit of the target rather than at exact zero.
        while (Vector3.Distance(transform.position, targetPoint) > 1.0f)
		{
            transform.position = Vector3.MoveTowards(transform.position, targetPoint, Time.deltaTime * speed);
            transform.localScale += new Vector3(scaleSpeed * Time.deltaTime, scaleSpeed * Time.deltaTime);
            yield return Time.deltaTime;
		}
        if (!isTape)
        {
            UI_PC_LootItemNamePopup.add(itemName, correctionY);
            // When the livestream is connected and the UI is modal, the inventory is laid out
            // again and the craft slots are cleared.
            if (LivestreamGlobal.getI.isConnected && GameObject.Find("UI").GetComponent<GameUI_PC>()._isModal)
            {
                NotificationCenter.getI.postNotification("inventoryLayoutItems", this);
                NotificationCenter.getI.postNotification("clearCraftSlots", this);
            }
        }
        else
        {
            NotificationCenter.getI.postNotification("uiDictaphonePlayLast", this);
        }
        Destroy(gameObject);
    }
    #endregion
}
