// Stand-in for the Unity engine (UnityEngine.Cloud.Analytics): logs and records what the game reports.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Cloud.Analytics
{
	public static class UnityAnalytics
	{
		public static readonly List<string> startedAppIds = new List<string>();
		public static readonly List<KeyValuePair<string, Dictionary<string, object>>> events = new List<KeyValuePair<string, Dictionary<string, object>>>();

		/// <summary>
		/// Only records and logs the id; unlike Unity, nothing is sent to the analytics service.
		/// </summary>
		public static void StartSDK(string appId)
		{
			startedAppIds.Add(appId);
			Debug.Log("UnityAnalytics.StartSDK: " + appId);
		}

		public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			Dictionary<string, object> copy = eventData == null ? new Dictionary<string, object>() : new Dictionary<string, object>(eventData);
			events.Add(new KeyValuePair<string, Dictionary<string, object>>(customEventName, copy));
			Debug.Log("UnityAnalytics.CustomEvent: " + customEventName + " {" + string.Join(", ", copy.Select(kv => kv.Key + "=" + kv.Value)) + "}");
		}
	}
}
