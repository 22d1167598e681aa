using UnityEngine;

/// <summary>
/// The weapon switcher of the PC UI (object "weapons_changer"): shown with the inventory and while
/// enemies are near ("showWeaponsChanger" / "hideWeaponsChanger"), its two fight slots show the
/// hero's fight items with the current weapon selected. A click on a slot takes its weapon and
/// tells "weaponChangedByChanger"; a right click empties the slot.
/// </summary>
public class UI_PC_WeaponsChanger : MonoBehaviour
{
	public string currentWeaponName = "hands";
	public UI_PC_FightingItem firstItem;
	public UI_PC_FightingItem secondItem;

	void Awake()
	{
		NotificationCenter.getI.addCallback("showWeaponsChanger", show);
		NotificationCenter.getI.addCallback("hideWeaponsChanger", hide);
		NotificationCenter.getI.addCallback("refreshWeaponsChanger", refresh);
		foreach (UI_PC_FightingItem item in new[] { firstItem, secondItem })
		{
			item.onClick_evnt += choose;
			item.onRightClick_evnt += empty;
			item.onChanged_evnt += changed;
		}
		// Hidden until shown; the slots wake with it.
		gameObject.SetActive(false);
	}

	void OnDestroy()
	{
		NotificationCenter.getI.removeCallback("showWeaponsChanger", show);
		NotificationCenter.getI.removeCallback("hideWeaponsChanger", hide);
		NotificationCenter.getI.removeCallback("refreshWeaponsChanger", refresh);
	}

	private void show(Object sender_in)
	{
		gameObject.SetActive(true);
		refresh();
	}

	private void hide(Object sender_in)
	{
		gameObject.SetActive(false);
	}

	private void refresh(Object sender_in = null)
	{
		if (!gameObject.activeSelf)
			return;

		CharacterData model = Character.getInstance().model;
		currentWeaponName = model.current_weapon;
		firstItem.setItem(model.fightingItemFirst);
		secondItem.setItem(model.fightingItemSecond);
		firstItem.setSelected(firstItem.currentItem == currentWeaponName);
		secondItem.setSelected(secondItem.currentItem == currentWeaponName);
	}

	private void choose(UI_PC_FightingItem item)
	{
		currentWeaponName = item.currentItem;
		firstItem.setSelected(item == firstItem);
		secondItem.setSelected(item == secondItem);
		NotificationCenter.getI.postNotification("weaponChangedByChanger", this);
	}

	private void empty(UI_PC_FightingItem item)
	{
		item.setItemInInventory(string.Empty);
	}

	private void changed(UI_PC_FightingItem item)
	{
		refresh();
	}
}
