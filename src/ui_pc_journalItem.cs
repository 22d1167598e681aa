/*
 * Shows one journal row with its icon and localized name, and a "new" marker when the entry's
 * is_new value is "True" or "true". A press clears that flag, saves the entry, then raises
 * onDown_evnt.
 */
using UnityEngine;
using System.Xml;

public class UI_PC_JournalItem : MonoBehaviour {
    public tk2dSprite icon;
    public tk2dTextMesh nameTxt;
    public GameObject selected;
    public GameObject newInfo;
    [HideInInspector]
    public XmlNode config;

    bool isNew;
    DbObject data;
    bool isSelected;

    public event System.Action<UI_PC_JournalItem> onDown_evnt;

    /// <summary>
    /// config must hold "icon" and "name" attributes; the name also builds the localization key.
    /// </summary>
    public void configurate(DbObject data_in, XmlNode itemConfig_in) {
        data = data_in;
        config = itemConfig_in;
        icon.SetSprite(config.Attributes["icon"].Value);
        nameTxt.text = LanguageManager.Instance.GetTextValue("JournalName: " + config.Attributes["name"].Value);
        nameTxt.Commit();
        newInfo.SetActive(data.getDataValue("is_new") == "True" || data.getDataValue("is_new") == "true");

    }

    void OnMouseDown() {
        data.setDataValue("is_new","false");
        DbManager.instance.save(data);
        if (onDown_evnt != null) {
            onDown_evnt(this);
        }
    }
}
