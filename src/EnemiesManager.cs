/*
 * Caches the enemies table rows by name on the first lookup, and getEnemyDataByName returns null
 * for an unknown name.
 */
using UnityEngine;
using System.Collections;

public class EnemiesManager : MonoBehaviour {
	private static EnemiesManager mgr = new EnemiesManager();

	public EnemiesManager () {
		mgr = this;
	}

	public static EnemiesManager getI {
		get {
			return mgr;
		}
	}

	public float currentGameplaySpeed = 1f;
	private Hashtable _enemiesData = null;

	private Hashtable enemiesData {
		get {
			if (_enemiesData == null) {
				loadData();
			}

			return _enemiesData;
		}
	}

	public DbObject getEnemyDataByName (string enemyName) {
		return (DbObject)enemiesData [enemyName];
	}

	private void loadData () {
		ArrayList enemiesDataArray = DbManager.instance.fetch ("enemies");
		// The field is set before the loop because Add goes through the property, which would
		// otherwise call loadData again. A duplicate enemy name makes Hashtable.Add throw.
		_enemiesData = new Hashtable();

		foreach(DbObject row in enemiesDataArray) {
			enemiesData.Add (row.getDataValue ("name"), row);
		}
	}
}
