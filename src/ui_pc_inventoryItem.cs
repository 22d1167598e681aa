/*
 * Drives one inventory cell: it shows an item's icon, stack counter and selection frame, and on
 * hover builds a tooltip panel from the item's config. setModel must be called before configurate,
 * which looks up that config by the model's "identity" and wires the press handler. configurate
 * must run before any hover, since the tooltip code reads currentItemConfig. Hover, press and
 * release raise the public events and, when isInventoryItem is set, post NotificationCenter
 * messages. Two coroutines animate the icon: one slides it back after a cursor hold, the other
 * pulses its scale for a craft result.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class UI_PC_InventoryItem : MonoBehaviour {
        DbObject _model;
				public bool isInventoryItem = true;
		
        public tk2dSprite selected;
        public tk2dSprite icon;
        public tk2dTextMesh counter;
		
		public System.Collections.Hashtable data;
		
				/// <summary>
				/// Mirrors the last value given to setSelected, which also drives the frame and
				/// tooltip visibility.
				/// </summary>
				bool isSelected = false;
		
				/// <summary>
				/// The tooltip panel chosen by checkDescription; it stays null until the first
				/// hover.
				/// </summary>
				GameObject itemInfo;

				tk2dTextMesh descriptionItemName;
				tk2dTextMesh descriptionItemParam;		
				tk2dTextMesh descriptionItemSkills;		
				tk2dTextMesh descriptionDescription;	
				
				public Dictionary<string, string> currentItemConfig;
				
    public event System.Action<UI_PC_InventoryItem> onDown_evnt;
    public event System.Action<UI_PC_InventoryItem> onUp_evnt;
    public event System.Action<UI_PC_InventoryItem> onHoverOver_evnt;
    public event System.Action<UI_PC_InventoryItem> onHoverOut_evnt;
		
    public DbObject model { get { return _model; }   }
		
		/// <summary>
		/// Can be called again safely for the same cell: the press handler is removed before it is
		/// added, so it never fires twice per press.
		/// </summary>
		public void configurate(){
				System.Diagnostics.Stopwatch stopWatch = new System.Diagnostics.Stopwatch();
				stopWatch.Start();
				currentItemConfig = InventoryItemsConfigsBase.getI.getConfigForItem(model.getDataValue("identity"));
				stopWatch.Stop();
				
				icon.gameObject.SetActive(true);
				// Starting deselected hides the frame and any open tooltip.
				setSelected(false);
				GetComponent<tk2dUIItem>().OnDown -= onDown;
				GetComponent<tk2dUIItem>().OnDown += onDown;
		}
		
		/// <summary>
		/// Picks the tooltip layout from the description: an empty one uses the small "item_info"
		/// panel, any other the "item_info_big" panel with a description field. Both panels are
		/// hidden first so only the chosen one can be shown, and the text fields are looked up
		/// again under it each time.
		/// </summary>
		private void checkDescription(){
				string description = currentItemConfig["description"].ToString();
				transform.FindChild("item_info_big").gameObject.SetActive(false);
				transform.FindChild("item_info").gameObject.SetActive(false);
				if(description == string.Empty){
					itemInfo = transform.FindChild("item_info").gameObject;
				}
				else{
					itemInfo = transform.FindChild("item_info_big").gameObject;
					descriptionDescription = itemInfo.transform.FindChild("info_content").FindChild("item_description").GetComponent<tk2dTextMesh>();
					descriptionDescription.color = new Color(161/255.0f, 156/255.0f, 129/255.0f);
				}
				
					Transform contentTransform = itemInfo.transform.FindChild("info_content");	
					descriptionItemName = contentTransform.FindChild("name_txt").GetComponent<tk2dTextMesh>();
					descriptionItemParam = contentTransform.FindChild("item_param").GetComponent<tk2dTextMesh>();
					descriptionItemSkills = contentTransform.FindChild("item_skills").GetComponent<tk2dTextMesh>();
					
					// The "half_damage" badge exists only on the small panel, so it is hidden
					// there until showWeaponInfo decides.
					if(itemInfo.name == "item_info"){
							itemInfo.transform.FindChild("info_content").FindChild("half_damage").gameObject.SetActive(false);
					}
		}
		
		
    /// <summary>
    /// Unity calls this every frame while the pointer stays over the collider, so the events and
    /// notification repeat each frame; showItemInfo's guard keeps the tooltip from being rebuilt.
    /// </summary>
    void OnMouseOver ()
    {
			if (onHoverOver_evnt != null) {
					onHoverOver_evnt(this);
			}
			
			setSelected(true);
			if (isInventoryItem) {
					NotificationCenter.getI.postNotification("inventoryItemSelected", gameObject);
			}

				 // Release is detected here rather than in a separate callback, so onMouseUp runs
				 // only when a button is released over this cell.
				 if(Input.GetMouseButtonUp(1) || Input.GetMouseButtonUp(0)){
						onMouseUp();
				 }			
    }

		
    void OnMouseExit ()
    {
				if (onHoverOut_evnt != null) {
						onHoverOut_evnt(this);
				}
			
        setSelected(false);
        if (isInventoryItem) {
					NotificationCenter.getI.postNotification("inventoryItemUnselected", gameObject);
				}

    }

   
		/// <summary>
		/// Runs from the tk2dUIItem press wired in configurate.
		/// </summary>
		private void onDown() {
				if (onDown_evnt != null) {
						onDown_evnt(this);
				}
			  if (isInventoryItem) {
						GetComponent<EventSounds>().ReceiveEvent("ui_inventory_item_clicked");
					
				  NotificationCenter.getI.postNotification("inventoryItemHeld", gameObject);
					NotificationCenter.getI.postNotification("clearCraftSlots", gameObject);
				  // The icon stays hidden until returnAfterHoldByUICursor or configurate turns it
				  // back on.
				  icon.gameObject.SetActive(false);
			  }
    }
		
    void onMouseUp ()
    {
			if (onUp_evnt != null) {
					onUp_evnt(this);
			}
			
        // Only a right-button release posts "userInventoryItem"; a left release raises onUp_evnt
        // alone.
        if (isInventoryItem && Input.GetMouseButtonUp(1)) {
            NotificationCenter.getI.postNotification("userInventoryItem", gameObject);
        }
    }

    public void changeIcon(string iconName_in) {
        icon.SetSprite(iconName_in);
    }

    public void setSelected(bool isSelected_in)  {
        isSelected = isSelected_in;
        selected.gameObject.SetActive(isSelected);
			
        if (isSelected) {
            showItemInfo();
        }
        else {
            hideItemInfo();
        }
    }

   
    public void setModel(DbObject inObj) {
        _model = inObj;
    }

    /// <summary>
    /// A count of 1 or less hides the number, so a single item shows no "1"; 5 shows "5".
    /// </summary>
    public void changeCounter(int count_in) {
        if (count_in > 1) {
            counter.gameObject.SetActive(true);
            counter.text = count_in.ToString();
            counter.Commit();
        }
        else {
            counter.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Puts the icon at the cursor's position, then slides it back to the cell.
    /// </summary>
    public void returnAfterHoldByUICursor(Vector3 cursorPosition_in) {
        icon.transform.position = new Vector3(cursorPosition_in.x, cursorPosition_in.y, cursorPosition_in.z);
        icon.gameObject.SetActive(true);
        StartCoroutine("moveToBasePosition");
    }

    /// <summary>
    /// The target keeps the icon's own z, so only x and y travel.
    /// </summary>
    IEnumerator moveToBasePosition() {
        Vector3 targetPosition = new Vector3(transform.position.x, transform.position.y, icon.transform.position.z);
        while(true) {
            // Moves at most 5000 units per second, so 2500 units take about half a second;
            // MoveTowards lands exactly on the target, which ends the loop.
            icon.transform.position = Vector3.MoveTowards(icon.transform.position, targetPosition, Time.deltaTime*5000);
            yield return Time.deltaTime;
            if(icon.transform.position == targetPosition) {
                break;
            }
        }
        // Snaps the icon to the cell's local origin once the slide ends.
        icon.transform.localPosition = Vector3.zero;
    }

    void showItemInfo() {
				// Skips all work when the panel is already showing, since hover calls this every
				// frame.
				if(itemInfo != null && itemInfo.activeInHierarchy){
						return;
				}
				
				checkDescription();
					
				itemInfo.SetActive(true);
				descriptionItemName.text = LanguageManager.Instance.GetTextValue("InventoryItemName: " + currentItemConfig["display_name"].ToString());
				descriptionItemName.Commit();
			
			  string description = currentItemConfig["description"].ToString();
			
				// Parameter and skill lines start hidden; each type handler turns on the ones it
				// fills.
				descriptionItemParam.gameObject.SetActive(false);
				descriptionItemSkills.gameObject.SetActive(false);
				// The small panel's "bonus" and "half_damage" badges also start hidden for the
				// weapon handler to set.
				if(itemInfo.name == "item_info"){
						itemInfo.transform.FindChild("info_content").FindChild("bonus").gameObject.SetActive(false);
						itemInfo.transform.FindChild("info_content").FindChild("half_damage").gameObject.SetActive(false);
				}
				
				// Any type other than these four shows only the name.
				switch(currentItemConfig["type"].ToString()){
				
						case "weapon": 
								showWeaponInfo(description);
								break;
						case "food": 
								showFoodInfo(description);
								break;
						case "medical": 
								showMedicalInfo(description);
								break;
						case "others": 
								showOtherInfo(description);
								break;
						default: break;
				}
				
		}
		
		/// <summary>
		/// Damage bounds come from WeaponsChecker by the config's "name"; "12" and "18" show as
		/// "Damage: 12 - 18" after the localized label.
		/// </summary>
		void showWeaponInfo(string descriptionText){
			Dictionary<string, string> weaponData = WeaponsChecker.getI.getDamageForWeapon(currentItemConfig["name"]);
				descriptionItemParam.gameObject.SetActive(true);
				descriptionItemParam.text = LanguageManager.Instance.GetTextValue("Damage") + ": " + float.Parse(weaponData["base_damage_min"]) + " - " + float.Parse(weaponData["base_damage_max"]);
				
    
				descriptionItemSkills.gameObject.SetActive(true);
				descriptionItemSkills.text = LanguageManager.Instance.GetTextValue("Skills") + ": ";
				// Each skill is appended only when its value is not "0": dex "3", str "0", spd "2"
				// give "Skills: dex(3) spd(2)".
				descriptionItemSkills.text += currentItemConfig["dex"].ToString() != "0" ? "dex(" + currentItemConfig["dex"] + ") " : string.Empty;
				descriptionItemSkills.text += currentItemConfig["str"].ToString() != "0" ? "str(" + currentItemConfig["str"] + ") " : string.Empty;
				descriptionItemSkills.text += currentItemConfig["spd"].ToString() != "0" ? "spd(" + currentItemConfig["spd"] + ")" : string.Empty;
			
				// When skill_condition is true the skills line is blue and damage light; otherwise
				// both are red.
				if(Convert.ToBoolean(weaponData["skill_condition"])){
						descriptionItemSkills.color = new Color(43/255.0f, 138/255.0f, 155/255.0f);            
						descriptionItemParam.color = new Color(235/255.0f, 227/255.0f, 191/255.0f);            
				}
				else{
						descriptionItemSkills.color = new Color(0.773f, 0.212f, 0.212f);
						descriptionItemParam.color = descriptionItemSkills.color;            
				}
				descriptionItemSkills.Commit();
				descriptionItemParam.Commit();
				
				
				// On the small panel a false skill_condition shows the "half_damage" badge and a
				// true one the "bonus" badge with "+" and the bonus value; the big panel shows
				// neither.
				if(!Convert.ToBoolean(weaponData["skill_condition"])){
						if(itemInfo.name == "item_info"){
								itemInfo.transform.FindChild("info_content").FindChild("half_damage").gameObject.SetActive(true);
						}
				}
			else{
						if(itemInfo.name == "item_info"){
								itemInfo.transform.FindChild("info_content").FindChild("bonus").gameObject.SetActive(true);
								tk2dTextMesh bonusText = itemInfo.transform.FindChild("info_content").FindChild("bonus").FindChild("TextMesh0").GetComponent<tk2dTextMesh>();
								bonusText.text = "+" + weaponData["bonus"];
								bonusText.Commit();
						}
				}
				
				if(descriptionText != string.Empty){
						descriptionDescription.text = LanguageManager.Instance.GetTextValue("InventoryItemDescription: " + descriptionText);
						descriptionDescription.Commit();
						descriptionDescription.Commit();
				}
				

		}
		
		/// <summary>
		/// The param line shows the config's "energy" value under the localized "Hunger" label.
		/// </summary>
		void showFoodInfo(string descriptionText){
				descriptionItemParam.gameObject.SetActive(true);
				descriptionItemParam.text = LanguageManager.Instance.GetTextValue("Hunger") + ": " + currentItemConfig["energy"].ToString();
				descriptionItemParam.Commit();
				
				if(descriptionText != string.Empty){
					// Descriptions containing "bad" are drawn in red with altered text; others
					// keep the panel's default colour.
					if(descriptionText.Contains("bad")){
							descriptionDescription.color = new Color(197/255.0f, 54/255.0f, 54/255.0f);
							descriptionDescription.text = 50 + LanguageManager.Instance.GetTextValue("InventoryItemDescription: " + descriptionText).Replace("XXX", "8");
					}
					else{
							descriptionDescription.text = LanguageManager.Instance.GetTextValue("InventoryItemDescription: " + descriptionText);
					}
					
					descriptionDescription.Commit();
				}
		}
		
		/// <summary>
		/// Shows the config's "health" value, and draws any description in green.
		/// </summary>
		void showMedicalInfo(string descriptionText){
			  descriptionItemParam.gameObject.SetActive(true);
				descriptionItemParam.text = LanguageManager.Instance.GetTextValue("Health") + ": " + currentItemConfig["health"].ToString();
				descriptionItemParam.Commit();
				
				if(descriptionText != string.Empty){
						descriptionDescription.color = new Color(120/255.0f, 195/255.0f, 120/255.0f);
						descriptionDescription.text = LanguageManager.Instance.GetTextValue("InventoryItemDescription: " + descriptionText);
						descriptionDescription.Commit();
				}
		}
		
		/// <summary>
		/// "others" items get no param line, only a green description when one exists.
		/// </summary>
		void showOtherInfo(string descriptionText){
				if(descriptionText != string.Empty){
						descriptionDescription.color = new Color(120/255.0f, 195/255.0f, 120/255.0f);
						descriptionDescription.text = LanguageManager.Instance.GetTextValue("InventoryItemDescription: " + descriptionText);
						descriptionDescription.Commit();
				}
		}
		
   /// <summary>
   /// Leaves the panel reference in place so the next hover can reuse or replace it.
   /// </summary>
   void hideItemInfo() {
				if(itemInfo != null){
						itemInfo.SetActive(false);
				}
    }
		
		public void animateAsCraftResult() {
			StartCoroutine("scaleAnimation");
		}
		
		/// <summary>
		/// Only x and y change: from scale 1 it grows 0.03 per frame, reaching 1.21 after 7 frames,
		/// then shrinks 0.02 per frame to 0.99 after 11 and snaps to 1 on all axes.
		/// </summary>
		IEnumerator scaleAnimation () {
			while(true) {
					icon.transform.localScale += new Vector3(0.03f, 0.03f);
					yield return Time.deltaTime;
					if(icon.transform.localScale.x >= 1.2f) {
							break;
					}
			}
			
			while(true) {
					icon.transform.localScale -= new Vector3(0.02f, 0.02f);
					yield return Time.deltaTime;
					if(icon.transform.localScale.x <= 1.0f) {
							icon.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
							break;
					}
			}
	}
}
