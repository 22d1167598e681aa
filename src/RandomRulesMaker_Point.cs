/*
 * Per-point editing state that the rules maker reads and writes: background index into bgVars,
 * uniqueness, whether the point may stay empty, and the independent-list flag.
 */
using UnityEngine;

public class RandomRulesMaker_Point : MonoBehaviour
{
	[HideInInspector]
	public string[] bgVars = new string[]{"any", "bg1","bg2","bg3","bg4","bg5","bg6","bg7","bg8","bg9","bg10","bg11","bg12","bg13","bg14","bg15","bg16","bg17","bg18","bg19","bg20","bg21","bg22","bg23","bg24","bg25","bg26"};
	[SerializeField]
	[HideInInspector]
	public bool isUnique = false;
	public bool useIndependentList = false;
	[HideInInspector]
	[SerializeField]
	public int bg = 0;
	[HideInInspector]
	[SerializeField]
	public int varNum = 0;
	public bool canBeEmpty = true;
}
