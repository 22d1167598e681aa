/*
 * One fighting-item slot in the weapons UI. It shows an item's icon, localized name and stats,
 * marks half damage or a bonus, and shows a selected frame or an empty placeholder. setItem
 * accepts only weapons or empty, writes the item to the character's first or second fighting slot
 * according to this object's name, and redraws. setItemInInventory does the same and then raises
 * onChanged_evnt. A left press on a filled, unselected slot raises onClick_evnt, and a right
 * release over it raises onRightClick_evnt.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_PC_FightingItem : MonoBehaviour 
{
	public bool isSelected;

	public event System.Action<UI_PC_FightingItem> onClick_evnt;
	public event System.Action<UI_PC_FightingItem> onRightClick_evnt;
	public event System.Action<UI_PC_FightingItem> onChanged_evnt;

	public string currentItem = string.Empty;
	public string itemType = string.Empty;

	private tk2dSprite itemIcon;
	private tk2dTextMesh itemName;
	private tk2dTextMesh itemDescription;
	private GameObject selected;
	private GameObject notSetImage;
	private GameObject plus;
	//------------------------------------------------------------------------------------------------------------------------------------------
	private void Awake()
	{
		// Most children are looked up once here by name. half_damage and bonus are instead found
		// on each use.
		itemIcon = transform.FindChild("icon").GetComponent<tk2dSprite>();
		itemName = transform.FindChild("name_txt").GetComponent<tk2dTextMesh>();
		itemDescription = transform.FindChild("description_txt").GetComponent<tk2dTextMesh>();
		selected = transform.FindChild("selected").gameObject;
		notSetImage = transform.FindChild("not_set_img").gameObject;
		plus = transform.FindChild("plus").gameObject;
	}
	//------------------------------------------------------------------------------------------------------------------------------------------
	public void clear()
	{
		// Leaves only the not-set image visible. The plus marker is left as it is.
		transform.FindChild("half_damage").gameObject.SetActive(false);
		transform.FindChild("bonus").gameObject.SetActive(false);
		itemIcon.gameObject.SetActive(false);
		itemName.gameObject.SetActive(false);
		itemDescription.gameObject.SetActive(false);
		selected.gameObject.SetActive(false);
		notSetImage.gameObject.SetActive(true);
	}
	//------------------------------------------------------------------------------------------------------------------------------------------
	public void setItem(string itemName_in)
	{
		if(itemName_in == string.Empty)
		{
			currentItem = string.Empty;
			itemType = string.Empty;
		}
		else
		{
			// A non-weapon item is ignored: the method returns before touching currentItem, the
			// character model or the display.
			Dictionary<string,string> config = InventoryItemsConfigsBase.getI.getConfigForItem(itemName_in);
			
			string type = config["type"];
			
			if(type != "weapon")
			   return;

			itemType = type;
			currentItem = itemName_in;
		}
		//базово JSON только для инвентаря, здесь указали вручную в каждом айтеме первый и второй айтем.
		if(this.name.Contains("1"))
		   Character.getInstance().model.fightingItemFirst = currentItem;
		// A name containing both digits writes both slots. A name with neither writes no slot but
		// still redraws. An empty item clears the slot.
		if(this.name.Contains("2"))
		   Character.getInstance().model.fightingItemSecond = currentItem;
		refresh();
	}
	//------------------------------------------------------------------------------------------------------------------------------------------
	public void setItemInInventory(string itemName_in)
	{
		setItem(itemName_in);

		// Only this path raises onChanged_evnt; calling setItem directly is silent.
		if(onChanged_evnt != null)
		   onChanged_evnt(this);
	}
	//------------------------------------------------------------------------------------------------------------------------------------------
	public void refresh()
	{
		if(currentItem != string.Empty)
		{
			itemIcon.gameObject.SetActive(true);
			itemIcon.SetSprite(currentItem);
			refreshDescription();
			notSetImage.gameObject.SetActive(false);

			if(isSelected)
				selected.gameObject.SetActive(true);
			else
				selected.gameObject.SetActive(false);

		}
		else
		{
			clear ();
		}
	}
	//------------------------------------------------------------------------------------------------------------------------------------------
	private void refreshDescription()
	{
		// display_name is localized through the InventoryItemName: prefix, and type picks the
		// stats line below.
		Dictionary<string,string> itemConfig = InventoryItemsConfigsBase.getI.getConfigForItem(currentItem);

		//name
		itemName.gameObject.SetActive(true);
		itemName.text = LanguageManager.Instance.GetTextValue("InventoryItemName: "+itemConfig["display_name"]);
		itemName.Commit();


		//damage
		transform.FindChild("half_damage").gameObject.SetActive(false);
		transform.FindChild("bonus").gameObject.SetActive(false);
		itemDescription.gameObject.SetActive(true);
		switch(itemConfig["type"])
		{
			case "weapon":
				Dictionary<string,string> weaponConfig = WeaponsChecker.getI.getDamageForWeapon(currentItem);
				// Both bounds are parsed to float before printing, so "3" and "7.5" give Damage: 3
				// - 7.5.
				itemDescription.text = LanguageManager.Instance.GetTextValue("Damage") + ": " + float.Parse(weaponConfig["damage_min"]) + " - " + float.Parse(weaponConfig["damage_max"]);
				itemDescription.Commit();
				// If the skill condition is false, half_damage shows and any bonus is ignored.
				// Otherwise a bonus other than the string 0 shows as, for example, +2.
				if(!System.Convert.ToBoolean(weaponConfig["skill_condition"]))
				{
					transform.FindChild("half_damage").gameObject.SetActive(true);
				}
				else if(weaponConfig["bonus"]!="0")
				{
					transform.FindChild("bonus").gameObject.SetActive(true);
					tk2dTextMesh textMeshBonus = transform.FindChild("bonus").FindChild("TextMesh0").GetComponent<tk2dTextMesh>();
					textMeshBonus.text = "+"+weaponConfig["bonus"];
					textMeshBonus.Commit();
				}
				break;
			
			case "food":
				// Food and medical items show their raw config value after a localized label, with
				// no parsing.
				itemDescription.text = LanguageManager.Instance.GetTextValue("Hunger") + ": " + itemConfig["energy"];
				itemDescription.Commit();
				break;
			
			case "medical":
				 itemDescription.text = LanguageManager.Instance.GetTextValue("Health") + ": " + itemConfig["health"]; 
				itemDescription.Commit();
				break;
		}
	}
	//------------------------------------------------------------------------------------------------------------------------------------------
	public void setSelected(bool isSelected_in)
	{
		isSelected = isSelected_in;
		refresh();
	}
	//------------------------------------------------------------------------------------------------------------------------------------------
	private void OnMouseDown()
	{
		// An empty or already selected slot raises no click, so clicking the current selection
		// fires nothing.
		if(currentItem == string.Empty || isSelected)
			return;
		
		if(onClick_evnt != null)
			onClick_evnt(this);
	}
	//------------------------------------------------------------------------------------------------------------------------------------------
	private void OnMouseOver()
	{
		// OnMouseOver runs every frame the cursor is over the collider, and these checks catch the
		// release frame. A left release reaches onMouseUp, but only the right button raises an
		// event there.
		if(Input.GetMouseButtonUp(1) || Input.GetMouseButtonUp(0))
			onMouseUp();
		
	}
	//------------------------------------------------------------------------------------------------------------------------------------------
	private void onMouseUp()
	{
		if(Input.GetMouseButtonUp(1) && onRightClick_evnt != null)
			onRightClick_evnt(this);
		
	}
	//------------------------------------------------------------------------------------------------------------------------------------------
	public void showPlus()
	{
		itemIcon.gameObject.SetActive(false);
		itemName.gameObject.SetActive(false);
		itemDescription.gameObject.SetActive(false);
		selected.gameObject.SetActive(false);
		notSetImage.gameObject.SetActive(false);
		transform.FindChild("half_damage").gameObject.SetActive(false);
		transform.FindChild("bonus").gameObject.SetActive(false);
		
		
		// Neither clear nor refresh hides plus; only hidePlus does, before redrawing.
		plus.SetActive(true);
	}
	//------------------------------------------------------------------------------------------------------------------------------------------
	public void hidePlus()
	{
		plus.SetActive(false);
		refresh();
	}

}
