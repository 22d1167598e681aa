/*
 * Starts the Unity Analytics SDK with the given project ID when this object starts.
 */
using UnityEngine;
using UnityEngine.Cloud.Analytics;

public class UnityAnaliticsIntegration : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        UnityAnalytics.StartSDK("YOUR_UNITY_ANALYTICS_PROJECT_ID");
    }
}
