using UnityEngine;

/// <summary>
/// The weapon switcher of the mobile UI: Character takes its current weapon on
/// "weaponChangedByChanger".
/// </summary>
public class WeaponsChanger : MonoBehaviour
{
	public string currentWeaponName = "hands";
}
