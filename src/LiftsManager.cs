/*
 * Decides whether the lift on a floor can be used and, if not, whether power is the cause.
 * checkLiftIsEnabled returns a Hashtable whose is_enabled and by_electricity entries both start
 * false.
 */
using UnityEngine;
using System.Collections;
public class LiftsManager : MonoBehaviour{
    public LiftsManager(){
        mgr = this;
    }

    private static LiftsManager mgr = new LiftsManager();
    public static LiftsManager getI{
        get{
            return mgr;
        }
    }
    public Hashtable checkLiftIsEnabled(int numOfFloor ){
        Hashtable resultData = new Hashtable();
        resultData.Add("is_enabled",false);
        resultData.Add("by_electricity",false);
        DbManager.instance.addEqualCriteria("name","floor_" + numOfFloor);
		DbObject floorData = DbManager.instance.fetch("floors")[0] as DbObject;
		// A floor whose lift is disabled returns both entries false. An enabled lift on a floor
		// without a shield returns by_electricity true.
		if(floorData.getDataValue("lift_enabled") == "False"){
            return resultData;
        }
		if(floorData.getDataValue("shield_enabled") == "False"){
            resultData["by_electricity"] = true;
            return resultData;
		}
		// The loop checks floor_numOfFloor up to floor_98; numOfFloor 95 runs 4 passes over floors
		// 95 to 98. Any of them without a shield turns the lift off with by_electricity true.
		int floorsIdDown = 99 - numOfFloor;
		resultData["is_enabled"] = true;
		for (int i = 0; i < floorsIdDown; i++) {
			DbManager.instance.addEqualCriteria("name","floor_" + (numOfFloor+i));
			DbObject lowerFloorData = DbManager.instance.fetch("floors")[0] as DbObject;
			if(lowerFloorData.getDataValue("shield_enabled") == "False"){
                resultData["is_enabled"] = false;
                resultData["by_electricity"] = true;
				break;
			}
		}
		return resultData;
	}
}
