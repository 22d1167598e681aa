/*
 * Marks an object with the kind of drop it is.
 */
using UnityEngine;

public class DropItem : MonoBehaviour {
	#region public variables
	public DropType dropType;
	#endregion
	
	public enum DropType {
		Equipment,
		Goods,
		Story
	}
}
