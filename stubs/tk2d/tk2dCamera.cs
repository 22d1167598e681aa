// Stand-in for the 2D Toolkit plug-in: the 2D camera (its static instance) and the platform
// setting. Nothing is drawn.
using UnityEngine;

public class tk2dCamera : MonoBehaviour
{
	public static tk2dCamera inst;

	void Awake() { inst = this; }

	void OnDestroy() { if (inst == this) inst = null; }
}

public class tk2dSystem
{
	/// <summary>Platform name used to pick sprite-sheet resolutions ("desktop" etc.).</summary>
	public static string CurrentPlatform { get; set; }
}
