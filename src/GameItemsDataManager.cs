/*
 * Caches the game_items table on first access, both as the fetched list and as a Hashtable keyed
 * by each row's identity. getDataForItemWithName looks an item up by identity, and
 * getListOfDataWithParam filters the list by one field value.
 */
using UnityEngine;
using System.Collections;
public class GameItemsDataManager{
    private ArrayList _gameItemsDataList;
    private Hashtable _gameItemsData;

    public GameItemsDataManager() {
        mgr = this;
    }

    private static GameItemsDataManager mgr = new GameItemsDataManager();
    public static GameItemsDataManager getI {
        get {
            return mgr;
        }
    }

    /// <summary>
    /// Both lazy properties share loadData, so whichever is read first fills both caches.
    /// </summary>
    private ArrayList gameItemsDataList {
        get {
            if (_gameItemsDataList == null) {
                loadData();
            }
            return _gameItemsDataList;
        }
    }
    private Hashtable gameItemsData {
        get {
            if (_gameItemsData == null) {
                loadData();
            }
            return _gameItemsData;
        }
    }


	/// <summary>
	/// Returns null for an unknown identity, because the Hashtable indexer yields null for a
	/// missing key.
	/// </summary>
	public DbObject getDataForItemWithName(string itemName){
        return gameItemsData[itemName] as DbObject;
	}
	public ArrayList getListOfDataWithParam(string paramName, string value){
		ArrayList objectsWithParam = new ArrayList();  	
		// Walks the list backwards, so matches come out in reverse table order.
		for (int i = gameItemsDataList.Count - 1; i >= 0; i--) {
            DbObject item = gameItemsDataList[i] as DbObject;
            if (item.getDataValue(paramName) == value){
				objectsWithParam.Add(item);
			}
		}
		return objectsWithParam;
	}
    private void loadData(){
        _gameItemsDataList = DbManager.instance.fetch("game_items");
        _gameItemsData = new Hashtable();
        foreach (DbObject itemData in gameItemsDataList) {
            // Hashtable.Add throws on a repeated key, so identities must be unique in game_items.
            _gameItemsData.Add(itemData.getDataValue("identity"), itemData);
        }

	}
}
