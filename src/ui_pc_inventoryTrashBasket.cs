/*
 * Turns the trash basket icon red while the pointer is over it and the cursor holds an item, and
 * back to white when the pointer leaves.
 */
using UnityEngine;

public class UI_PC_InventoryTrashBasket : MonoBehaviour {

    public tk2dSprite icon;

	private Color passiveColor =	Color.white;
	private Color activeColor 	= 	Color.red;
    void OnMouseOver() {
        if ( UICursor.cursorInstance.currentHoldItem != null) {
            icon.color = activeColor;
        }
			
    }

    void OnMouseExit() {
        icon.color = passiveColor;
    }
	
}
