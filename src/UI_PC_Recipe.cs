/*
 * One recipe icon in the crafting grid; configurate must run before anything else. It stores the
 * recipe record, sets the sprite, reads the need_home flag and the item config, and hooks hover
 * events on the tk2dUIItem of this object. Upgrade recipes go through configurateVip, which
 * reports whether the upgrade is already at its top level. Hovering picks a panel in
 * checkDescription, fills it through the method that matches the item type and highlights the
 * icon. Hovering out hides the panel and drops the highlight unless the owner marked the icon as
 * clicked. A mouse press raises onDown_evnt.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UI_PC_Recipe : MonoBehaviour
{
	public tk2dSprite icon;
	public GameObject selected;
	public GameObject needHomeIcon;
	public GameObject vipIndicator;
	private GameObject itemInfo;
	private tk2dTextMesh itemName;
	private tk2dTextMesh itemDescription;
	private tk2dTextMesh descriptionItemSkills;
	private tk2dTextMesh descriptionDescription;
	private tk2dUIItem detector;
	/// <summary>
	/// True only when need_home reads exactly "True".
	/// </summary>
	public bool isNeedHome;
	public event Action<UI_PC_Recipe> onDown_evnt;
	public event Action<UI_PC_Recipe> destroyMe_evnt;
	private bool isSelected;
	/// <summary>
	/// Set by the owning list; keeps the highlight after the pointer leaves.
	/// </summary>
	public bool isClicked;
	private DbObject data;
	/// <summary>
	/// Item config keyed by the recipe's result_identity, read on each hover.
	/// </summary>
	private Dictionary<string,string> currentItemConfig;
	private bool isUnknown;

	/// <summary>
	/// Returns true only for an upgrade already at its top level, which the caller then destroys.
	/// Every other recipe returns false.
	/// </summary>
	public bool configurate (DbObject data_in, bool isUnknown_in, bool isAvailableForPreparedItems = true)
	{
		bool isVipUpgrade = false;
		isUnknown = isUnknown_in;
		data = data_in;
		icon.SetSprite (data.getDataValue ("result_identity"));
		isNeedHome = (data.getDataValue ("need_home") == "True") ? true : false;
		currentItemConfig = InventoryItemsConfigsBase.getI.getConfigForItem (data.getDataValue ("result_identity"));


		detector = GetComponent<tk2dUIItem> ();
		detector.OnHoverOver += onHoverOver;
		detector.OnHoverOut += onHoverOut;

		// The upgrade check comes first, so an upgrade recipe never takes the unknown look even
		// when isUnknown is set. Unknown recipes lose their collider, which stops clicks, and show
		// the "unknown" child instead of the icon. Known recipes that cannot be made now are
		// tinted gray.
		if (data.getDataValue ("category") == "upgrades") {
			isVipUpgrade = configurateVip (isAvailableForPreparedItems);
		} else if (isUnknown) {
			GetComponent<BoxCollider>().enabled = false;
			needHomeIcon.SetActive (false);
			icon.gameObject.SetActive (false);
			transform.FindChild ("unknown").gameObject.SetActive (true);
		} else if (!isAvailableForPreparedItems) {
			icon.color = new Color(90.0f/255.0f,90.0f/255.0f, 90.0f/255.0f);
		}
		// Called directly so the house icon matches the current floor right after setup; Unity
		// also calls it on every later enable.
		OnEnable ();
		return isVipUpgrade;
	}

	private void OnEnable ()
	{
		// The house icon appears only for a known recipe that needs home while the character's
		// floor is not "Home".
		if (isNeedHome && Character.getInstance ().model.floor_name != "Home" && !isUnknown) {
			needHomeIcon.SetActive (true);
		} else {
			needHomeIcon.SetActive (false);
		}
	}

	/// <summary>
	/// Example: a max level of 3 gives maxLevel 2. A next level of 3 returns true. A next level of
	/// 1 shows sprite "vip_recipe_1_2" and returns false.
	/// </summary>
	private bool configurateVip (bool isAvailableForPreparedItems)
	{
		string upgradeName = VipUpgradesManager.getI.getUpgradeNameByRecipeIdentity (data.getDataValue ("result_identity"));
		int currentLevel = VipUpgradesManager.getI.getNextLevelByUpgradeName (upgradeName);
		int maxLevel = VipUpgradesManager.getI.getMaxLevelByUpgradeName (upgradeName) - 1;

		if (currentLevel > maxLevel) {
			return true;
		}

		if (!isAvailableForPreparedItems) {
			icon.color = new Color(90.0f/255.0f,90.0f/255.0f, 90.0f/255.0f);
		}

		vipIndicator.SetActive (true);
		vipIndicator.GetComponent<tk2dSprite> ().SetSprite ("vip_recipe_" + currentLevel + "_" + maxLevel);
		return false;
	}

	/// <summary>
	/// Both panels are switched off first, so only one can show. The small panel is used when the
	/// description is empty or the item is named maniac_photo, otherwise the big one. Only the big
	/// panel sets descriptionDescription.
	/// </summary>
	private void checkDescription ()
	{
		string description = currentItemConfig ["description"].ToString ();
		transform.FindChild ("item_info_big").gameObject.SetActive (false);
		transform.FindChild ("item_info").gameObject.SetActive (false);

		if (description == string.Empty || currentItemConfig ["name"].ToString () == "maniac_photo") {
			itemInfo = transform.FindChild ("item_info").gameObject;
		} else {
			itemInfo = transform.FindChild ("item_info_big").gameObject;
			descriptionDescription = itemInfo.transform.FindChild ("info_content").FindChild ("item_description").GetComponent<tk2dTextMesh> ();
		}

		if (itemInfo.name == "item_info") {
			itemInfo.transform.FindChild ("info_content").FindChild ("half_damage").gameObject.SetActive (false);
		}
		
		itemDescription = itemInfo.transform.FindChild ("info_content").FindChild ("item_param").GetComponent<tk2dTextMesh> ();
		descriptionItemSkills = itemInfo.transform.FindChild ("info_content").FindChild ("item_skills").GetComponent<tk2dTextMesh> ();
		itemName = itemInfo.transform.FindChild ("info_content").FindChild ("name_txt").GetComponent<tk2dTextMesh> ();
	}

	public DbObject getData ()
	{
		return data;
	}

	private void onHoverOver ()
	{
		showItemInfo ();
		setSelected (true);
	}

	private void onHoverOut ()
	{
		hideItemInfo ();
		if (!isClicked) {
			setSelected (false);
		}
	}

	/// <summary>
	/// Re-runs checkDescription on every hover and hides the param and skills lines. The type
	/// method turns back on what it needs; types other than the four handled show only the name.
	/// </summary>
	private void showItemInfo ()
	{
		checkDescription ();
		itemInfo.SetActive (true);
		itemName.text = LanguageManager.Instance.GetTextValue ("InventoryItemName: " + currentItemConfig ["display_name"].ToString ());
		itemName.Commit ();
		string descriptionText = currentItemConfig ["description"].ToString ();
		if (itemInfo.name == "item_info") {
			itemInfo.transform.FindChild ("info_content").FindChild ("half_damage").gameObject.SetActive (false);
			itemInfo.transform.FindChild ("info_content").FindChild ("bonus").gameObject.SetActive (false);
		}
		itemDescription.gameObject.SetActive (false);
		descriptionItemSkills.gameObject.SetActive (false);

		switch (currentItemConfig ["type"].ToString ()) {
			case "weapon":
				showWeaponInfo (descriptionText);
				break;
			case "food":
				showFoodInfo (descriptionText);
				break;
			case "medical":
				showMedicalInfo (descriptionText);
				break;
			case "upgrades":
				showUpgradeInfo (descriptionText);
				break;
		}
	}

	/// <summary>
	/// The damage range is parsed as floats. Skills list only non-zero values: dex 2, str 0, spd 1
	/// gives "dex(2) spd(1)". If skill_condition is false, both lines turn red and the small panel
	/// shows half_damage; if it is true, the small panel shows the bonus with a "+" prefix.
	/// </summary>
	private void showWeaponInfo (string descriptionText)
	{
		Dictionary<string,string> weaponMod = WeaponsChecker.getI.getDamageForWeapon (currentItemConfig ["name"]);
	
		itemDescription.gameObject.SetActive (true);
		itemDescription.text = LanguageManager.Instance.GetTextValue ("Damage") + ": " + float.Parse (weaponMod ["base_damage_min"]) + " - " + float.Parse (weaponMod ["base_damage_max"]);

		descriptionItemSkills.gameObject.SetActive (true);
		descriptionItemSkills.text = LanguageManager.Instance.GetTextValue ("Skills") + ": ";
		descriptionItemSkills.text += (currentItemConfig ["dex"].ToString () != "0") ? "dex(" + currentItemConfig ["dex"] + ") " : string.Empty;
		descriptionItemSkills.text += (currentItemConfig ["str"].ToString () != "0")	? "str(" + currentItemConfig ["str"] + ") " : string.Empty;
		descriptionItemSkills.text += (currentItemConfig ["spd"].ToString () != "0")	? "spd(" + currentItemConfig ["spd"] + ")" : string.Empty;

		if (Convert.ToBoolean (weaponMod ["skill_condition"])) {
			descriptionItemSkills.color = new Color (43.0f / 255.0f, 138.0f / 255.0f, 155.0f / 255.0f);

			itemDescription.color = new Color (235.0f / 255.0f, 227.0f / 255.0f, 191.0f / 255.0f);
		} else {
			descriptionItemSkills.color = new Color (0.773f, 0.212f, 0.212f);
			itemDescription.color = descriptionItemSkills.color;
		}
		descriptionItemSkills.Commit ();
		itemDescription.Commit ();

		if (!Convert.ToBoolean (weaponMod ["skill_condition"])) {
			if (itemInfo.name == "item_info") {
				itemInfo.transform.FindChild ("info_content").FindChild ("half_damage").gameObject.SetActive (true);
			}
		} else {
			if (itemInfo.name == "item_info") {
				itemInfo.transform.FindChild ("info_content").FindChild ("bonus").gameObject.SetActive (true);
				tk2dTextMesh bonusTxt = itemInfo.transform.FindChild ("info_content").FindChild ("bonus")
												.FindChild ("TextMesh0").GetComponent<tk2dTextMesh> ();
				bonusTxt.text = "+" + weaponMod ["bonus"];
				bonusTxt.Commit ();
			}
		}

		// The description line is written only when a description exists.
		if (descriptionText != string.Empty) {
			descriptionDescription.text = LanguageManager.Instance.GetTextValue ("InventoryItemDescription: " + descriptionText);
			descriptionDescription.Commit ();
		}
	}

	/// <summary>
	/// A description containing "bad" turns red. Its "XXX" placeholder becomes "10" and the text
	/// gets "50" in front of it.
	/// </summary>
	private void showFoodInfo (string descriptionText)
	{
		itemDescription.gameObject.SetActive (true);
		itemDescription.text = LanguageManager.Instance.GetTextValue ("Hunger") + ": " + currentItemConfig ["energy"];
		itemDescription.Commit ();

		if (descriptionText != string.Empty) {
			if (descriptionText.Contains ("bad")) {
				descriptionDescription.color = new Color (197.0f / 255.0f, 54.0f / 255.0f, 54.0f / 255.0f);
				descriptionDescription.text = 50 + (LanguageManager.Instance.GetTextValue ("InventoryItemDescription: " + descriptionText).Replace ("XXX", "10"));
			} else {
				descriptionDescription.text = LanguageManager.Instance.GetTextValue ("InventoryItemDescription: " + descriptionText);
			}
			descriptionDescription.Commit ();
		}
	}

	/// <summary>
	/// The health value goes on the param line and the description is shown in green.
	/// </summary>
	private void showMedicalInfo (string descriptionText)
	{
		itemDescription.gameObject.SetActive (true);
		itemDescription.text = LanguageManager.Instance.GetTextValue ("Health") + ": " + currentItemConfig ["health"];
		itemDescription.Commit ();

		if (descriptionText != string.Empty) {
			descriptionDescription.color = new Color (120.0f / 255.0f, 195.0f / 255.0f, 120.0f / 255.0f);
			descriptionDescription.text = LanguageManager.Instance.GetTextValue ("InventoryItemDescription: " + descriptionText);
			descriptionDescription.Commit ();
		}
	}

	/// <summary>
	/// Upgrades show no stat line, only the green description when it is present.
	/// </summary>
	private void showUpgradeInfo (string descriptionText)
	{
		if (descriptionText != string.Empty) {
			descriptionDescription.color = new Color (120.0f / 255.0f, 195.0f / 255.0f, 120.0f / 255.0f);
			descriptionDescription.text = LanguageManager.Instance.GetTextValue ("InventoryItemDescription: " + descriptionText);
			descriptionDescription.Commit ();
		}
	}

	/// <summary>
	/// itemInfo is null until the first hover, so a hover-out before that does nothing.
	/// </summary>
	private void hideItemInfo ()
	{
		if (itemInfo != null) {
			itemInfo.SetActive (false);
		}
	}

	/// <summary>
	/// Unity sends this only through the collider, so unknown recipes, whose collider is disabled,
	/// never raise it.
	/// </summary>
	void OnMouseDown ()
	{
		if (onDown_evnt != null) {
			onDown_evnt (this);
		}
	}

	/// <summary>
	/// The highlight object is optional; without it only the flag changes.
	/// </summary>
	public void setSelected (bool isSelected_in)
	{
		isSelected = isSelected_in;
		if (selected != null) {
			selected.SetActive (isSelected);
		}
	}
}
