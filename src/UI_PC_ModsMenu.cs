using System;
using UnityEngine;

/// <summary>
/// Last step of a new game in the main menu: Yes starts the run, No goes back to the difficulty
/// choice.
/// </summary>
public class UI_PC_ModsMenu : MonoBehaviour
{
	public tk2dUIItem yesButton;
	public tk2dUIItem noButton;
	public event Action<UI_PC_ModsMenu> onYes_evnt;
	public event Action<UI_PC_ModsMenu> onNo_evnt;
	private void Start()
	{
		this.yesButton.OnUp += new Action(this.yes);
		this.noButton.OnUp += new Action(this.no);
	}
	private void yes()
	{
		if (this.onYes_evnt != null)
		{
			this.onYes_evnt(this);
		}
	}
	private void no()
	{
		if (this.onNo_evnt != null)
		{
			this.onNo_evnt(this);
		}
	}
}
