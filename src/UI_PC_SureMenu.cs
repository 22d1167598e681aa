using System;
using UnityEngine;

/// <summary>
/// Yes/no confirmation of the main menu. The main menu sets the header and decides what Yes does.
/// </summary>
public class UI_PC_SureMenu : MonoBehaviour
{
	public tk2dUIItem yesButton;
	public tk2dUIItem noButton;
	public event Action<UI_PC_SureMenu> onYes_evnt;
	public event Action<UI_PC_SureMenu> onNo_evnt;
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
