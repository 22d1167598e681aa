/*
 * Moves a GameObject along a graph of WayPoint objects. findPath chooses the target waypoint and,
 * if the mover is between two points, links in a temporary waypoint at its position. It then works
 * out start and target floor indexes from the waypoints' parents, gets a route from
 * WayPoint.findWay and starts the moving coroutine. Each frame the coroutine steps toward the next
 * route point, reports facing and vertical direction through events, and notifies AreaClick and
 * floor/room listeners as waypoints are reached. The walk stops early in a room center that holds
 * a living enemy. At the end the coroutine raises onMovingEnded and deletes this mover's temporary
 * waypoints.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Pathfinder : MonoBehaviour 
{
	public event Action<bool> checkFlipX;
    public event Action<int> checkYDirection;
	public event Action<Dictionary<string, string>> checkFloorAndWaypoint;
    /// <summary>
    /// add removes the handler before adding it, so subscribing the same handler twice through this
    /// accessor leaves one copy.
    /// </summary>
    public event Action OnChangedRoomEnentHandler
    {
        add
        {
            this.onChangedRoom -= value;
            this.onChangedRoom += value;
        }
        remove
        {
            onChangedRoom -= value;
        }
    }

	public event Action<Pathfinder> onMovingEnded;
    private event Action onChangedRoom;
	public GameObject currentWayPoint;
	public GameObject targetWayPoint;
	private GameObject nextPoint;
	private ArrayList tempWayPoints = new ArrayList();
    public object currentArea
    {
        get
        {
            return _currentArea;
        }
        set
        {
            _currentArea = value;
        }
    }
    /// <summary>
    /// The property above only reads and writes this public field.
    /// </summary>
    public object _currentArea;

 	public bool isMoving;
 	public float moveSpeed;
 
 	/// <summary>
 	/// Holds the route in walking order, index 0 first, after findPath reverses the list from
 	/// findWay.
 	/// </summary>
 	public ArrayList movingPath = new ArrayList();

 	/// <summary>
 	/// Targets either an area (its "waypoint" child) or a preset waypoint. Returns false when the
 	/// area is not a GameObject, is already the target, or the target has no parent, and when the
 	/// mover already stands on the target.
 	/// </summary>
 	public bool findPath(object inArea = null, GameObject targetWaypointPreSet = null)
 	{
		if (inArea != null)
		{
			GameObject area = inArea as GameObject;
			if (area == null)
			{
				return false;
			}
			if (this.targetWayPoint != null && area != null)
			{
				// The area's "waypoint" child must exist; retargeting to the current target
				// returns false and leaves the running walk alone.
				if (this.targetWayPoint == area.transform.FindChild("waypoint").gameObject)
				{
					return false;
				}
				if (this.isMoving)
				{
					base.StopCoroutine("moving");
				}
			}
			this.targetWayPoint = area.transform.FindChild("waypoint").gameObject;
		}
		else
		{
			// With no area given, the preset waypoint becomes the target; a null preset ends at
			// the parent check below with false.
			if (this.isMoving)
			{
				base.StopCoroutine("moving");
			}
			this.targetWayPoint = targetWaypointPreSet;
		}

		// Kept so the route can be recomputed from here when the route from the temporary point
		// runs back through nextPoint.
		GameObject previousWayPoint = this.currentWayPoint;
		// A temporary waypoint at the current position lets a route start mid-edge; it is linked
		// to both ends of the edge being walked, tagged per kind of mover and kept in this mover's
		// list so removeTempWaypoints deletes only this mover's temps.
		GameObject tempWayPoint = new GameObject("temp_waypoint");
		this.tempWayPoints.Add(tempWayPoint);

		tempWayPoint.tag = ((base.name == "Character") ? "temp_waypoint_character" : "temp_waypoint_enemy");
		
		// When the mover is not moving, the temporary object is still created, tagged and tracked
		// but gets no WayPoint and no links.
		if (this.isMoving)
		{
			tempWayPoint.transform.position = base.transform.position;
			// Parenting the temp to the current waypoint's parent makes the floor-index lookup
			// below treat it as on the same floor.
			tempWayPoint.transform.parent = this.currentWayPoint.transform.parent;
			WayPoint wayPoint = tempWayPoint.AddComponent<WayPoint>();
			wayPoint.connectedPoints = new GameObject[2];
			wayPoint.connectedPoints[0] = this.currentWayPoint;
			wayPoint.connectedPoints[1] = this.nextPoint;
			this.currentWayPoint.GetComponent<WayPoint>().addTempWaypoint(tempWayPoint);
			this.nextPoint.GetComponent<WayPoint>().addTempWaypoint(tempWayPoint);
			this.currentWayPoint = tempWayPoint;
		}
		// Floor index: a "Home" parent gives 100; a first-floor or super-secret Floor parent gives
		// the number after the first six characters of its own name; any other parent is a room,
		// and the number comes from its parent's name, e.g. a floor name whose seventh character
		// onward is "12" gives 12.
		int startFloorIndex = -1;
		Transform startParent = this.currentWayPoint.transform.parent;
		if (startParent.name == "Home")
		{
			startFloorIndex = 100;
		}
		else if (startParent.GetComponent<Floor>() != null && (startParent.GetComponent<Floor>().isFirstFloor || startParent.GetComponent<Floor>().isSuperSecretFloor))
		{
			startFloorIndex = Convert.ToInt32(startParent.name.Substring(6));
		}
		else
		{
			startFloorIndex = Convert.ToInt32(startParent.parent.name.Substring(6));
		}

		int targetFloorIndex = -1;

		if (this.targetWayPoint == null || this.targetWayPoint.transform.parent == null)
		{
			return false;
		}
		Transform targetParent = this.targetWayPoint.transform.parent;
		if (targetParent.name == "Home")
		{
			targetFloorIndex = 100;
		}
		else if (targetParent.GetComponent<Floor>() != null && (targetParent.GetComponent<Floor>().isFirstFloor || targetParent.GetComponent<Floor>().isSuperSecretFloor))
		{
			targetFloorIndex = Convert.ToInt32(targetParent.name.Substring(6));
		}
		else
		{
			targetFloorIndex = Convert.ToInt32(targetParent.parent.name.Substring(6));
		}

		// Start and target indexes stay valid for the retry because the temp shares the current
		// waypoint's parent.
		this.movingPath = this.currentWayPoint.GetComponent<WayPoint>().findWay(this.targetWayPoint, startFloorIndex, targetFloorIndex, null);
		if (this.movingPath.Contains(this.nextPoint))
		{
			this.currentWayPoint = previousWayPoint;
			this.movingPath = this.currentWayPoint.GetComponent<WayPoint>().findWay(this.targetWayPoint, startFloorIndex, targetFloorIndex, null);
		}
		// Reversing lets the coroutine walk the list from index 0 toward the target.
		this.movingPath.Reverse();
		// An empty path means the mover already stands on the target: nothing moves.
		this.isMoving = this.movingPath.Count > 0;
		// The coroutine starts even for an empty path; it then only removes the temporary
		// waypoints.
		base.StartCoroutine("moving");
		return this.movingPath.Count > 0;
	}

    private bool gotDestination()
    {
        return this.currentWayPoint == this.targetWayPoint;
    }

	private IEnumerator moving()
	{
		if (this.movingPath.Count > 0)
		{
			int pointIndex = 0;
			while (!gotDestination() && pointIndex >= 0)
			{
			    // Clamping keeps the index on the last route entry once it has passed the end.
			    pointIndex = Mathf.Clamp(pointIndex, 0, this.movingPath.Count - 1);
				this.nextPoint = (this.movingPath[pointIndex] as GameObject);
				// Depth is snapped to the next point at once; only x and y are moved gradually.
				base.transform.position = new Vector3(base.transform.position.x, base.transform.position.y, this.nextPoint.transform.position.z);
				// The mover faces left when the next point lies left of the current one.
				bool newFlipX = this.nextPoint.transform.position.x < this.currentWayPoint.transform.position.x;
				if (this.checkFlipX != null)
				{
					this.checkFlipX(newFlipX);
				}
                int directionY = 0;
				// The vertical direction is -1 when the next point is more than 1 unit lower, 1
				// when it is more than 1 unit higher, else 0, e.g. y 5 to y 3.5 differs by 1.5 and
				// gives -1.
				if (this.currentWayPoint.transform.position.y - this.nextPoint.transform.position.y > 1f)
				{
                    directionY = -1;
				}
				else
				{
					if (this.nextPoint.transform.position.y - this.currentWayPoint.transform.position.y > 1f)
					{
                        directionY = 1;
					}
				}
				// On level moves, the hall points force a direction: leftward from
				// "point_hall_top" counts as down, rightward from "point_hall_middle" counts as
				// up.
				if (this.currentWayPoint.name == "point_hall_top" && newFlipX && directionY == 0)
				{
                    directionY = -1;
				}
				if (this.currentWayPoint.name == "point_hall_middle" && !newFlipX && directionY == 0)
				{
                    directionY = 1;
				}
				if (this.checkYDirection != null)
				{
                    this.checkYDirection(directionY);
				}
                Vector3 pointToMove = new Vector3(this.nextPoint.transform.position.x, this.nextPoint.transform.position.y, base.transform.position.z);

				// Each frame moves at most moveSpeed*70*deltaTime units, e.g. 0.1 at 60 fps is
				// about 0.117; MoveTowards never overshoots, so the equality check below is
				// reached exactly.
				base.transform.position = Vector3.MoveTowards(base.transform.position, this.nextPoint.transform.position, this.moveSpeed * 70f * Time.deltaTime);

				if (base.transform.position == this.nextPoint.transform.position)
				{
					this.currentWayPoint = this.nextPoint;
				    pointIndex++;
				    // For the character only, the AreaClick of the area ahead is told about the
				    // approach, looking one point further when the next point is
				    // "point_hall_bottom_left" followed by a "waypoint".
				    if (this.movingPath.Count != pointIndex && base.GetComponent<Character>() != null)
				    {
				        if ((movingPath[pointIndex] as GameObject).name == "point_hall_bottom_left" && (movingPath[pointIndex + 1] as GameObject).name == "waypoint")
				        {
				            (movingPath[pointIndex + 1] as GameObject).transform.parent.GetComponent<AreaClick>().checkByPathfinder();
				        }
				        else if ((movingPath[pointIndex] as GameObject).name == "waypoint")
				        {
				            (movingPath[pointIndex] as GameObject).transform.parent.GetComponent<AreaClick>().checkByPathfinder();
				        }
				    }
					// nextPoint now equals currentWayPoint, so UpdateFloor reports the waypoint
					// just reached.
					this.UpdateFloor();
				    // Entering a room center with a living first enemy stops the walk early; the
				    // waypoint reached then becomes the target below.
				    if (currentWayPoint.transform.parent.name == "room_center")
				    {
                        var enemiesContainer = currentWayPoint.transform.parent.FindChild("enemies");
				        if (enemiesContainer.childCount > 0 && !enemiesContainer.GetChild(0).GetComponent<BaseEnemy>().isDead)
				            break;
				    }
				}
				yield return Time.deltaTime;
			}
			// Reached on arrival and also on an early stop, in both cases marking the waypoint the
			// mover stands on as the target.
			this.targetWayPoint = this.currentWayPoint;
			this.isMoving = false;
			if (this.onMovingEnded != null)
			{
				this.onMovingEnded(this);
			}
		}
		// Runs on every exit, including the empty-path case.
		removeTempWaypoints();
	}

	private void UpdateFloor()
	{
		// Only arrivals at points named "waypoint" report a floor and room change.
		if (this.nextPoint.name == "waypoint")
		{
			Dictionary<string, string> floorWaypointInfo = new Dictionary<string, string>();
			string floorName;
			string roomName;
			// Names follow the floor-index rules in findPath: Home has no room, first-floor and
			// super-secret floors use the floor name for both, and other rooms report their parent
			// floor.
			if (this.currentWayPoint.transform.parent.name == "Home")
			{
				floorName = "Home";
				roomName = string.Empty;
			}
			else
			{
				Floor floor = this.currentWayPoint.transform.parent.GetComponent<Floor>();
				if (floor != null && (floor.isFirstFloor || floor.isSuperSecretFloor))
				{
					floorName = this.currentWayPoint.transform.parent.name;
					roomName = this.currentWayPoint.transform.parent.name;
				}
				else
				{
					floorName = this.currentWayPoint.transform.parent.parent.name;
					roomName = this.currentWayPoint.transform.parent.name;
				}
			}
			floorWaypointInfo.Add("floorName", floorName);
			floorWaypointInfo.Add("roomName", roomName);
			if (this.checkFloorAndWaypoint != null)
			{
				this.checkFloorAndWaypoint(floorWaypointInfo);
			}
			// Room listeners run after the floor/waypoint listeners.
			if (this.onChangedRoom != null)
			{
				this.onChangedRoom();
			}
		}
	}

	/// <summary>
	/// Returns true, raises onMovingEnded and removes temporary waypoints when the character is in
	/// a room_center with a living enemy and the target's floor index is not above the character's.
	/// </summary>
	private bool checkForEnemyOnPath()
    {
        bool result = false;
        Debug.Log(Convert.ToInt32(this.targetWayPoint.transform.parent.parent.name.Substring(6)));
        Debug.Log(Convert.ToInt32(Character.getInstance().model.floor_name.Substring(6)));
        Debug.Log(Character.getInstance().model.room_name);
        bool analyseResult = analyseIfIsNearEnemy();
        Debug.Log(analyseResult);
        if (analyseResult && Character.getInstance().model.room_name == "room_center" && Convert.ToInt32(this.targetWayPoint.transform.parent.parent.name.Substring(6)) <= Convert.ToInt32(Character.getInstance().model.floor_name.Substring(6)))
        {
            result = true;
			if (this.onMovingEnded != null)
			{
				this.onMovingEnded(this);
			}
			removeTempWaypoints();
        }
        return result;
    }

    /// <summary>
    /// True when any enemy under the character's current room's "enemies" child is not dead; the
    /// room is found by the floor and room names in the character model.
    /// </summary>
    private bool analyseIfIsNearEnemy()
    {
        bool result = false;
        Transform roomEnemies = GameObject.Find(Character.getInstance().model.floor_name).transform.FindChild(Character.getInstance().model.room_name).FindChild("enemies");
        for (int i = 0; i < roomEnemies.childCount; i++)
        {
            if (!roomEnemies.GetChild(i).GetComponent<BaseEnemy>().isDead)
            {
                result = true;
                break;
            }
        }
        return result;
    }

	private void removeTempWaypoints()
	{
		// Only this mover's own temps are removed, found by the tag set in findPath.
		string tempTag = base.name == "Character" ? "temp_waypoint_character" : "temp_waypoint_enemy";
		GameObject[] objectsWithTag = GameObject.FindGameObjectsWithTag(tempTag);
		foreach (GameObject obj in objectsWithTag)
		{
			if (this.tempWayPoints.Contains(obj))
			{
				// The object is dropped from the list before it is destroyed, so the list never
				// keeps a destroyed temp.
				this.tempWayPoints.Remove(obj);
				UnityEngine.Object.Destroy(obj);
			}
		}
	}
}
