/*
 * Runs a settings panel. The volume arrows and the markers toggle write straight into
 * SettingsManager. Resolution and windowed mode are only staged in the "new" fields, and nothing
 * applies them until save is pressed. Start loads the saved values, wires every handler and
 * subscribes refresh to language changes; OnDestroy removes that subscription. Resolutions are
 * indexes into a list filtered to widths of at least 1024, and -1 means "not yet resolved".
 * refresh redraws the labels and shows the save button only while a staged value differs from the
 * applied one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UI_PC_PrefsMenu : MonoBehaviour
{
	public tk2dTextMesh musicTxt;
	public tk2dTextMesh soundsTxt;
	public tk2dUIItem closeButton;
	public tk2dTextMesh resolutionText;
	public tk2dUIItem resolutionRightButton;
	public tk2dUIItem resolutionLeftButton;
	public tk2dUIToggleControl windowedCheckbox;
	public tk2dUIToggleControl markersCheckbox;
	public tk2dUIItem saveButton;
	public event Action<UI_PC_PrefsMenu> onClose_evnt;
	public tk2dUIItem musicRightBtn;
	public tk2dUIItem musicLeftBtn;
	public tk2dUIItem soundsRightBtn;
	public tk2dUIItem soundsLeftBtn;
	/// <summary>
	/// The resolution that is applied now; checkResolution fills it the first time it runs.
	/// </summary>
	private Resolution currentResolution;
	private Resolution newResolution;
	private bool isWindowed;
	private bool isWindowedNew;
	/// <summary>
	/// -1 tells checkResolution to look the current screen size up again in the filtered list;
	/// close resets both indexes to -1.
	/// </summary>
	private int currentResolutionID = -1;
	private int newResolutionID = -1;

	private void Start ()
	{
		isWindowed = SettingsManager.getI.isWindowed;
		isWindowedNew = isWindowed;
		windowedCheckbox.IsOn = isWindowed;
		markersCheckbox.IsOn = SettingsManager.getI.markers;

		markersCheckbox.OnToggle += onMarkersChanged;
		resolutionLeftButton.OnUp += onLeftResolutionButtonClicked;
		resolutionRightButton.OnUp += onRightResolutionButtonClicked;
		saveButton.OnUp += onSaveButtonClicked;
		windowedCheckbox.OnToggle += onWindowedChanged;
		musicLeftBtn.OnUp += switchMusicLeft;
		musicRightBtn.OnUp += switchMusicRight;
		soundsLeftBtn.OnUp += switchSoundsLeft;
		soundsRightBtn.OnUp += switchSoundsRight;
		closeButton.OnUp += close;
		refresh ();
		// Announces the loaded levels under the same notification that each volume press posts.
		NotificationCenter.getI.postNotification ("updateSoundManager", this);
		LanguageManager.Instance.OnChangeLanguage += refresh;
		checkResolution ();
	}

	/// <summary>
	/// Adds 10 with no clamp. refresh hides this arrow at exactly 100, so from 90 one press reaches
	/// 100 and no further press is offered.
	/// </summary>
	private void switchMusicRight ()
	{
		int level = SettingsManager.getI.musicLevel;
		level += 10;
		SettingsManager.getI.musicLevel = level;
		NotificationCenter.getI.postNotification ("updateSoundManager", this);
		refresh ();
	}

	/// <summary>
	/// Subtracts 10; the left arrow disappears at exactly 0.
	/// </summary>
	private void switchMusicLeft ()
	{
		int level = SettingsManager.getI.musicLevel;
		level -= 10;
		SettingsManager.getI.musicLevel = level;
		NotificationCenter.getI.postNotification ("updateSoundManager", this);
		refresh ();
	}

	private void switchSoundsRight ()
	{
		int level = SettingsManager.getI.soundsLevel;
		level += 10;
		SettingsManager.getI.soundsLevel = level;
		NotificationCenter.getI.postNotification ("updateSoundManager", this);
		refresh ();
	}

	private void switchSoundsLeft ()
	{
		int level = SettingsManager.getI.soundsLevel;
		level -= 10;
		SettingsManager.getI.soundsLevel = level;
		NotificationCenter.getI.postNotification ("updateSoundManager", this);
		refresh ();
	}

	/// <summary>
	/// The LanguageManager parameter lets this method subscribe to OnChangeLanguage; the body does
	/// not read it.
	/// </summary>
	private void refresh (LanguageManager lm = null)
	{
		string text = LanguageManager.Instance.GetTextValue ("Music");
		musicTxt.text = text + ": " + SettingsManager.getI.musicLevel + "%";
		musicTxt.Commit ();
		musicRightBtn.gameObject.SetActive (SettingsManager.getI.musicLevel != 100);
		musicLeftBtn.gameObject.SetActive (SettingsManager.getI.musicLevel != 0);

		text = LanguageManager.Instance.GetTextValue ("Sounds");
		soundsTxt.text = text + ": " + SettingsManager.getI.soundsLevel + "%";
		soundsTxt.Commit ();
		soundsRightBtn.gameObject.SetActive (SettingsManager.getI.soundsLevel != 100);
		soundsLeftBtn.gameObject.SetActive (SettingsManager.getI.soundsLevel != 0);

		// Save is offered only while the staged windowed flag or resolution index differs from the
		// applied one.
		if (isWindowedNew != isWindowed || newResolutionID != currentResolutionID) {
			saveButton.gameObject.SetActive (true);
		} else {
			saveButton.gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// Keeps Screen.resolutions order and drops every entry narrower than 1024; the result is empty
	/// if none qualifies.
	/// </summary>
	private Resolution[] GetCorrectResolutions ()
	{
		List<Resolution> correctResolutions = new List<Resolution> ();

		for (int i = 0; i < Screen.resolutions.Length; i++) {
			if (Screen.resolutions [i].width >= 1024) {
				correctResolutions.Add (Screen.resolutions [i]);
			}
		}
		return correctResolutions.ToArray ();
	}

	/// <summary>
	/// Re-reads the saved windowed flag on every call, so refresh compares staged values with what
	/// is actually saved.
	/// </summary>
	private void checkResolution ()
	{
		isWindowed = SettingsManager.getI.isWindowed;
		Resolution[] resolutions = GetCorrectResolutions ();

		if (currentResolutionID == -1) {
			// In a window the window size is used; in fullscreen the screen's current resolution
			// is used. A desktop narrower than 1024 is replaced by the first filtered entry, which
			// is applied at once.
			if (Screen.currentResolution.width >= 1024) {
				if (!Screen.fullScreen) {
					currentResolution.width = Screen.width;
					currentResolution.height = Screen.height;
				} else {
					currentResolution = Screen.currentResolution;
				}
			} else {
				currentResolution = resolutions [0];
				Screen.SetResolution (currentResolution.width, currentResolution.height, !isWindowed);
			}
			// There is no break, so the last entry with the same width and height wins. With no
			// match at all the index stays -1 and the next call repeats the lookup.
			for (int i = 0; i < resolutions.Length; i++) {
				if (resolutions [i].height == currentResolution.height && resolutions [i].width == currentResolution.width) {
					currentResolutionID = i;
					currentResolution = resolutions [i];
				}
			}
		} 

		// On first use the staged choice starts equal to the current one, e.g. both become 3.
		// Afterwards the arrows move newResolutionID and newResolution is read back from the list.
		if (newResolutionID == -1) {
			newResolutionID = currentResolutionID;
			newResolution = currentResolution;
		} else {
			newResolution = resolutions [newResolutionID];
		}

		resolutionText.text = newResolution.width + " x " + newResolution.height;
		resolutionText.Commit ();
		// With 5 entries, index 0 hides the left arrow and index 4 hides the right one. This keeps
		// the arrow handlers from stepping outside the list.
		resolutionLeftButton.gameObject.SetActive (newResolutionID > 0);
		resolutionRightButton.gameObject.SetActive (newResolutionID < (resolutions.Length - 1));
		refresh ();
	}

	private void onRightResolutionButtonClicked ()
	{
		newResolutionID++;
		checkResolution ();
	}

	private void onLeftResolutionButtonClicked ()
	{
		newResolutionID--;
		checkResolution ();
	}

	/// <summary>
	/// Only stages the flag; checkResolution then runs refresh, which shows the save button.
	/// </summary>
	private void onWindowedChanged (tk2dUIToggleButton toogleButton)
	{
		isWindowedNew = toogleButton.IsOn;
		checkResolution ();
	}

	private void onMarkersChanged (tk2dUIToggleButton toogleButton)
	{
		SettingsManager.getI.markers = markersCheckbox.IsOn;
	}

	/// <summary>
	/// The new values are written and flushed before resetResolution runs, and the staged values
	/// become the applied ones.
	/// </summary>
	private void onSaveButtonClicked ()
	{
		if (currentResolutionID != newResolutionID || isWindowed != isWindowedNew) {
			currentResolutionID = newResolutionID;
			isWindowed = isWindowedNew;
			SettingsManager.getI.isWindowed = isWindowedNew;
			SettingsManager.getI.resolutionWidth = newResolution.width.ToString ();
			SettingsManager.getI.resolutionHeight = newResolution.height.ToString ();
			DbManager.instance.flush ();
			SettingsManager.getI.resetResolution ();
			refresh ();
		}
	}

	/// <summary>
	/// Clearing both indexes throws away an unsaved resolution and re-reads it from the real
	/// screen. The windowed checkbox goes back to the saved flag before listeners hear about the
	/// close.
	/// </summary>
	private void close ()
	{
		currentResolutionID = -1;
		newResolutionID = -1;
		checkResolution ();
		isWindowedNew = isWindowed;
		windowedCheckbox.IsOn = isWindowed;
		if (onClose_evnt != null)
			onClose_evnt (this);
	}

	void OnDestroy ()
	{
		LanguageManager.Instance.OnChangeLanguage -= refresh;
	}
}
