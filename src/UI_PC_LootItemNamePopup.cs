using UnityEngine;

/// <summary>
/// A short popup with the name of loot that reached the bag: it shows over the bag, raised by its
/// correction (several items stack), and goes away after a moment.
/// </summary>
public class UI_PC_LootItemNamePopup : MonoBehaviour
{
	public static float showTime = 2f;

	public static void add(string itemName, float correctionY)
	{
		Transform ui = GameObject.Find("UI").transform;
		GameObject popup = new GameObject("loot_item_name_popup");
		popup.transform.parent = ui;
		Transform bag = ui.FindChild("Bag");
		popup.transform.localPosition = (bag != null ? bag.localPosition : Vector3.zero) + new Vector3(0f, 40f + correctionY, 0f);

		tk2dTextMesh text = popup.AddComponent<tk2dTextMesh>();
		text.text = itemName;
		text.Commit();

		popup.AddComponent<UI_PC_LootItemNamePopup>();
	}

	void Start()
	{
		Invoke("remove", showTime);
	}

	void remove()
	{
		Destroy(gameObject);
	}
}
