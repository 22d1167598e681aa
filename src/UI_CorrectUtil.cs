/*
 * Snaps this object's x and y onto one of the tk2d camera's anchor children, keeping its own z,
 * once at start and, with alwaysUpdate, every frame.
 */
using UnityEngine;

public class UI_CorrectUtil : MonoBehaviour
{
	[HideInInspector, SerializeField]
	private int numOfAnchor;
	
	/// <summary>
	/// numOfAnchor indexes this array, so it must stay within 0 to 8; for example 3 looks up the
	/// child named Anchor (MiddleCenter).
	/// </summary>
	string[] anchorNames = new string[]
	{
		"LowerCenter", "LowerLeft", "LowerRight", "MiddleCenter", "MiddleLeft", "MiddleRight", "UpperCenter", "UpperLeft", "UpperRight",
	};
	
	private Vector2 lastResolution = Vector2.zero;
	
	public bool alwaysUpdate = false;
	
	// Use this for initialization
	void Start()
	{
		Vector3 center = tk2dCamera.inst.transform.FindChild("Anchor ("+anchorNames[numOfAnchor]+")").transform.position;
		transform.position = new Vector3(center.x, center.y, transform.position.z);
	}
	
	// Update is called once per frame
	void Update()
	{
		if (alwaysUpdate){
			Vector3 center = tk2dCamera.inst.transform.FindChild("Anchor ("+anchorNames[numOfAnchor]+")").transform.position;
			transform.position = new Vector3(center.x, center.y, transform.position.z);
		}
	}
}
