// The example start: does the engine's part for the boot scene. It builds the scene's objects
// (GameStart and its two videos, each under its parent), runs frames and prints the log and the
// scene the game asks for next. Any argument "--skip" presses a key once per video.
using System;
using UnityEngine;

static class Program
{
	static int Main(string[] args)
	{
		bool skip = Array.IndexOf(args, "--skip") >= 0;
		string nextScene = null;
		Engine.SceneLoaded = name => nextScene = name;

		GameStart start = BuildBootScene();
		Console.WriteLine("boot scene built: " + start.name);

		float seconds = 0f;
		for (int frame = 1; nextScene == null && seconds < 30f; frame++)
		{
			if (skip && frame % 30 == 0)
				Engine.PressKey(KeyCode.Space);
			Engine.Step(1f / 30f);
			Engine.ReleaseKey(KeyCode.Space);
			seconds += 1f / 30f;
		}

		if (nextScene == null)
		{
			Console.WriteLine("no scene was asked for");
			return 1;
		}
		Console.WriteLine(string.Format("after {0:0.0} s the game asks for the scene: {1}", seconds, nextScene));
		return 0;
	}

	static GameStart BuildBootScene()
	{
		GameObject boot = new GameObject("GameStart");
		GameStart start = boot.AddComponent<GameStart>();
		start.publisherVideo = Video("publisher_video");
		start.developerVideo = Video("developer_video");
		return start;
	}

	static VideoTexture Video(string parentName)
	{
		GameObject parent = new GameObject(parentName);
		parent.SetActive(false);
		GameObject video = new GameObject("video");
		video.transform.parent = parent.transform;
		return video.AddComponent<VideoTexture>();
	}
}
