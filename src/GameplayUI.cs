/*
 * Chooses between the PC and the mobile game UI once, when the scene starts. The PC path loads a
 * prefab from Resources and parents it under this object. The mobile path destroys the scene's
 * "GameUI_PC" object and activates the existing "GameUI" object.
 */
using UnityEngine;

public class GameplayUI : MonoBehaviour {
	
	public MonoBehaviour gameUI;
	
	/// <summary>
	/// Searches the scene by name on every call, so callers get the GameplayUI on the object named
	/// "THE_GAME" rather than a cached reference.
	/// </summary>
	public static GameplayUI getInstance(){
		return GameObject.Find ("THE_GAME").GetComponent<GameplayUI>();
	}
	
	void Awake ()
	{
		// Desktop platforms and editors get the PC UI; every other platform gets the mobile UI.
		if (Application.platform == RuntimePlatform.OSXEditor || 
			Application.platform == RuntimePlatform.OSXPlayer ||
			Application.platform == RuntimePlatform.WindowsEditor ||
			Application.platform == RuntimePlatform.WindowsPlayer ||
			Application.platform == RuntimePlatform.LinuxPlayer 
			)
			configuratePC();
		else
			configurateMobile();
		
	}
		
	void configurateMobile (){
		Debug.Log("Configurate mobile UI");
		Destroy(GameObject.Find("GameUI_PC"));		
		
		GameUI mobileUI = GameObject.Find ("GameUI").GetComponent<GameUI>();
		mobileUI.gameObject.SetActive(true);
	}
	
	void configuratePC (){
		Object pc_gameui = Resources.Load("UI/pc/GameUI_PC");
		GameObject newGameObject = Instantiate(pc_gameui) as GameObject;
		// The name "UI" matters because Twitcher.giveItemToTheHero finds the object named "UI" to
		// parent loot items.
		newGameObject.name = "UI";		
		newGameObject.transform.parent = this.transform;
		// The PC UI sits 50 units toward negative z in this object's local space.
		newGameObject.transform.localPosition = new Vector3(0,0,-50);
		GameUI_PC gameUIPC = newGameObject.GetComponent<GameUI_PC>();
	}
}
