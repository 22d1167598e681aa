/*
 * Tints and scales a tk2d text mesh while the pointer hovers its sensor, restoring the color and
 * scale captured in Start on hover out.
 */
using UnityEngine;

public class UI_PC_HoverText : MonoBehaviour
{	
	public tk2dUIItem sensor;
	public tk2dTextMesh textItem;	
	
	private Vector3 baseScale;
	
	public float hoverScale = 1f;
	public Color hoverColor = Color.white;
	
	private Color baseColor = Color.white;
	
	// Use this for initialization
	void Start()
	{
		baseColor = textItem.color;
		baseScale = textItem.gameObject.transform.localScale;
		
		sensor.OnHoverOver += onHoverOver;
		sensor.OnHoverOut += onHoverOut;
	}
	
	void onHoverOver(){
		textItem.color = hoverColor;
		// The text mesh needs Commit to show the new color; the scale is a transform change and
		// needs none.
		textItem.Commit();
		textItem.gameObject.transform.localScale = baseScale*hoverScale;
	}
	
	void onHoverOut(){
		textItem.color = baseColor;
		textItem.Commit();
		textItem.gameObject.transform.localScale = baseScale;
	}
}
