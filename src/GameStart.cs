/*
 * Runs the boot sequence. It sets the thread culture, checks the database version, plays the
 * publisher video and then the developer video, and loads the main menu asynchronously. state
 * counts the steps (1 is the developer video, 2 is the menu), which advance on 10 and 6 second
 * timers or early on any key. If no language has been chosen yet, it picks one from the system
 * language.
 */
using UnityEngine;
using System.Globalization;
using System.Threading;

public class GameStart : MonoBehaviour {
	public VideoTexture publisherVideo;
	public VideoTexture developerVideo;
	
	private int state = 0;
	// Use this for initialization
	void Start () {
		// With the invariant culture, later parsing such as float.Parse of room coordinates uses a
		// dot separator whatever the locale.
		Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
		SavesManager.getI.checkDbVersion ();
		tk2dSystem.CurrentPlatform = "desktop";

		publisherVideo.transform.parent.gameObject.SetActive (true);
		publisherVideo.play ();
		Invoke ("nextState", 10f);
		checkLang();
	}

	void loadMainMenu () {
		Application.LoadLevelAsync ("main_menu");
	}

	private void nextState () {
		// Cancelling first stops a pending timer from advancing the state a second time.
		CancelInvoke ("nextState");
		state++;
		
		if (state == 1) {
			Debug.Log ("developerVideo");
			publisherVideo.transform.parent.gameObject.SetActive (false);
			developerVideo.transform.parent.gameObject.SetActive (true);
			developerVideo.play ();
			Invoke ("nextState", 6f);
		}else{
			developerVideo.transform.parent.gameObject.SetActive (false);
			loadMainMenu ();
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Once the main menu is asked for, a key starts no other load.
		if (state < 2 && Input.anyKeyDown) {
			CancelInvoke ("nextState");
			nextState ();
		}
	}

	private void checkLang(){
		SavesManager.getI.checkDbVersion ();

		// Only a language still set to default is replaced. An unlisted system language falls back
		// to en.
		if (SettingsManager.getI.lang != "default")
			return;

		string lang = "en";

		switch (Application.systemLanguage) {
		case SystemLanguage.German: 
			lang = "de";
			break;
		case SystemLanguage.Chinese:
			lang = "zh-CHS";
			break;
		case SystemLanguage.Spanish:
			lang = "es";
			break;
		case SystemLanguage.French:
			lang = "fr";
			break;
		case SystemLanguage.Italian:
			lang = "it";
			break;
		case SystemLanguage.Japanese:
			lang = "ja";
			break;
		case SystemLanguage.Korean:
			lang = "ko";
			break;
		case SystemLanguage.Polish:
			lang = "pl";
			break;
		case SystemLanguage.Russian:
			lang = "ru";
			break;
		case SystemLanguage.Portuguese:
			lang = "pt-BR";
			break;
		case SystemLanguage.Turkish:
			lang = "tr";
			break;
		}

		LanguageManager.Instance.ChangeLanguage (lang);
		SettingsManager.getI.lang = lang;
	}
}
