/*
 * Builds the crafting recipe grid for the chosen category. layoutItems destroys the old icons,
 * clears every category highlight and marks the current category. It then creates one icon for
 * each known recipe in that category: recipes VipUpgradesManager allows come first, blocked ones
 * follow, two per row in 48-unit cells. Icons that configurate reports as maxed are destroyed.
 * Icons that stay go into currentRecipesList and forward presses to onRecipeClick, which stores
 * selectedRecipe and posts "craftRecipeClicked". Layout reruns on two notifications and on a
 * category change, and "unselectCraftRecipe" clears the selection.
 */
using System;
using System.Collections;
using UnityEngine;
using Object = UnityEngine.Object;

public class UI_PC_Recipes : MonoBehaviour
{
	public Transform itemsContainer;
	private Object recipePrefab;
	private Object vipRecipePrefab;
	/// <summary>
	/// Must match a child name under "categories", because category clicks are compared by
	/// GameObject name.
	/// </summary>
	private string currentCategory = "weapons";
	public DbObject selectedRecipe;
	private int numOfCurrentRecipes;
	private ArrayList currentRecipesList = new ArrayList ();
	/// <summary>
	/// Taken from the sibling UI_PC_Craft on each layout; checkRecipeIsEnableForPreparedItems walks
	/// it.
	/// </summary>
	private ArrayList preparedItems;

	private void Awake ()
	{
		recipePrefab = Resources.Load ("UI/pc/ui_pc_recipe");
		vipRecipePrefab = Resources.Load ("UI/pc/ui_pc_recipe_vip");
		NotificationCenter.getI.addCallback ("unselectCraftRecipe", unselectAllRecipes);
		NotificationCenter.getI.addCallback ("inventoryLayoutItems", layoutItems );
		NotificationCenter.getI.addCallback ("recipesLayoutItems", layoutItems );
		layoutItems ();
		for (int i = 0; i < transform.FindChild ("categories").childCount; i++) {
			transform.FindChild ("categories").GetChild (i).GetComponent<tk2dUIItem> ().OnDownUIItem += onCategoryClick;
		}
	}

	private void layoutItems (object sender_in = null)
	{
		clear ();
		preparedItems = transform.parent.FindChild ("craft").GetComponent<UI_PC_Craft> ()._preparedItems;
		// Only the "upgrades" category uses the VIP prefab.
		Object recipePrefub = (currentCategory != "upgrades") ? recipePrefab : vipRecipePrefab;


		Transform category = transform.FindChild ("categories").FindChild (currentCategory);
		category.FindChild ("active").gameObject.SetActive (true);
		// The active category shows the arrow cursor; unselectedAllCategories gives the others the
		// hand cursor.
		category.GetComponent<UI_PC_ClickZone> ().cursorState = "arrow";

		currentRecipesList = new ArrayList ();
		ArrayList recipeCollection = Character.getInstance ().model.getRecipes ();
		ArrayList vipUpgrades = new ArrayList ();
		numOfCurrentRecipes = 0;
		int tableID = 0;
		DbObject homeProgressModel = DbManager.instance.fetch ("home_progress") [0] as DbObject;
		ArrayList characterInventory = Character.getInstance ().model.getInventory ();
		for (int i = 0; i < recipeCollection.Count; i++) {
			DbObject data = recipeCollection [i] as DbObject;
			// Any is_known value other than "False", even an empty one, counts as known.
			if (data.getDataValue ("is_known") != "False" && data.getDataValue ("category") == currentCategory) {
				// Recipes the upgrade manager blocks are held back and laid out after the others,
				// with isUnknown set.
				if (!VipUpgradesManager.getI.isCanCraftThisRecipe (data.getDataValue ("result_identity"), homeProgressModel)) {
					vipUpgrades.Add (data);
				} else {
					bool isAvailableForPreparedItems = checkIfCanCraftThisRecipe (data, characterInventory);
					GameObject recipeObj = Instantiate (recipePrefub) as GameObject;
					recipeObj.transform.parent = itemsContainer;
					// The slot comes from the kept-icon count, so a destroyed icon leaves no gap.
					// Index 5 goes to x 48, y -96, since integer division already floors 5/2 to 2.
					recipeObj.transform.localPosition = new Vector3 (48 * (numOfCurrentRecipes % 2), Mathf.Floor (numOfCurrentRecipes / 2) * -48, 0);
					tableID = (tableID != 0) ? 0 : 1;
					UI_PC_Recipe recipe = recipeObj.GetComponent<UI_PC_Recipe> ();
					// A true result marks a maxed upgrade. Its object is destroyed and the count
					// is not raised, so the next icon takes its slot.
					bool isVipRecipe = recipe.configurate (data, false, isAvailableForPreparedItems);
					if (isVipRecipe) {
						Destroy (recipeObj);
						tableID = (tableID != 0) ? 0 : 1;
					} else {
						currentRecipesList.Add (recipe);
						recipe.onDown_evnt += onRecipeClick;
						recipe.isClicked = false;
						numOfCurrentRecipes++;
					}
				}
			}
		}

		for (int i = 0; i < vipUpgrades.Count; i++) {
			DbObject data = vipUpgrades [i] as DbObject;
			GameObject recipeObj = Instantiate (recipePrefub) as GameObject;
			recipeObj.transform.parent = itemsContainer;
			recipeObj.transform.localPosition = new Vector3 (48 * (numOfCurrentRecipes % 2), Mathf.Floor (numOfCurrentRecipes / 2) * -48, 0);
			tableID = (tableID != 0) ? 0 : 1;
			UI_PC_Recipe recipe = recipeObj.GetComponent<UI_PC_Recipe> ();
			// No availability flag is passed here, so these icons keep the default of true and are
			// not grayed.
			bool isVipRecipe = recipe.configurate (data, true);
			if (isVipRecipe) {
				Destroy (recipeObj);
				tableID = (tableID != 0) ? 0 : 1;
			} else {
				currentRecipesList.Add (recipe);
				recipe.onDown_evnt += onRecipeClick;
				numOfCurrentRecipes++;
			}
		}
		correctScrollableArea ();
	}

