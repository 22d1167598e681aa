using UnityEngine;

/// <summary>
/// The weapon switcher of the PC UI: shown while enemies are near ("showWeaponsChanger" /
/// "hideWeaponsChanger"), it offers the hero's two fight slots; a click on a slot takes its weapon
/// and tells "weaponChangedByChanger".
/// </summary>
public class UI_PC_WeaponsChanger : MonoBehaviour
{
	public string currentWeaponName = "hands";
	public tk2dUIItem firstSlotButton;
	public tk2dUIItem secondSlotButton;
	public tk2dTextMesh firstSlotText;
	public tk2dTextMesh secondSlotText;

	void Awake()
	{
		NotificationCenter.getI.addCallback("showWeaponsChanger", show);
		NotificationCenter.getI.addCallback("hideWeaponsChanger", hide);
		NotificationCenter.getI.addCallback("refreshWeaponsChanger", refresh);
		if (firstSlotButton != null)
			firstSlotButton.OnClick += chooseFirst;
		if (secondSlotButton != null)
			secondSlotButton.OnClick += chooseSecond;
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
		if (Character.getInstance() == null)
			return;

		CharacterData model = Character.getInstance().model;
		currentWeaponName = model.current_weapon;
		setText(firstSlotText, model.fightingItemFirst);
		setText(secondSlotText, model.fightingItemSecond);
	}

	private void setText(tk2dTextMesh text, string value)
	{
		if (text == null)
			return;
		text.text = value;
		text.Commit();
	}

	public void chooseFirst()
	{
		choose(Character.getInstance().model.fightingItemFirst);
	}

	public void chooseSecond()
	{
		choose(Character.getInstance().model.fightingItemSecond);
	}

	private void choose(string weaponName)
	{
		if (weaponName == string.Empty || weaponName == currentWeaponName)
			return;

		currentWeaponName = weaponName;
		NotificationCenter.getI.postNotification("weaponChangedByChanger", this);
	}
}
