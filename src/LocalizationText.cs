/*
 * Fills a tk2d text mesh with the LanguageManager value for localizationKey, and refills it on
 * each language change or when changeText sets a new key.
 */
using UnityEngine;
using System;

public class LocalizationText : MonoBehaviour {

	private tk2dTextMesh textField;

    public string localizationKey;

	// Use this for initialization
	void Start () {
		switchLang(LanguageManager.Instance);
		LanguageManager.Instance.OnChangeLanguage += switchLang;
	}

	public void changeText(string targetKey) {
		localizationKey = targetKey;
		switchLang(LanguageManager.Instance);
	}
	
	private void switchLang(LanguageManager lm)
    {
		textField = this.gameObject.GetComponent<tk2dTextMesh>();
		// Turns each backslash-and-n pair in the stored value into a real line break, so a stored
		// value of A\nB shows as two lines.
		textField.text = LanguageManager.Instance.GetTextValue(localizationKey).Replace("\\n", "\n");
		textField.Commit();
	}

    /// <summary>
    /// Unsubscribes through the scene object named LanguageManager, and only when that object can
    /// still be found.
    /// </summary>
    void OnDestroy() {
        if (GameObject.Find("LanguageManager") != null)
        {
            GameObject.Find("LanguageManager").GetComponent<LanguageManager>().OnChangeLanguage -= switchLang;
        }
    }

}