	/// <summary>
	/// Nothing scrolls up to 10 icons. Above that the length is (n-9)*48/2, so 11 icons give 48 and
	/// 12 give 72.
	/// </summary>
	private void correctScrollableArea ()
	{
		tk2dUIScrollableArea scrolledArea = transform.FindChild ("ScrollableArea").GetComponent<tk2dUIScrollableArea> ();
		float contentLength = 0;
		if (numOfCurrentRecipes > 10) {
			contentLength = (numOfCurrentRecipes - 9) * 48 / 2;
		}

		scrolledArea.ContentLength = contentLength;
	}

	/// <summary>
	/// Checks up to four ingredient slots and skips empty ones. Each ingredient found is reserved
	/// in tempPreparedItems, so a slot needing "x" twice with a count of 1 passes once and then
	/// fails (1 &lt; 1). The first miss returns false, and a recipe with all slots empty also
	/// yields false.
	/// </summary>
	private bool checkIfCanCraftThisRecipe (DbObject recipeData, ArrayList characterInventory)
	{
		ArrayList tempPreparedItems = new ArrayList ();
		bool isAvailableForPreparedItems = false;
		for (int i = 0; i < 4; i++) {
			string ing = recipeData.getDataValue ("identity_" + (i + 1));
			if (ing == string.Empty) {
				continue;
			}

			// A group ingredient becomes the first free member held in inventory. If none is found
			// it keeps the group name and is looked up as is.
			if (ing == "any_veg" || ing == "any_fruit") {
				string itemFromGroup = checkInventoryForGroup (ing, tempPreparedItems, characterInventory);
				if (itemFromGroup != string.Empty) {
					ing = itemFromGroup;
				}
			}
			int index = Character.getInstance ().model.checkInventoryContainsItem (ing);
			if ((index != -1) && checkNumOfPreparedItemsWithName (tempPreparedItems, ing) < Convert.ToInt32 ((characterInventory [index] as DbObject).getDataValue ("count"))) {
				tempPreparedItems.Add (ing);
				isAvailableForPreparedItems = true;
			} else {
				isAvailableForPreparedItems = false;
				break;
			}
		}
		return isAvailableForPreparedItems;
	}

