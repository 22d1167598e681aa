// Stand-in for the video-texture plug-in: play() starts a video that draws nothing and never ends
// by itself; isPlaying records that it was started.
using UnityEngine;

public class VideoTexture : MonoBehaviour
{
	public bool isPlaying;

	public void play() { isPlaying = true; }
}
