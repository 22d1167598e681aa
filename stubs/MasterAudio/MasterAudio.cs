// Stand-in for the Master Audio plug-in: no sound is played. Group volumes, the playlist volume
// and the global pause are remembered so a test can read them.
using System.Collections.Generic;
using UnityEngine;

public class MasterAudio : MonoBehaviour
{
	static readonly Dictionary<string, float> groupVolumes = new Dictionary<string, float>();

	public static float PlaylistMasterVolume { get; set; } = 1;

	/// <summary>True between PauseEverything and UnpauseEverything.</summary>
	public static bool isPaused { get; private set; }

	public static void SetGroupVolume(string sType, float volumeLevel) { groupVolumes[sType] = volumeLevel; }

	/// <summary>The volume last set for the group, 1 when never set.</summary>
	public static float GetGroupVolume(string sType)
	{
		float v;
		return groupVolumes.TryGetValue(sType, out v) ? v : 1;
	}

	public static void PauseEverything() { isPaused = true; }

	public static void UnpauseEverything() { isPaused = false; }
}
