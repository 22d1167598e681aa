using System;
using System.IO;
using System.Runtime.CompilerServices;
using Xunit;

// The engine's scene and the game's singletons are statics, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	static class TestSetup
	{
		/// <summary>
		/// Points the data folder (saves, PlayerPrefs) at a fresh temporary folder before anything
		/// reads it.
		/// </summary>
		[ModuleInitializer]
		internal static void Init()
		{
			string data = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(data);
			Environment.SetEnvironmentVariable("XDG_DATA_HOME", data);
		}

		/// <summary>
		/// An empty scene and no subscriptions left by an earlier test's objects (the game drops
		/// them when its level is destroyed).
		/// </summary>
		internal static void newScene()
		{
			UnityEngine.Engine.Reset();
			NotificationCenter.getI.flush();
		}

		/// <summary>
		/// An empty scene, the shipped save and no PlayerPrefs: the game as on its first start.
		/// </summary>
		internal static void firstStart()
		{
			newScene();
			string prefs = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Game", "PlayerPrefs.xml");
			if (File.Exists(prefs))
				File.Delete(prefs);
			UnityEngine.Engine.Reset();
			DbManager.instance.deleteAllUserData();
		}
	}
}
