/*
 * Holds connection state, a channel name, and damage and enemy health multipliers as public
 * fields, shared through the static instance returned by getI.
 */
using UnityEngine;

public class LivestreamGlobal : MonoBehaviour {
    private static LivestreamGlobal mgr = new LivestreamGlobal();
    public static LivestreamGlobal getI {
        get {
            return mgr;
        }
    }
    public bool isConnected;
    public string channelName = string.Empty;
    public float enemiesHealthModification = 1.8f;
    public float heroDamageExtraModification = 1f;
    public float damageKoeff;
}
