using UnityEngine;

/// <summary>
/// The game's own drag-and-drop cursor (object "cursor" of the PC UI). It takes the inventory item
/// reported held, carries its picture with the mouse and, on the release of the left button, hands
/// the drop over: "putUiItem" when it lies over another object of the UI with a collider
/// (itemForPut: an inventory item, "char_info", "trash", a fighting slot), else
/// "inventoryItemUnheld". A held icon that was not used goes back to its slot.
/// </summary>
public class UICursor : MonoBehaviour
{
	public static UICursor cursorInstance;

	public GameObject currentHoldItem;
	public string currentHoldItemName = string.Empty;
	public GameObject itemForPut;

	public tk2dSprite icon;

	void Awake()
	{
		cursorInstance = this;
		icon.gameObject.SetActive(false);
		NotificationCenter.getI.addCallback("inventoryItemHeld", hold);
	}

	private void hold(object sender_in)
	{
		currentHoldItem = sender_in as GameObject;
		UI_PC_InventoryItem item = currentHoldItem.GetComponent<UI_PC_InventoryItem>();
		currentHoldItemName = item.model.getDataValue("identity");
		icon.SetSprite(item.icon.CurrentSprite.name);
		icon.gameObject.SetActive(true);
		followMouse();
	}

	void Update()
	{
		if (currentHoldItem == null)
			return;

		followMouse();
		if (Input.GetMouseButtonUp(0))
			put();
	}

	/// <summary>
	/// The 2D camera shows the world from its position at the screen's lower left corner, one unit a
	/// pixel.
	/// </summary>
	private void followMouse()
	{
		Vector3 origin = tk2dCamera.inst.transform.position;
		transform.position = new Vector3(origin.x + Input.mousePosition.x, origin.y + Input.mousePosition.y, transform.position.z);
	}

	private void put()
	{
		GameObject heldItem = currentHoldItem;
		icon.gameObject.SetActive(false);

		itemForPut = findObjectUnderCursor(transform.root);
		if (itemForPut != null)
			NotificationCenter.getI.postNotification("putUiItem", this);
		else
			NotificationCenter.getI.postNotification("inventoryItemUnheld", this);

		UI_PC_InventoryItem item = heldItem.GetComponent<UI_PC_InventoryItem>();
		if (!item.icon.gameObject.activeSelf)
			item.returnAfterHoldByUICursor(transform.position);

		currentHoldItem = null;
		currentHoldItemName = string.Empty;
		itemForPut = null;
	}

	/// <summary>
	/// The active collider nearest the camera whose box holds the cursor, apart from the held item
	/// and the cursor itself.
	/// </summary>
	private GameObject findObjectUnderCursor(Transform parent)
	{
		GameObject found = null;
		foreach (Transform child in parent)
		{
			if (!child.gameObject.activeInHierarchy || child.gameObject == currentHoldItem || child == transform)
				continue;

			GameObject candidate = findObjectUnderCursor(child);
			BoxCollider box = child.GetComponent<BoxCollider>();
			if (candidate == null && box != null && box.enabled && isUnderCursor(box))
				candidate = child.gameObject;

			if (candidate != null && (found == null || candidate.transform.position.z < found.transform.position.z))
				found = candidate;
		}
		return found;
	}

	private bool isUnderCursor(BoxCollider box)
	{
		Vector3 scale = box.transform.lossyScale;
		Vector3 center = box.transform.position + Vector3.Scale(scale, box.center);
		Vector3 size = Vector3.Scale(scale, box.size);
		return Mathf.Abs(transform.position.x - center.x) <= Mathf.Abs(size.x) / 2f
			&& Mathf.Abs(transform.position.y - center.y) <= Mathf.Abs(size.y) / 2f;
	}
}
