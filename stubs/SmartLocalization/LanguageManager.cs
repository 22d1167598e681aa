// Stand-in for the Smart Localization 1.x plug-in: LanguageManager. Texts come from
// Resources/Localization/<code>.xml, plain <root><text key="..">value</text>...</root>; English ("en")
// is loaded on first use. A key the language lacks gives its English text, a key no file has gives
// the key itself back (never null), and a language without a file falls back to English.
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class LanguageManager : MonoBehaviour
{
	static LanguageManager instance;

	/// <summary>Code of the loaded language.</summary>
	public string language = "en";

	public event ChangeLanguageEventHandler OnChangeLanguage;

	Dictionary<string, string> texts;

	/// <summary>The manager, on a kept object named "LanguageManager" created on first use.</summary>
	public static LanguageManager Instance
	{
		get
		{
			if (instance == null) {
				GameObject go = new GameObject("LanguageManager");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<LanguageManager>();
			}
			if (instance.texts == null) instance.Load(instance.language);
			return instance;
		}
	}

	void Awake()
	{
		if (instance == null) instance = this;
		if (texts == null) Load(language);
	}

	/// <summary>The text for key in the current language; the key itself when it has none.</summary>
	public string GetTextValue(string key)
	{
		string value;
		if (key != null && texts != null && texts.TryGetValue(key, out value)) return value;
		return key ?? "";
	}

	/// <summary>Loads the language (English when it has no file) and raises OnChangeLanguage.</summary>
	public void ChangeLanguage(string languageName)
	{
		Load(languageName);
		if (OnChangeLanguage != null) OnChangeLanguage(this);
	}

	void Load(string code)
	{
		texts = new Dictionary<string, string>();
		Read("en");
		if (string.IsNullOrEmpty(code) || (code != "en" && !Read(code))) {
			Debug.LogWarning("No localization file for language " + code + ", using en");
			code = "en";
		}
		language = code;
	}

	/// <summary>Adds the texts of a language's file over those already loaded; false without a file.</summary>
	bool Read(string code)
	{
		TextAsset file = Resources.Load("Localization/" + code) as TextAsset;
		if (file == null) return false;
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(file.text);
		foreach (XmlNode node in doc.DocumentElement.SelectNodes("text"))
			if (node.Attributes["key"] != null) texts[node.Attributes["key"].Value] = node.InnerText;
		return true;
	}
}
