/*
 * Records achievements in the save database and adds an achievements table to a save that lacks
 * one. achievementUnlocked does nothing while lockByDemo is set. checkIfUserHasAchievementsInDB
 * copies the achievements node from the bundled Db resource into the storage document, then
 * reloads the database from the combined XML.
 */
using UnityEngine;
using System.Xml;




public class SelvolioAchievementsManager : MonoBehaviour{

	public bool lockByDemo = false;
	public bool isAuthenticated = false;

    public SelvolioAchievementsManager() {
    }
    private static SelvolioAchievementsManager mgr = new SelvolioAchievementsManager();
    public static SelvolioAchievementsManager getI {
        get {
            return mgr;
        }
    }
    /// <summary>
    /// Marks the achievement's row of the save's achievements table as unlocked.
    /// </summary>
    public void achievementUnlocked(string achievementName) {
        // Only a found row that is not yet unlocked is changed and saved, so repeated calls add no
        // extra saves.
        if(lockByDemo){return;}
        DbObject achievement = DbManager.instance.getDataFromTable("achievements", "name", achievementName);
        if (achievement != null && achievement.getDataValue("is_unlocked") != "True") {
            achievement.setDataValue("is_unlocked", "True");
            DbManager.instance.save(achievement);
        }
	}

    public void checkIfUserHasAchievementsInDB() {
        // The XPath //achievements searches the whole storage document, so an achievements node
        // anywhere in it stops the copy.
        if (DbManager.instance.storage.FirstChild.SelectSingleNode("//achievements") != null) {
            return;
        }

        TextAsset tempTextAsset = Resources.Load<TextAsset>("Db");
        XmlDocument tempXmlDoc = new XmlDocument();
        tempXmlDoc.LoadXml(tempTextAsset.text);
        // ImportNode with deep set to true copies the node and all its descendants into the
        // storage document, which AppendChild needs for a node that came from another document.
        XmlNode tempNode = DbManager.instance.storage.ImportNode(tempXmlDoc.FirstChild.SelectSingleNode("//achievements"), true);
        DbManager.instance.storage.FirstChild.AppendChild(tempNode);
        DbManager.instance.loadWithOutsideSaves(DbManager.instance.storage.OuterXml);
    }
    
	public void init(){
	}	

	public void syncWithDb(){
        
    }
}
