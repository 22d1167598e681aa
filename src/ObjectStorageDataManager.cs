using UnityEngine;
using System.Collections;

/// <summary>
/// Looks up how a room object is built (prefab, interactive component, group, first state) in
/// object_storage.
/// </summary>
public class ObjectStorageDataManager {
	public ObjectStorageDataManager() {
		mgr = this;
	}

	private static ObjectStorageDataManager mgr = new ObjectStorageDataManager();
	public static ObjectStorageDataManager getI {
		get {
			return mgr;
		}
	}

	/// <summary>
	/// Returns null for a name missing from object_storage, which GameData builds as plain decor.
	/// </summary>
	public DbObject getDataForItemWithName(string itemName) {
		return DbManager.instance.getDataFromTable("object_storage", "name", itemName);
	}
}
