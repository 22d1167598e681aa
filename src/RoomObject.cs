/*
 * Caches a room object's sprite in Awake through the overridable configurate, so changeGraphix
 * works only after Awake. GameData records the interactive component name here.
 */
using UnityEngine;

public class RoomObject : MonoBehaviour {
	public string iconName;
	public string interactiveComponentClass;
	[HideInInspector]
	public GameObject existIcon;
	[HideInInspector]
	public bool isEnabled = true;

	private tk2dSprite sprite;

	void Awake () {
		configurate ();
	}

	public virtual void configurate () {
		sprite = gameObject.GetComponent<tk2dSprite> ();
	}

	public virtual void changeGraphix (string spriteName_in) {
		sprite.SetSprite (spriteName_in);
	}
}
