/*
 * A navigation node. connectedPoints is copied, without nulls, into connectedWaypoints on the
 * first search, and findWay searches depth-first, keeping to floors between the start and target
 * floors. Temporary waypoints can be attached and are removed again when destroyed.
 */
using UnityEngine;
using System;
using System.Collections;

public class WayPoint : MonoBehaviour {
	public GameObject[] connectedPoints;
	public ArrayList connectedWaypoints = null;

	public event Action<GameObject> onDestroy_evnt;

	private void parseConnectedWaypoints () {

		connectedWaypoints = new ArrayList ();
		for (int i = 0; i < connectedPoints.Length; i++) {
			if (connectedPoints[i] != null) {
				connectedWaypoints.Add (connectedPoints [i]);
			}
		}
	}

	/// <summary>
	/// connectedWaypoints must already exist from an earlier findWay. The destroy hook removes the
	/// temporary waypoint again.
	/// </summary>
	public void addTempWaypoint (GameObject tempWaypoint_in) {
		tempWaypoint_in.GetComponent<WayPoint> ().onDestroy_evnt += onTempWaypointDestroy;
		connectedWaypoints.Add (tempWaypoint_in);
	}

	/// <summary>
	/// checkedWaypoints is shared through the recursion and never unmarked, so the first path found
	/// is returned, not the shortest. The result runs from the target back and leaves out the
	/// start: for A to B to C it is [C, B]. null means no path was found.
	/// </summary>
	public ArrayList findWay(GameObject targetWaypoint, int currentFloorNum, int targetFloorNum, ArrayList checkedWaypoints = null) {
		if (checkedWaypoints == null){
			checkedWaypoints = new ArrayList();
		}
		
		checkedWaypoints.Add (gameObject);
		
		if (connectedWaypoints == null) {
			parseConnectedWaypoints ();

		}
		
		ArrayList way = null;
		if(gameObject == targetWaypoint) {
			way = new ArrayList();
		}else if (way == null) {
			int waypointsCount = connectedWaypoints.Count;
			
			for (int i = 0; i < waypointsCount; i++) {
				if(connectedWaypoints[i] != null && !checkedWaypoints.Contains(connectedWaypoints[i])) {
					GameObject waypoint = connectedWaypoints[i] as GameObject;
					Transform waypointContainer = waypoint.transform.parent;
					
					int waypointFloorNum = -1;
					
					// Home counts as floor 100. First and hidden floors parse their own name after
					// floor_, so floor_-3 gives -3, and other waypoints parse the name of their
					// parent.
					if (waypointContainer.name == "Home") {
						waypointFloorNum = 100;
					}else if (waypointContainer.GetComponent<Floor>() != null && (waypointContainer.GetComponent<Floor>().isFirstFloor || waypointContainer.GetComponent<Floor>().isSuperSecretFloor)){
						waypointFloorNum = Convert.ToInt32(waypointContainer.name.Substring(6));
					}else{
						waypointFloorNum = Convert.ToInt32(waypointContainer.parent.name.Substring(6));
					}
					
					if ((waypointFloorNum <= currentFloorNum && waypointFloorNum >= targetFloorNum) 
					    || (waypointFloorNum >= currentFloorNum && waypointFloorNum <= targetFloorNum )){
						way = (connectedWaypoints[i] as GameObject).GetComponent<WayPoint> ().findWay (targetWaypoint, currentFloorNum, targetFloorNum, checkedWaypoints);
						if (way != null){
							way.Add (connectedWaypoints[i]);
							break;
						}
					}
				}
			}
		}
		return way;
	}

	public void onTempWaypointDestroy (GameObject tempWaypoint_in) {
		tempWaypoint_in.GetComponent<WayPoint> ().onDestroy_evnt -= onTempWaypointDestroy;
		connectedWaypoints.Remove (tempWaypoint_in);
	}

	void OnDestroy () {
		if (onDestroy_evnt != null) {
			onDestroy_evnt (gameObject);
		}
	}
}
