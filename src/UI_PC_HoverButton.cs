/*
 * Swaps a sprite between two names as the pointer enters and leaves a tk2d UI item:
 * activeImageName on hover over, passiveImageName on hover out. The handlers are attached in
 * Start, so the image keeps its starting sprite until the first hover event.
 */
using UnityEngine;

public class UI_PC_HoverButton : MonoBehaviour 
{
	public string activeImageName;
	public string passiveImageName;
	public tk2dSprite image;
	public tk2dUIItem clickItem;

	//------------------------------------------------------------------------------------------------------------------------------------------	
	private void Start () 
	{
		clickItem.OnHoverOver += onHoverOver;
		clickItem.OnHoverOut += onHoverOut;
	}
	//------------------------------------------------------------------------------------------------------------------------------------------
	private void onHoverOver()
	{
		image.SetSprite(activeImageName);
	}
	//------------------------------------------------------------------------------------------------------------------------------------------
	private void onHoverOut()
	{
		image.SetSprite(passiveImageName);
	}

}
