/*
 * Runs the difficulty picker shown before a new game. Normal and hard are always selectable.
 * Hardcore is selectable only when the settings flag is_hc_available is "True". Easy is selectable
 * only once the death counter is no longer "0". Picking a level tells SavesManager and raises
 * onYes_evnt, the close button raises onNo_evnt, and the tutorial checkbox is stored in settings
 * as it toggles.
 */
using System;
using UnityEngine;

public class UI_PC_DifficultyLevelMenu : MonoBehaviour
{
	public tk2dUIItem levelEasyButton;
	public tk2dUIItem levelNormalButton;
	public tk2dUIItem levelHardButton;
	public tk2dUIItem levelHardcoreButton;
	public tk2dUIItem closeButton;
	public tk2dUIToggleControl tutorialCheckbox;
	private bool isHardcoreEnable;
	private bool isEasyEnable;
	public string selectedDifficultyLevel = string.Empty;
	public event Action<UI_PC_DifficultyLevelMenu> onYes_evnt;
	public event Action<UI_PC_DifficultyLevelMenu> onNo_evnt;
	private void Start()
	{
		DbObject settings = DbManager.instance.fetch("settings")[0] as DbObject;
		// Both flags are read once when the menu starts, so later changes to settings or deaths
		// show up only the next time it opens.
		this.isHardcoreEnable = (settings.getDataValue("is_hc_available") == "True");
		DbManager.instance.addEqualCriteria("name", "death_count");
		DbObject deathCount = DbManager.instance.fetch("achievement_vars")[0] as DbObject;
		this.isEasyEnable = (deathCount.getDataValue("value") != "0");
		// A locked button gets no handlers at all, so clicking or hovering it does nothing. An
		// unlocked one gets handlers, a hand cursor and the light label colour.
		if (this.isHardcoreEnable)
		{
			this.levelHardcoreButton.OnUpUIItem += new Action<tk2dUIItem>(this.onLevelButtonUp);
			this.levelHardcoreButton.OnHoverOverUIItem += new Action<tk2dUIItem>(this.onAnyButtonHoverOver);
			this.levelHardcoreButton.OnHoverOutUIItem += new Action<tk2dUIItem>(this.onAnyButtonHoverOut);
			this.levelHardcoreButton.GetComponent<UI_PC_ClickZone>().cursorState = "hand";
			this.levelHardcoreButton.transform.FindChild("text").GetComponent<tk2dTextMesh>().color = new Color(0.7882353f, 0.7647059f, 0.63529414f);
			this.levelHardcoreButton.transform.FindChild("text").GetComponent<tk2dTextMesh>().Commit();
		}
		if (this.isEasyEnable)
		{
			this.levelEasyButton.OnUpUIItem += new Action<tk2dUIItem>(this.onLevelButtonUp);
			this.levelEasyButton.OnHoverOverUIItem += new Action<tk2dUIItem>(this.onAnyButtonHoverOver);
			this.levelEasyButton.OnHoverOutUIItem += new Action<tk2dUIItem>(this.onAnyButtonHoverOut);
			this.levelEasyButton.GetComponent<UI_PC_ClickZone>().cursorState = "hand";
			this.levelEasyButton.transform.FindChild("text").GetComponent<tk2dTextMesh>().color = new Color(0.7882353f, 0.7647059f, 0.63529414f);
			this.levelEasyButton.transform.FindChild("text").GetComponent<tk2dTextMesh>().Commit();
		}
		else
		{
			// Locked easy explicitly gets an arrow cursor; locked hardcore keeps whatever its
			// click zone already has.
			this.levelEasyButton.GetComponent<UI_PC_ClickZone>().cursorState = "arrow";
		}
		this.levelNormalButton.OnUpUIItem += new Action<tk2dUIItem>(this.onLevelButtonUp);
		this.levelNormalButton.OnHoverOverUIItem += new Action<tk2dUIItem>(this.onAnyButtonHoverOver);
		this.levelNormalButton.OnHoverOutUIItem += new Action<tk2dUIItem>(this.onAnyButtonHoverOut);
		this.levelHardButton.OnUpUIItem += new Action<tk2dUIItem>(this.onLevelButtonUp);
		this.levelHardButton.OnHoverOverUIItem += new Action<tk2dUIItem>(this.onAnyButtonHoverOver);
		this.levelHardButton.OnHoverOutUIItem += new Action<tk2dUIItem>(this.onAnyButtonHoverOut);
		this.closeButton.OnUp += new Action(this.close);
		this.closeButton.OnHoverOverUIItem += new Action<tk2dUIItem>(this.onAnyButtonHoverOver);
		this.closeButton.OnHoverOutUIItem += new Action<tk2dUIItem>(this.onAnyButtonHoverOut);
		this.tutorialCheckbox.IsOn = (settings.getDataValue("tutorial") == "True");
		this.tutorialCheckbox.OnToggle += new Action<tk2dUIToggleButton>(this.onTutorialSwitch);
	}
	/// <summary>
	/// Hover only swaps the button's "back" sprite between the hover and inactive looks.
	/// </summary>
	private void onAnyButtonHoverOver(tk2dUIItem item)
	{
		item.transform.FindChild("back").GetComponent<tk2dSprite>().SetSprite("recipe_category_hover");
	}
	private void onAnyButtonHoverOut(tk2dUIItem item)
	{
		item.transform.FindChild("back").GetComponent<tk2dSprite>().SetSprite("recipe_category_not_active");
	}
	private void onLevelButtonUp(tk2dUIItem item)
	{
		Debug.Log(item.name);
		// The level name is the button's GameObject name minus its first six characters, so button
		// names must keep that prefix length.
		this.selectedDifficultyLevel = item.name.Substring(6);
		SavesManager.getI.difficultyLevelChanged(this.selectedDifficultyLevel);
		if (this.onYes_evnt != null)
		{
			this.onYes_evnt(this);
		}
	}
	private void close()
	{
		if (this.onNo_evnt != null)
		{
			this.onNo_evnt(this);
		}
	}
	/// <summary>
	/// The checkbox state is saved as the string from bool.ToString, "True" or "False", which
	/// matches the "True" comparison used when the menu starts.
	/// </summary>
	private void onTutorialSwitch(tk2dUIToggleButton checkbox)
	{
		DbObject settings = DbManager.instance.fetch("settings")[0] as DbObject;
		settings.setDataValue("tutorial", this.tutorialCheckbox.IsOn.ToString());
		DbManager.instance.save(settings);
	}
}
