/*
 * Wraps Unity Analytics: every access to getI starts the SDK before returning the shared instance.
 * sendCustomEvent sends a named event and uses an empty parameter dictionary when none is given.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Cloud.Analytics;

public class AnaliticsManager : MonoBehaviour {
	private static AnaliticsManager mgr = new AnaliticsManager ();

	public AnaliticsManager () {
	}
	
	public static AnaliticsManager getI {
		get {
			UnityAnalytics.StartSDK ("YOUR_ANALYTICS_APP_ID");
			return mgr;
		}
	}

	public void sendCustomEvent(string eventName, Dictionary<string,object> eventParams = null) {

		if (eventParams == null) {
			eventParams = new Dictionary<string, object>();
		}

		UnityAnalytics.CustomEvent(eventName, eventParams);
	}
}
