/*
 * When this scene starts, it begins a new game through SavesManager and sends the menu button back
 * to "main_menu".
 */
using UnityEngine;

public class DemoEndScene : MonoBehaviour {
	
	public tk2dUIItem mainMenuButton;
	
	// Use this for initialization
	void Start () {
		SavesManager.getI.beginNewGame();
		mainMenuButton.OnUp += toMainMenu;
	}
	
	private void toMainMenu() {
		Application.LoadLevel("main_menu");
	}
}
