/*
 * Test helpers that step the engine while real time passes, and that add a component on a new
 * named object.
 */
using System;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

namespace Game.Tests
{
	/// <summary>
	/// Runs frames while the loopback servers answer on their own threads.
	/// </summary>
	static class Frames
	{
		/// <summary>
		/// Returns true once done holds, and false after more than the given wall-clock seconds. If
		/// done is already true, no frame runs.
		/// </summary>
		public static bool Until(Func<bool> done, double seconds = 10)
		{
			Stopwatch clock = Stopwatch.StartNew();
			while (!done())
			{
				if (clock.Elapsed.TotalSeconds > seconds)
					return false;
				Engine.Step(Engine.FrameTime);
				// The short sleep gives the other threads time to answer between frames.
				Thread.Sleep(2);
			}
			return true;
		}

		public static T Add<T>(string name, Transform parent = null) where T : Component
		{
			GameObject go = new GameObject(name);
			if (parent != null)
				go.transform.parent = parent;
			return go.AddComponent<T>();
		}
	}
}