	/// <summary>
	/// Members are tried in list order. Reserved names are skipped, so the count test compares zero
	/// with the stock and any member with a positive count qualifies. An unknown group or no match
	/// returns an empty string.
	/// </summary>
	private string checkInventoryForGroup (string groupName, ArrayList tempPreparedItems, ArrayList characterInventory)
	{
		string result = string.Empty;
		string[] groupItems = new string[0];

		switch (groupName) {
			case "any_veg":
				groupItems = new string[] {
					"v1_bolgar_pepper",
					"v1_brussels_cabbage",
					"v1_corn",
					"v1_garlic",
					"v1_onion",
					"v1_pepper"
				};
				break;
			case "any_fruit":
				groupItems = new string[] {
					"f1_apple",
					"f1_banana",
					"f1_cherry",
					"f1_melon",
					"f1_orange",
					"f1_qiwi",
					"f1_strawberry",
					"f1_watermelon",
					"f1_pear"
				};
				break;
		}

		for (int i = 0; i < groupItems.Length; i++) {
			string itemName = groupItems [i];
			int index = Character.getInstance ().model.checkInventoryContainsItem (itemName);
			if (index != -1) {
				if (!tempPreparedItems.Contains (itemName) && 
					checkNumOfPreparedItemsWithName (tempPreparedItems, itemName) < Convert.ToInt32 ((characterInventory [index] as DbObject).getDataValue ("count"))) {
					result = groupItems [i];
					break;
				}
			}
		}

		return result;
	}

	/// <summary>
	/// Counts exact name matches among reserved items.
	/// </summary>
	private int checkNumOfPreparedItemsWithName (ArrayList prepItems, string name_in)
	{
		int result = 0;
		for (int i = 0; i < prepItems.Count; i++) {
			if (prepItems [i].ToString () == name_in) {
				result++;
			}
		}

		return result;
	}

	/// <summary>
	/// Each prepared item containing "f1" or "v1" is treated as its group, with "v1" tested last.
	/// It then claims an identity slot 1–4 not used yet; the first item with no free slot fails the
	/// check. Empty preparedItems yields true. Two fruits against two any_fruit slots claim slots 1
	/// and 2.
	/// </summary>
	private bool checkRecipeIsEnableForPreparedItems (DbObject recipeItemData)
	{
		bool isEnableRecipe = true;
		ArrayList idList = new ArrayList ();
		foreach(string preparedItemIndetity in preparedItems) {
			string itemName = preparedItemIndetity;
			if (itemName.Contains ("f1")) {
				itemName = "any_fruit";
			}

			if (itemName.Contains ("v1")) {
				itemName = "any_veg";
			}
			isEnableRecipe = false;
			for (int i = 1; i < 5; i++) {
				if (recipeItemData.getDataValue ("identity_" + i) == itemName && !idList.Contains (i)) {
					idList.Add (i);
					isEnableRecipe = true;
					break;
				}
			}
			if (!isEnableRecipe) {
				break;
			}
		}
		return isEnableRecipe;
	}

	private void clear ()
	{
		unselectedAllCategories ();
		removeAllRecipes ();
	}

	private void unselectedAllCategories ()
	{
		for (int i = 0; i < transform.FindChild ("categories").childCount; i++) {
			Transform category = transform.FindChild ("categories").GetChild (i);
			category.FindChild ("active").gameObject.SetActive (false);
			category.GetComponent<UI_PC_ClickZone> ().cursorState = "hand";
		}
	}

	/// <summary>
	/// The list itself is not emptied here; layoutItems replaces it right after. Unity destroys the
	/// objects at the end of the frame.
	/// </summary>
	private void removeAllRecipes ()
	{
		selectedRecipe = null;
		for (int i = 0; i < currentRecipesList.Count; i++) {
			(currentRecipesList [i] as UI_PC_Recipe).onDown_evnt -= onRecipeClick;
			Destroy ((currentRecipesList [i] as UI_PC_Recipe).gameObject);
		}
	}

	/// <summary>
	/// Clearing everything first leaves only one icon highlighted. isClicked keeps that highlight
	/// through hover-out.
	/// </summary>
	private void onRecipeClick (UI_PC_Recipe recipeItem_in)
	{
		unselectAllRecipes ();
		recipeItem_in.isClicked = true;
		recipeItem_in.setSelected (true);
		selectedRecipe = recipeItem_in.getData ();
		NotificationCenter.getI.postNotification ("craftRecipeClicked", this);
	}

	private void unselectAllRecipes (object sender_in = null)
	{
		selectedRecipe = null;
		for (int i = 0; i < currentRecipesList.Count; i++) {
			(currentRecipesList [i] as UI_PC_Recipe).setSelected (false);
			(currentRecipesList [i] as UI_PC_Recipe).isClicked = false;
		}
	}

	/// <summary>
	/// Clicking the active category does nothing. Otherwise the craft slots are cleared before the
	/// new category is laid out.
	/// </summary>
	private void onCategoryClick (tk2dUIItem clickedCategory_in)
	{
		if (currentCategory == clickedCategory_in.name) {
			return;
		}
		NotificationCenter.getI.postNotification ("clearCraftSlots", this);
		currentCategory = clickedCategory_in.name;
		layoutItems ();
	}
}
