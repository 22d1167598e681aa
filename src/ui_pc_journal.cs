/*
 * Builds the journal list each time the panel is enabled. On first enable it loads the row prefab
 * and the XML config once. Each entry in the character's journal becomes a row paired with the XML
 * node whose "name" matches its "identity". The title shows the count out of 52, and the
 * achievement is unlocked at 52. Clicking a row stores its config in itemForShowConfig for the
 * showcase to read and posts notifications that swap the views.
 */
using UnityEngine;
using System.Collections;
using System.Xml;


public class UI_PC_Journal : MonoBehaviour {

    public GameObject emptyText;
    public Transform itemsContainer;
		public tk2dTextMesh titleText;

    XmlNodeList itemsXMLList;
    Object journalItemPrefab;

    /// <summary>
    /// Set by layoutItems and read by correctScrollableArea, so the list must be laid out first.
    /// </summary>
    int numOfJournalItems;
		
    [HideInInspector]
    public XmlNode itemForShowConfig;
		

    void loadConfigXML()  {
        TextAsset itemsTextXmlAsset = Resources.Load<TextAsset>("journal_items_config");
        XmlDocument itemsDocument = new XmlDocument();
        itemsDocument.LoadXml(itemsTextXmlAsset.text);
        itemsXMLList = itemsDocument.SelectSingleNode("//items").ChildNodes;
    }
		
		void OnEnable(){
				if(journalItemPrefab == null){
						journalItemPrefab = Resources.Load("UI/pc/ui_pc_journalItem");
				}
				if(itemsXMLList == null){
						loadConfigXML();
				}
				layoutItems();
		}
		
    void layoutItems() {
				// Old rows are removed first, so re-enabling never stacks a second copy of the
				// list.
				clear();
				
        ArrayList addedJournalItems = Character.getInstance().model.getJournalItems();
        numOfJournalItems = addedJournalItems.Count;
        for(int i = 0; i < numOfJournalItems; i++) {
            DbObject journalEntry = addedJournalItems[i] as DbObject;
            GameObject journalItem = Instantiate(journalItemPrefab)as GameObject;
            journalItem.transform.parent = itemsContainer;
            // Rows are 49 units apart going down: the third (i = 2) sits at y = -98.
            journalItem.transform.localPosition = new Vector3(0, -i*49, 0);		
            UI_PC_JournalItem journal_itemScript = journalItem.GetComponent<UI_PC_JournalItem>();
            journal_itemScript.configurate(journalEntry, findItemWithName(journalEntry.getDataValue("identity")));
            journal_itemScript.onDown_evnt += onJournalItemClick;
        }
				
        emptyText.gameObject.SetActive(numOfJournalItems == 0);
				correctScrollableArea();
				
				if(numOfJournalItems == 52) {
					SelvolioAchievementsManager.getI.achievementUnlocked("achievement_4");
				}
				titleText.text = LanguageManager.Instance.GetTextValue("Journal") + ": " + numOfJournalItems + "/52";
				titleText.Commit();   
    }


    /// <summary>
    /// Returns the first node whose "name" attribute equals the argument, or null if none matches.
    /// </summary>
    XmlNode findItemWithName(string name_in) {
        XmlNode resultNode = null;
        for(int i = 0; i < itemsXMLList.Count; i++) {
            XmlNode itemNode = itemsXMLList[i];
            if(itemNode.Attributes["name"].Value == name_in) {
                resultNode = itemNode;
                break;
            }
        }
        return resultNode;
    }
		
		/// <summary>
		/// The first five rows fit without scrolling: 5 or fewer rows give length 0, and 10 rows
		/// give (10-5)*49 = 245.
		/// </summary>
		void correctScrollableArea() {
		    tk2dUIScrollableArea scrollableArea = transform.FindChild("ScrollableArea").GetComponent<tk2dUIScrollableArea>();
        float contentLength = 0;     
        if(numOfJournalItems > 4) {
            contentLength = (numOfJournalItems-5)*49;
        }
        scrollableArea.ContentLength = contentLength; 
		}


    void clear() {
       removeAllJournalItems();
    }

    void removeAllJournalItems() {
        for(int i = 0; i < itemsContainer.childCount; i++) {
            // Unsubscribes before destroying; Unity destroys at the end of the frame, so
            // childCount and the indices stay valid during the loop.
            itemsContainer.GetChild(i).GetComponent<UI_PC_JournalItem>().onDown_evnt -= onJournalItemClick;
            Destroy(itemsContainer.GetChild(i).gameObject);
        }
    }
		
		
    void onJournalItemClick(UI_PC_JournalItem journalItem_in) {
        itemForShowConfig = journalItem_in.config;
        NotificationCenter.getI.postNotification("hideInventory", this);
        NotificationCenter.getI.postNotification("uiShowJournalShowcase", this);
        NotificationCenter.getI.postNotification("hideWeaponsChanger", this);
    }
}
