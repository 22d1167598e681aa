/*
 * Runs Twitcher against a local ChatServer and WebServer, with the hero built by HeroStateTests,
 * to check how chat messages drive it. Outside a fight, messages move a marker, and holding it in
 * a zone grants the zone's prize. After an enemyInRoom notification the panel shows a three-digit
 * fight code, and chatters typing it raise LivestreamGlobal's damage multiplier. The livestream
 * config is reloaded from a file and an incomplete one is skipped. The finally block disconnects
 * chat and resets LivestreamGlobal's values.
 */
using System.IO;
using Servers;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class TwitcherTests
	{
		static tk2dTextMesh text(string name, Transform parent)
		{
			return Frames.Add<tk2dTextMesh>(name, parent);
		}

		[Fact]
		public void viewersTypingTheFightCodeRaiseTheMultiplierAndMoveTheMarkerBetweenFights()
		{
			HeroStateTests.buildHero();
			string root = Path.Combine(Path.GetTempPath(), "game-www-" + System.Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(root);
			try
			{
				using (ChatServer chat = new ChatServer("example_team_bot"))
				using (WebServer web = new WebServer(root))
				{
					// The config begins with an XML declaration.
					string config = File.ReadAllText(Path.Combine(WebServer.Shipped, "livestream_vars.xml"));
					// enemy_health goes from 1.8 to 2.5 so the first load can be detected through
					// enemiesHealthModification.
					File.WriteAllText(Path.Combine(root, "livestream_vars.xml"), "<?xml version=\"1.0\"?>\n" + config.Replace("enemy_health=\"1.8\"", "enemy_health=\"2.5\""));
					TwitchIrc.Port = chat.Port;
					TwitchIrc irc = TwitchIrc.Instance;
					bool joined = false;
					// JoinChannel is hooked to OnConnected so the join follows the connection; the
					// stream is only marked connected once the bot is seen joining.
					irc.OnConnected += irc.JoinChannel;
					irc.OnUserJoined += args => joined |= args.User == "example_team_bot";
					irc.Channel = "mychannel";
					irc.Connect();
					Assert.True(Frames.Until(() => joined));
					LivestreamGlobal.getI.isConnected = true;

					GameObject go = new GameObject("twitcher");
					// The panel stays inactive until its parts are attached, and wakes with them
					// on activation.
					go.SetActive(false);
					Twitcher twitcher = go.AddComponent<Twitcher>();
					twitcher.url = web.Url + "livestream_vars.xml";
					twitcher.fightBlock = new GameObject("fight");
					twitcher.fightBlock.transform.parent = go.transform;
					twitcher.numOfCurrentPlayersText = text("players", twitcher.fightBlock.transform);
					twitcher.koeffText = text("koeff", twitcher.fightBlock.transform);
					twitcher.koeffBar = Frames.Add<tk2dUIProgressBar>("bar", twitcher.fightBlock.transform);
					twitcher.fightingTag = text("tag", twitcher.fightBlock.transform);
					twitcher.fightingTag.gameObject.AddComponent<Animator>();
					twitcher.monsterNameObj = text("monster_name", go.transform);
					GameObject noFight = new GameObject("no_fight");
					noFight.transform.parent = go.transform;
					twitcher.marker = new GameObject("marker");
					twitcher.marker.transform.parent = noFight.transform;
					twitcher.marker.AddComponent<tk2dSprite>();
					// The marker starts at x -200, the point the chat moves below are measured
					// from.
					twitcher.marker.transform.localPosition = new Vector3(-200f, 0f, 0f);
					twitcher.zone = Frames.Add<tk2dSlicedSprite>("zone", noFight.transform);
					Frames.Add<tk2dSprite>("icon", twitcher.zone.transform);
					twitcher.timerTxt = text("timer", noFight.transform);
					go.SetActive(true);
					Assert.True(Frames.Until(() => LivestreamGlobal.getI.enemiesHealthModification == 2.5f));
					Assert.False(twitcher.fightBlock.activeSelf);
					Assert.True(noFight.activeSelf);

					// A message beginning 111 moves the marker to -196, four units right, and 000
					// brings it back to -200.
					chat.Say("mychannel", "viewer_a", "111 go right");
					Assert.True(Frames.Until(() => twitcher.marker.transform.localPosition.x == -196f));
					chat.Say("mychannel", "viewer_b", "000");
					Assert.True(Frames.Until(() => twitcher.marker.transform.localPosition.x == -200f));

					// The room hangs under the hero's Home object with one enemy child;
					// AreaObjects gets an empty enemy list and is posted as the room with an
					// enemy.
					GameObject room = new GameObject("room");
					room.transform.parent = GameObject.Find("Home").transform;
					GameObject enemies = new GameObject("enemies");
					enemies.transform.parent = room.transform;
					new GameObject("enemy").transform.parent = enemies.transform;
					AreaObjects area = room.AddComponent<AreaObjects>();
					area.enemies = new System.Collections.ArrayList();
					NotificationCenter.getI.postNotification("enemyInRoom", area);
					Engine.Run(0.2f);
					Assert.True(twitcher.fightBlock.activeSelf);
					Assert.False(noFight.activeSelf);
					// The enemy gets a monsterName text set to one of the two chatters.
					Assert.Contains(enemies.transform.GetChild(0).FindChild("monsterName").GetComponent<tk2dTextMesh>().text, new[] { "viewer_a", "viewer_b" });
					string code = twitcher.fightingTag.text;
					Assert.Matches("^[0-9]{3}$", code);

					// The code counts even inside a longer message; with two chatters seen, one
					// typing it gives 50%, stored as a damageKoeff of 0.5.
					chat.Say("mychannel", "viewer_a", "here " + code + "!");
					Assert.True(Frames.Until(() => twitcher.koeffText.text == "50%"));
					Assert.Equal(0.5f, LivestreamGlobal.getI.damageKoeff);
					Assert.Equal("Bros on stream: 2", twitcher.numOfCurrentPlayersText.text);

					// Leaving the fight swaps the blocks back without a frame being run.
					NotificationCenter.getI.postNotification("noEnemyInRoom", null);
					Assert.False(twitcher.fightBlock.activeSelf);
					Assert.True(noFight.activeSelf);

					// Held in the zone for ten seconds, the marker wins the prize the zone shows.
					string prize = twitcher.zone.transform.Find("icon").GetComponent<tk2dSprite>().spriteName;
					// The marker is placed right on the zone, and a 111 then starts the ten-second
					// timer.
					twitcher.marker.transform.localPosition = twitcher.zone.transform.localPosition;
					chat.Say("mychannel", "viewer_b", "111");
					Assert.True(Frames.Until(() => twitcher.timerTxt.gameObject.activeSelf));
					Assert.Equal("10", twitcher.timerTxt.text);
					// No item after 9.5 s, the zone's prize after 10.1 s, and a LootItem under UI
					// shows the item's translated name rather than its raw key.
					Engine.Run(9.5f);
					Assert.Empty(Character.getInstance().model.getInventory());
					Engine.Run(0.6f);
					Assert.Equal(prize, (Character.getInstance().model.getInventory()[0] as DbObject).getDataValue("identity"));
					string flying = null;
					foreach (Transform child in GameObject.Find("UI").transform)
						if (child.GetComponent<LootItem>() != null)
							flying = child.GetComponent<LootItem>().itemName;
					Assert.Equal(LanguageManager.Instance.GetTextValue("InventoryItemName: " + prize), flying);
					Assert.DoesNotContain("InventoryItemName", flying);

					// The zone that times out in a fight stays as it was until the fight ends.
					NotificationCenter.getI.postNotification("enemyInRoom", area);
					// 151 s pass in the fight without the zone moving.
					Vector3 zoneAt = twitcher.zone.transform.localPosition;
					Engine.Run(151f);
					Assert.Equal(zoneAt, twitcher.zone.transform.localPosition);
					NotificationCenter.getI.postNotification("noEnemyInRoom", null);

					// A config that lacks a value is skipped; the next reload still comes.
					File.WriteAllText(Path.Combine(root, "livestream_vars.xml"), config.Replace("max_viewers=\"300\"", ""));
					// Without max_viewers the reload is skipped; after another 300 s the file with
					// enemy_health 3 is loaded.
					Engine.Run(300f);
					Frames.Until(() => false, 1);
					File.WriteAllText(Path.Combine(root, "livestream_vars.xml"), config.Replace("enemy_health=\"1.8\"", "enemy_health=\"3\""));
					Engine.Run(300f);
					Assert.True(Frames.Until(() => LivestreamGlobal.getI.enemiesHealthModification == 3f));

					// Once the panel is gone, the room notifications no longer reach it.
					Object.Destroy(go);
					// Object.Destroy takes effect at the end of a frame, so one frame is stepped
					// before posting; the test passes if neither notification throws.
					Engine.Step(Engine.FrameTime);
					NotificationCenter.getI.postNotification("noEnemyInRoom", null);
					NotificationCenter.getI.postNotification("enemyInRoom", area);
				}
			}
			finally
			{
				TwitchIrc.Instance.Disconnect();
				LivestreamGlobal.getI.isConnected = false;
				LivestreamGlobal.getI.enemiesHealthModification = 1.8f;
				LivestreamGlobal.getI.damageKoeff = 0f;
			}
		}
	}
}
