/*
 * Runs two simulated devices against a local WebServer to check the cloud-save flow of
 * GloudSyncAgent: making a link code, its five-minute countdown, unlinking, rejecting a device's
 * own or an unknown code, and pulling a save onto a second device. device gives each device its
 * own data folder through XDG_DATA_HOME, resets the engine and user data, points LBCloudSync at
 * the server, builds the menu and opens it through a CloudButton. A second server run shows how a
 * synced device reacts when the service has no account for it. The finally block restores the
 * folder variable and clears state.
 */
using System;
using System.IO;
using Servers;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class CloudSavesTests
	{
		/// <summary>
		/// A device is a data folder of its own (saves and prefs, laid out as the test's one) with the
		/// cloud menu open.
		/// </summary>
		static GloudSyncAgent device(WebServer web, string home, string folder = null)
		{
			// Only folder names are copied from home, not files, so a new device starts with the
			// same layout but no data; a folder passed in is reused as it is, and XDG_DATA_HOME is
			// left unchanged.
			if (folder == null)
			{
				folder = Path.Combine(Path.GetTempPath(), "game-device-" + Guid.NewGuid().ToString("N"));
				foreach (string dir in Directory.GetDirectories(home, "*", SearchOption.AllDirectories))
					Directory.CreateDirectory(folder + dir.Substring(home.Length));
				Environment.SetEnvironmentVariable("XDG_DATA_HOME", folder);
			}
			// The reset and wipe run for both new and reused folders, after the folder variable
			// has been switched.
			Engine.Reset();
			DbManager.instance.deleteAllUserData();
			LBCloudSync.ServerUrl = web.Url;

			GameObject menu = new GameObject("cloud");
			GloudSyncAgent agent = menu.AddComponent<GloudSyncAgent>();
			Transform t = menu.transform;
			// The agent's windows are plain GameObjects with the controls it reads as their
			// children; offline and connected are created but left without a parent.
			agent.backButton = Frames.Add<tk2dUIItem>("back", t);
			agent.syncWindow = new GameObject("sync");
			agent.syncWindow.transform.parent = t;
			// Hidden until the ping is answered, so a wait for it is not passed before.
			agent.syncWindow.SetActive(false);
			agent.startSyncBtn = Frames.Add<tk2dUIItem>("start", agent.syncWindow.transform);
			agent.enterCodeBtn = Frames.Add<tk2dUIItem>("enter_code", agent.syncWindow.transform);
			agent.desyncButton = Frames.Add<tk2dUIItem>("desync", agent.syncWindow.transform);
			agent.statusTxt = Frames.Add<tk2dTextMesh>("status", agent.syncWindow.transform);
			agent.syncSuccessWindow = new GameObject("success");
			agent.syncSuccessWindow.transform.parent = t;
			agent.codeTxt = Frames.Add<tk2dTextMesh>("code", agent.syncSuccessWindow.transform);
			agent.timerTxt = Frames.Add<tk2dTextMesh>("timer", agent.syncSuccessWindow.transform);
			agent.errorWindow = new GameObject("error");
			agent.errorWindow.transform.parent = t;
			agent.errorTxt = Frames.Add<tk2dTextMesh>("error_text", agent.errorWindow.transform);
			agent.enterCodeWindow = new GameObject("enter");
			agent.enterCodeWindow.transform.parent = t;
			agent.codeInput = Frames.Add<tk2dUITextInput>("input", agent.enterCodeWindow.transform);
			agent.codeInputOkButton = Frames.Add<tk2dUIItem>("ok", agent.enterCodeWindow.transform);
			agent.offlineWindow = new GameObject("offline");
			agent.connectedWindow = new GameObject("connected");
			agent.askWindow = new GameObject("ask");
			agent.askWindow.transform.parent = t;
			agent.keepLocalBtn = Frames.Add<tk2dUIItem>("keep_local", agent.askWindow.transform);
			agent.getFromCloudBtn = Frames.Add<tk2dUIItem>("from_cloud", agent.askWindow.transform);
			agent.wheel = new GameObject("wheel");
			agent.wheel.transform.parent = t;
			new GameObject("wheel_out").transform.parent = agent.wheel.transform;
			new GameObject("wheel_in").transform.parent = agent.wheel.transform;

			GameObject button = new GameObject("cloud_button");
			button.AddComponent<tk2dUIItem>();
			// The button is inactive while cloudMenu and stateIcon are set, so CloudButton wakes
			// with both in place; the click after one frame opens the menu.
			button.SetActive(false);
			CloudButton cloud = button.AddComponent<CloudButton>();
			cloud.cloudMenu = agent;
			cloud.stateIcon = Frames.Add<tk2dSprite>("icon", button.transform);
			button.SetActive(true);
			Engine.Step(Engine.FrameTime);
			button.GetComponent<tk2dUIItem>().SimulateClick();
			return agent;
		}

		static void enterCode(GloudSyncAgent agent, string code)
		{
			agent.enterCodeBtn.SimulateClick();
			agent.codeInput.Text = code;
			agent.codeInputOkButton.SimulateClick();
		}

		[Fact]
		public void syncingGivesACodeThatLinksASecondDeviceToTheSave()
		{
			Engine.Reset();
			DbManager.instance.deleteAllUserData();
			// The test's own data folder is kept so each device can copy its layout and the
			// finally block can put it back.
			string home = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
			string scene = null;
			try
			{
				using (WebServer web = new WebServer())
				{
					GloudSyncAgent first = device(web, home);
					Assert.True(Frames.Until(() => first.syncWindow.activeSelf));
					Assert.True(first.enterCodeBtn.gameObject.activeSelf);
					DbObject settings = (DbObject)DbManager.instance.fetch("settings")[0];
					// Difficulty 2 is written and flushed before syncing, so it is the value the
					// second device must get back.
					settings.setDataValue("difficulty", "2");
					DbManager.instance.save(settings);
					DbManager.instance.flush();

					first.startSyncBtn.SimulateClick();
					Assert.True(Frames.Until(() => first.syncSuccessWindow.activeSelf));
					Engine.Step(Engine.FrameTime);
					string code = first.codeTxt.text;
					// A code is six upper-case letters or digits.
					Assert.Matches("^[A-Z0-9]{6}$", code);
					// The countdown starts at five minutes, and the first frame may already show a
					// few seconds less.
					Assert.Matches("^(5:00|4:5[0-9])$", first.timerTxt.text);
					// Four minutes later, one is left; the window goes back to the sync window at zero.
					PlayerPrefs.SetInt("LBCloud_time", LBCloudSync.GetDateTicksInSeconds() - 240);
					Engine.Step(Engine.FrameTime);
					Assert.Matches("^(1:00|0:5[0-9])$", first.timerTxt.text);
					// Stored as 299 seconds ago, only one second of the five minutes is left, so
					// the success window must close within the limit of 3 and hand back to the
					// sync window.
					PlayerPrefs.SetInt("LBCloud_time", LBCloudSync.GetDateTicksInSeconds() - 299);
					Assert.True(Frames.Until(() => !first.syncSuccessWindow.activeSelf, 3));
					Assert.True(first.syncWindow.activeSelf);
					// A new sync is started so the device is linked when it unlinks below.
					first.startSyncBtn.SimulateClick();
					Assert.True(Frames.Until(() => first.syncSuccessWindow.activeSelf));

					// After back, the enter-code button is hidden while the device is linked;
					// desync clears LBCloud_was_synced and shows the button again.
					first.backButton.SimulateClick();
					Assert.False(first.enterCodeBtn.gameObject.activeSelf);
					first.desyncButton.SimulateClick();
					Assert.Equal(0, PlayerPrefs.GetInt("LBCloud_was_synced"));
					Assert.True(first.enterCodeBtn.gameObject.activeSelf);
					// The device's own code typed in lower case is still recognised as made here,
					// so matching ignores case; an unknown code gives CODE NOT FOUND instead.
					enterCode(first, code.ToLower());
					Assert.True(Frames.Until(() => first.errorWindow.activeSelf));
					Assert.Equal("THIS CODE WAS MADE ON THIS DEVICE", first.errorTxt.text);
					first.backButton.SimulateClick();
					enterCode(first, "AAAAAA");
					Assert.True(Frames.Until(() => first.errorWindow.activeSelf));
					Assert.Equal("CODE NOT FOUND", first.errorTxt.text);

					// The second device gets a fresh folder, so it starts with no save and no
					// link.
					GloudSyncAgent second = device(web, home);
					// Scene loads are recorded so the pull can be seen to reload the main menu.
					Engine.SceneLoaded = name => scene = name;
					Assert.True(Frames.Until(() => second.syncWindow.activeSelf));
					enterCode(second, code);
					Assert.True(Frames.Until(() => second.askWindow.activeSelf));
					second.getFromCloudBtn.SimulateClick();
					Assert.True(Frames.Until(() => scene != null));
					Assert.Equal("main_menu", scene);
					// The difficulty of 2 can only have come from the cloud, since this device's
					// user data was wiped when it was made.
					Assert.Equal("2", ((DbObject)DbManager.instance.fetch("settings")[0]).getDataValue("difficulty"));
					Assert.Equal(1, PlayerPrefs.GetInt("LBCloud_was_synced"));
				}
				// The next start finds a service that lost the account: the menu the game opened closes on the error.
				using (WebServer web = new WebServer())
				{
					bool closed = false;
					// The folder still in XDG_DATA_HOME is the second device's, reused without
					// copying, and the new server holds no account for it.
					GloudSyncAgent second = device(web, home, Environment.GetEnvironmentVariable("XDG_DATA_HOME"));
					// The handler is attached after the menu opens and still sees the close, so
					// the error arrives on a later frame.
					second.onClose_evnt += agent => closed = true;
					Assert.True(Frames.Until(() => second.errorTxt.text == "NOT SYNCED"));
					Assert.True(closed);
					Assert.True(second.errorWindow.activeSelf);
				}
			}
			finally
			{
				// Cleanup runs even after a failed assertion, so later tests see no scene hook,
				// the original folder and wiped data.
				Engine.SceneLoaded = null;
				Environment.SetEnvironmentVariable("XDG_DATA_HOME", home);
				Engine.Reset();
				DbManager.instance.deleteAllUserData();
			}
		}
	}
}
