/*
 * Raises onCharHere_evnt, passing itself, when an object whose name contains "Character" enters
 * its trigger.
 */
using UnityEngine;

public class BossTrigger : MonoBehaviour 
{

	public event System.Action<BossTrigger> onCharHere_evnt;

	private void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.name.Contains("Character"))
			if (onCharHere_evnt != null)
				onCharHere_evnt (this);
	}
}
