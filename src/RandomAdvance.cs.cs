/*
 * Picks one advice key at random on Start and shows the localized "Advice" label followed by the
 * text found under "Advice: " plus that key.
 */
using UnityEngine;
using System;

public class RandomAdvance : MonoBehaviour 
{
    public tk2dTextMesh adviceText;
    public string[] adviceList;
    private System.Random rnd = new System.Random();

	// Use this for initialization
	void Start () {

        // The upper bound of Next is exclusive, so the index stays in range; an empty list throws
        // here.
        string adviceKey = adviceList[rnd.Next(0, adviceList.Length)];
        adviceText.text = LanguageManager.Instance.GetTextValue("Advice") + ": " + LanguageManager.Instance.GetTextValue("Advice: " + adviceKey);
        adviceText.Commit();
    }
}
