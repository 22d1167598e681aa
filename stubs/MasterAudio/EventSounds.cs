// Stand-in for the Master Audio plug-in's EventSounds component: no sound is played; the custom
// event names it receives are recorded in order in receivedEvents.
using System.Collections.Generic;
using UnityEngine;

public class EventSounds : MonoBehaviour, ICustomEventReceiver
{
	/// <summary>Every event name received, oldest first.</summary>
	public List<string> receivedEvents = new List<string>();
	public bool isRegistered;

	public void CheckForIllegalCustomEvents() { }

	public void ReceiveEvent(string customEventName) { receivedEvents.Add(customEventName); }

	public bool SubscribesToEvent(string customEventName) { return true; }

	public void RegisterReceiver() { isRegistered = true; }

	public void UnregisterReceiver() { isRegistered = false; }
}
