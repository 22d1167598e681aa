/*
 * Keeps cutscene state as strings in the cutscenes table. setCurrentCutscene marks the named row's
 * is_current True and every other row False, saving each row, and getCurrentCutscene returns the
 * name of the row marked True.
 */
using UnityEngine;
using System.Collections;

public class CutscenesManager : MonoBehaviour {
	private static CutscenesManager mgr = new CutscenesManager();
	public static CutscenesManager getI {
		get {
			return mgr;
		}
	}

	public bool isShowcaseMode = false;
	public bool isEnd = false;
	public string cutsceneForShow;

	public void setCurrentCutscene (string cutsceneName) {
		ArrayList cutscenes = DbManager.instance.fetch ("cutscenes");

		for (int i = 0; i < cutscenes.Count; i++) {
			DbObject cutscene = cutscenes[i] as DbObject;

			if (cutscene.getDataValue ("name") == cutsceneName) {
				cutscene.setDataValue ("is_current", "True");
			}else {
				cutscene.setDataValue ("is_current", "False");
			}

			DbManager.instance.save (cutscene);
		}
	}

	/// <summary>
	/// end_4 is stored on the end_3 row as Truely. Any other name is set to True unless its row
	/// already holds Truely, so that value is never lowered. Every row is saved, changed or not,
	/// and GameData treats both values as unlocked.
	/// </summary>
	public void unlockCutscene (string cutsceneName) {
		bool isTrulyEnd = cutsceneName == "end_4";
		
		if (cutsceneName == "end_4") {
			cutsceneName = "end_3";
		}

		ArrayList cutscenes = DbManager.instance.fetch ("cutscenes");
		
		for (int i = 0; i < cutscenes.Count; i++) {
			DbObject cutscene = cutscenes[i] as DbObject;
			
			if (cutscene.getDataValue ("name") == cutsceneName) {
				if (isTrulyEnd) {
					cutscene.setDataValue ("is_unlocked", "Truely");
				}else if (cutscene.getDataValue ("is_unlocked") != "Truely"){	
					cutscene.setDataValue ("is_unlocked", "True");
				}
			}

			DbManager.instance.save (cutscene);
		}
	}

	public string getCurrentCutscene () {
		return DbManager.instance.getDataFromTable ("cutscenes", "is_current", "True").getDataValue ("name");
	}
}
