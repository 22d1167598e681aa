/*
 * Sets a tk2d text mesh's font to match the current language, once at Start and again on each
 * language change that LanguageManager reports. fontNames and fontsData are parallel arrays: the
 * first fontNames entry equal to the language selects the font at the same index.
 */
using UnityEngine;

public class LocalizationMultiTypeText : MonoBehaviour {

    private tk2dTextMesh textObject;

    public string[] fontNames;
    public tk2dFontData[] fontsData;

	// Use this for initialization
	void Start () {
        textObject = GetComponent<tk2dTextMesh>();
        LanguageManager.Instance.OnChangeLanguage += refresh;
        refresh(LanguageManager.Instance);
	}

    /// <summary>
    /// When no name matches, fontsData[0] is used. For example, fontNames {"A","B"} with language
    /// "C" gets fontsData[0]. So fontsData needs at least one entry, and at least as many entries
    /// as fontNames.
    /// </summary>
    private void refresh(LanguageManager lm) {
        bool ok = false;

        for (int i = 0; i < fontNames.Length; i++) {
            if (fontNames[i] == lm.language) {
                textObject.font = fontsData[i];
                textObject.Commit();
                ok = true;
                break;
            }
        }

        if (!ok) {
            textObject.font = fontsData[0];
            textObject.Commit();
        }
    }

    void OnDestroy() {
        LanguageManager.Instance.OnChangeLanguage -= refresh;
    }
}
