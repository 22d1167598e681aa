using UnityEngine;

/// <summary>
/// The weapon switcher outside the PC UI: chooses between the two fight slots of the hero and
/// tells "weaponChangedByChanger".
/// </summary>
public class WeaponsChanger : MonoBehaviour
{
	public string currentWeaponName = "hands";

	public void changeWeapon()
	{
		CharacterData model = Character.getInstance().model;
		string next = currentWeaponName == model.fightingItemFirst ? model.fightingItemSecond : model.fightingItemFirst;
		if (next == string.Empty)
			return;

		currentWeaponName = next;
		NotificationCenter.getI.postNotification("weaponChangedByChanger", this);
	}
}
