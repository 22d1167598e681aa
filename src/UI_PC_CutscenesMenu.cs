/*
 * Shows the cutscene gallery, with each button enabled only when the matching "cutscenes" row is
 * unlocked. A click loads the showcase scene for that cutscene, and the close button raises
 * onBack_evnt for the owner to handle.
 */
using System;
using UnityEngine;

public class UI_PC_CutscenesMenu : MonoBehaviour
{
	public tk2dUIItem closeButton;
	public tk2dUIItem startOne;
	public tk2dUIItem endOne;
	public tk2dUIItem endTwo;
	public tk2dUIItem endThree;
	public tk2dUIItem endFour;
	public event Action<UI_PC_CutscenesMenu> onBack_evnt;
	private void Start()
	{
		this.closeButton.OnUp += new Action(this.close);
		this.startOne.OnUpUIItem += new Action<tk2dUIItem>(this.onCutsceneButtonUp);
		this.endOne.OnUpUIItem += new Action<tk2dUIItem>(this.onCutsceneButtonUp);
		this.endTwo.OnUpUIItem += new Action<tk2dUIItem>(this.onCutsceneButtonUp);
		this.endThree.OnUpUIItem += new Action<tk2dUIItem>(this.onCutsceneButtonUp);
		this.endFour.OnUpUIItem += new Action<tk2dUIItem>(this.onCutsceneButtonUp);
		this.refresh();
	}
	private void refresh()
	{
		// The end_3 row drives two buttons: endThree is enabled when its value contains "True" and
		// endFour only when it equals "Truely", so "Truely" unlocks both and "True" only endThree.
		this.setCutsceneEnabled(this.startOne, DbManager.instance.getDataFromTable("cutscenes", "name", "start_1").getDataValue("is_unlocked") == "True");
		this.setCutsceneEnabled(this.endOne, DbManager.instance.getDataFromTable("cutscenes", "name", "end_1").getDataValue("is_unlocked") == "True");
		this.setCutsceneEnabled(this.endTwo, DbManager.instance.getDataFromTable("cutscenes", "name", "end_2").getDataValue("is_unlocked") == "True");
		this.setCutsceneEnabled(this.endThree, DbManager.instance.getDataFromTable("cutscenes", "name", "end_3").getDataValue("is_unlocked").Contains("True"));
		this.setCutsceneEnabled(this.endFour, DbManager.instance.getDataFromTable("cutscenes", "name", "end_3").getDataValue("is_unlocked") == "Truely");
	}
	private void onCutsceneButtonUp(tk2dUIItem itemClicked)
	{
		// The clicked button's GameObject name is passed as the cutscene key, so button names must
		// match what CutscenesManager expects.
		CutscenesManager.getI.cutsceneForShow = itemClicked.name;
		CutscenesManager.getI.isShowcaseMode = true;
		Application.LoadLevelAsync("CutscenesShowcase");
	}
	private void close()
	{
		if (this.onBack_evnt != null)
		{
			this.onBack_evnt(this);
		}
	}
	private void setCutsceneEnabled(tk2dUIItem cutscene, bool isAvailable)
	{
		// Turning off the collider blocks clicks on locked entries, and the locked icon replaces
		// the normal one.
		cutscene.GetComponent<BoxCollider>().enabled = isAvailable;
		cutscene.transform.FindChild("icon").gameObject.SetActive(isAvailable);
		cutscene.transform.FindChild("locked").gameObject.SetActive(!isAvailable);
	}
}
