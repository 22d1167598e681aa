/*
 * Gameplay pause menu. It centres itself on the camera's middle_center anchor and lets the player
 * step music and sound volume by 10, toggle markers, resume, or load the main menu. Each volume
 * change is written to SettingsManager and announced with updateSoundManager. refresh then redraws
 * the labels and hides any arrow at its limit. Resuming, by button or Escape, posts
 * hideSystemMenu, and also showWeaponsChanger when the character is near an enemy.
 */
using UnityEngine;

public class UI_PC_GameplaySystemMenu : MonoBehaviour 
{

	public tk2dTextMesh musicTxt;
	public tk2dTextMesh soundsTxt;	
	
	public tk2dUIItem resumeButton;
	public tk2dUIItem soundsLeftButton;
	public tk2dUIItem soundsRightButton;
	public tk2dUIItem musicLeftButton;
	public tk2dUIItem musicRightButton;

	public tk2dUIItem toMainMenuButton;

	public tk2dUIToggleControl markersCheckbox;
	
	public bool toShowMarkers;


	//------------------------------------------------------------------------------------------------------------------------------------------
	
	private void Start()
	{
		resumeButton.OnUp += resume;
		soundsRightButton.OnUp += switchSoundsRight;
		soundsLeftButton.OnUp += switchSoundsLeft;
		musicRightButton.OnUp += switchMusicRight;		
		musicLeftButton.OnUp += switchMusicLeft;
		toMainMenuButton.OnUp += toMainMenu;
		markersCheckbox.OnToggle += onMarkersChanged;

		// The labels and checkbox are filled from the current settings once, after the handlers
		// are attached.
		correctUI();
		refresh();
	}
	//------------------------------------------------------------------------------------------------------------------------------------------
	
	private void correctUI()
	{
		Vector3 middleCenterPoint = tk2dCamera.inst.transform.FindChild("middle_center").position;
		
		// Only x and y come from the anchor; the panel keeps its own z, so its depth order is
		// unchanged.
		this.transform.position = new Vector3(middleCenterPoint.x,middleCenterPoint.y,this.transform.position.z);
	}
	//------------------------------------------------------------------------------------------------------------------------------------------
	
	private void resume()
	{
		NotificationCenter.getI.postNotification("hideSystemMenu",this);
		
		// The weapons changer is brought back only when the character is next to an enemy.
		if(Character.getInstance().isNearEnemy)
		{
			NotificationCenter.getI.postNotification("showWeaponsChanger",this);
		}
	}
	//------------------------------------------------------------------------------------------------------------------------------------------
	
	private void Update()
	{
		// While this object is active, Escape acts the same as the resume button.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			resume();
		}
	}
	//------------------------------------------------------------------------------------------------------------------------------------------


	private void switchMusicRight()
	{
		int music = SettingsManager.getI.musicLevel;
		// No clamp is applied here. For levels on multiples of 10, the range stays within 0 to 100
		// because refresh hides this button at 100: from 90, one press gives 100 and the right
		// arrow disappears.
		music+=10;
		SettingsManager.getI.musicLevel = music;
		
		NotificationCenter.getI.postNotification("updateSoundManager",this);
		
		refresh();
	}
	//------------------------------------------------------------------------------------------------------------------------------------------

	private void switchMusicLeft()
	{
		int music = SettingsManager.getI.musicLevel;
		// This mirrors switchMusicRight: from 10, one press gives 0 and refresh hides the left
		// arrow.
		music-=10;
		SettingsManager.getI.musicLevel = music;
		
		NotificationCenter.getI.postNotification("updateSoundManager",this);
		
		refresh();
	}
	//------------------------------------------------------------------------------------------------------------------------------------------
	
	private void switchSoundsRight()
	{
		int sounds = SettingsManager.getI.soundsLevel;
		// Same 10-step rule as for music, applied to the sound level.
		sounds+=10;
		SettingsManager.getI.soundsLevel = sounds;
		
		NotificationCenter.getI.postNotification("updateSoundManager",this);
		
		refresh();
	}
	//------------------------------------------------------------------------------------------------------------------------------------------
	
	private void switchSoundsLeft()
	{
		int sounds = SettingsManager.getI.soundsLevel;
		// From 10, one press gives 0 and refresh hides the left sound arrow.
		sounds-=10;
		SettingsManager.getI.soundsLevel = sounds;
		
		NotificationCenter.getI.postNotification("updateSoundManager",this);
		
		refresh();
	}

	//------------------------------------------------------------------------------------------------------------------------------------------

	private void refresh()
	{
		string music = LanguageManager.Instance.GetTextValue("Music");
		musicTxt.text = music + ": " + SettingsManager.getI.musicLevel + "%";
		musicTxt.Commit();
		// Arrows are hidden by exact comparison, only when a level equals 100 or 0.
		musicRightButton.gameObject.SetActive(SettingsManager.getI.musicLevel != 100);
		musicLeftButton.gameObject.SetActive(SettingsManager.getI.musicLevel != 0);
		

		string sounds = LanguageManager.Instance.GetTextValue("Sounds");
		soundsTxt.text =sounds + ": " + SettingsManager.getI.soundsLevel + "%";
		soundsTxt.Commit();
		soundsRightButton.gameObject.SetActive(SettingsManager.getI.soundsLevel != 100);
		soundsLeftButton.gameObject.SetActive(SettingsManager.getI.soundsLevel != 0);

		markersCheckbox.IsOn = SettingsManager.getI.markers;
		
	}
	//------------------------------------------------------------------------------------------------------------------------------------------
	private void onMarkersChanged(tk2dUIToggleButton toogleButton)
	{

		// The checkbox state is saved to settings and copied into the public toShowMarkers field
		// before uiShowMarkersChanged is posted with this menu as sender.
		SettingsManager.getI.markers = markersCheckbox.IsOn;
		toShowMarkers = markersCheckbox.IsOn;
		NotificationCenter.getI.postNotification("uiShowMarkersChanged",this);

	}
	//------------------------------------------------------------------------------------------------------------------------------------------
	private void toMainMenu()
	{
		// Loads the main_menu scene asynchronously; nothing is posted and the menu is not hidden
		// first.
		Application.LoadLevelAsync("main_menu");
	}
	//------------------------------------------------------------------------------------------------------------------------------------------

}
