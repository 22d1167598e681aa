/*
 * Tints and scales a tk2d sprite while the pointer hovers its sensor, restoring the color and
 * scale captured in Start on hover out.
 */
using UnityEngine;

public class UI_PC_HoverImage : MonoBehaviour
{	
	public tk2dUIItem sensor;
	public tk2dSprite imageItem;	
	
	private Vector3 baseScale;
	
	/// <summary>
	/// With the defaults of 1 and white, hovering only recolors an image that is not already white.
	/// </summary>
	public float hoverScale = 1f;
	public Color hoverColor = Color.white;
	
	private Color baseColor = Color.white;
	
	// Use this for initialization
	void Start()
	{
		baseColor = imageItem.color;
		baseScale = imageItem.gameObject.transform.localScale;
		
		sensor.OnHoverOver += onHoverOver;
		sensor.OnHoverOut += onHoverOut;
	}
	
	void onHoverOver(){
		imageItem.color = hoverColor;
		imageItem.gameObject.transform.localScale = baseScale*hoverScale;
	}
	
	void onHoverOut(){
		imageItem.color = baseColor;
		imageItem.gameObject.transform.localScale = baseScale;
	}
}
