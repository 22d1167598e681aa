/*
 * Checks TwitchContest against a local WebServer that serves both the contest files and the
 * TwitchApi data. contest builds the panel inactive, points it at a vars file and an enabled file,
 * and then activates it. The test sets stream viewers with SetStream, checks the progress texts,
 * reaches the target to reveal keys and advance cur_challenge, and checks that a config missing a
 * value is skipped without stopping later reloads.
 */
using System.IO;
using Selvolio.TwitchTools;
using Servers;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class TwitchContestTests
	{
		static TwitchContest contest(WebServer web, string enabledFile)
		{
			Engine.Reset();
			TwitchApi.ApiUrl = web.Url;
			GameObject go = new GameObject("contest");
			// Kept inactive until its texts, rewards and URLs are set, so the contest wakes with
			// them in place; rewards stays hidden until a target is reached.
			go.SetActive(false);
			TwitchContest c = go.AddComponent<TwitchContest>();
			c.currentViewsTxt = Frames.Add<tk2dTextMesh>("current", go.transform);
			c.targetViewsTxt = Frames.Add<tk2dTextMesh>("target", go.transform);
			c.pecentOfDone = Frames.Add<tk2dTextMesh>("percent", go.transform);
			GameObject rewards = new GameObject("rewards");
			rewards.transform.parent = go.transform;
			rewards.SetActive(false);
			GameObject keys = new GameObject("keys");
			keys.transform.parent = rewards.transform;
			// Only key_1 is built here; the checks below find key_2 to key_6, so the contest must
			// make those from it.
			Frames.Add<tk2dTextMesh>("key_1", keys.transform);
			c.closeRewardButton = Frames.Add<tk2dUIItem>("close", rewards.transform);
			c.url = web.Url + "twitch_contest_vars.xml";
			c.contestEnabledUrl = web.Url + enabledFile;
			go.SetActive(true);
			return c;
		}

		[Fact]
		public void showsViewersAgainstTheThresholdAndRevealsKeysWhenReached()
		{
			// The server's config begins with an XML declaration.
			string root = Directory.CreateTempSubdirectory("game-www-").FullName;
			File.Copy(Path.Combine(WebServer.Shipped, "twitch_contest_enabled.xml"), Path.Combine(root, "twitch_contest_enabled.xml"));
			File.WriteAllText(Path.Combine(root, "twitch_contest_vars.xml"), "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n" + File.ReadAllText(Path.Combine(WebServer.Shipped, "twitch_contest_vars.xml")));
			using (WebServer web = new WebServer(root))
			{
				// With the enabled file pointed at a name the server lacks, a full refresh period
				// and a frame leave the texts empty.
				TwitchContest c = contest(web, "no_contest.xml");
				string game = TwitchApi.Instance.GameName;
				web.SetStream(game, "alpha", 30);
				web.SetStream(game, "beta", 10);
				web.SetValue(game, "cur_challenge", 1);
				Engine.Run(TwitchApi.RefreshSeconds);
				// A condition that never holds makes Until spend its whole limit, here one.
				Frames.Until(() => false, 1);
				Assert.Equal("", c.currentViewsTxt.text);

				c = contest(web, "twitch_contest_enabled.xml");
				Transform rewards = c.transform.FindChild("rewards");
				Assert.True(Frames.Until(() => c.currentViewsTxt.text != ""));
				// 240 views against the 300-view target give the 80% shown.
				Assert.Equal("Current views: 240", c.currentViewsTxt.text);
				Assert.Equal("Next prize at 300 views", c.targetViewsTxt.text);
				Assert.Equal("80% is DONE!", c.pecentOfDone.text);
				Assert.False(rewards.gameObject.activeSelf);

				// Sixty more viewers make 300 and meet the target: the rewards open and the
				// server's cur_challenge moves from 1 to 2.
				web.SetStream(game, "gamma", 60);
				Engine.Run(TwitchApi.RefreshSeconds);
				Assert.True(Frames.Until(() => rewards.gameObject.activeSelf));
				Assert.True(Frames.Until(() => web.GetValue(game, "cur_challenge") == 2));
				Transform keys = rewards.FindChild("keys");
				for (int i = 1; i <= 6; i++)
					Assert.Equal(i <= 5 ? "00000-0000-0000" : "", keys.FindChild("key_" + i).GetComponent<tk2dTextMesh>().text);
				Assert.Equal(Color.yellow, keys.FindChild("key_5").GetComponent<tk2dTextMesh>().color);
				// A second later the next target is 600, and 300 views of it is 50%.
				Engine.Run(1f);
				Assert.Equal("Next prize at 600 views", c.targetViewsTxt.text);
				Assert.Equal("50% is DONE!", c.pecentOfDone.text);

				// A config that lacks a value is skipped; the next reload still comes.
				string vars = Path.Combine(root, "twitch_contest_vars.xml");
				string config = File.ReadAllText(vars);
				File.WriteAllText(vars, config.Replace(" keys=\"10\"", ""));
				Engine.Run(100f);
				Frames.Until(() => false, 1);
				// Once the keys value is removed, that config is skipped, and the rewrite with 700
				// in place of 600 shows up after another 100 s.
				File.WriteAllText(vars, config.Replace("600", "700"));
				Engine.Run(100f);
				Assert.True(Frames.Until(() => c.targetViewsTxt.text == "Next prize at 700 views"));
			}
		}
	}
}
