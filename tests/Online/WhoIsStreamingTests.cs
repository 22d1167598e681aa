/*
 * Checks the live-stream panel against a local web server. The TwitchApi base URL is pointed at
 * the server, streams are registered for the game and for one other title, and the panel's text
 * meshes are read once the first response has filled them. The expected order and totals come from
 * the four matching streams. Clearing the streams and running one refresh period must then hide
 * the inside object.
 */
using Selvolio.TwitchTools;
using Servers;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class WhoIsStreamingTests
	{
		[Fact]
		public void showsTheTopThreeLiveStreamsAndTotalsAndHidesWhenNone()
		{
			Engine.Reset();
			using (WebServer web = new WebServer())
			{
				TwitchApi.ApiUrl = web.Url;
				GameObject panel = new GameObject("who_is_streaming");
				TwitchWhoIsStreaming who = panel.AddComponent<TwitchWhoIsStreaming>();
				string game = TwitchApi.Instance.GameName;
				web.SetStream(game, "alpha", 12);
				web.SetStream(game, "beta", 40);
				web.SetStream(game, "gamma", 7);
				web.SetStream(game, "delta", 25);
				web.SetStream("Another game", "omega", 900);
				who.inside = new GameObject("inside");
				who.channelNames = new tk2dTextMesh[3];
				who.channelViews = new tk2dTextMesh[3];
				for (int i = 0; i < 3; i++)
				{
					who.channelNames[i] = Frames.Add<tk2dTextMesh>("name_" + i, who.inside.transform);
					who.channelViews[i] = Frames.Add<tk2dTextMesh>("views_" + i, who.inside.transform);
				}
				who.channelsNum = Frames.Add<tk2dTextMesh>("channels", who.inside.transform);
				who.viewsNum = Frames.Add<tk2dTextMesh>("views", who.inside.transform);

				// Frames.Until reports through its bool whether the totals text was filled, so the
				// assertion fails if no response is ever applied.
				Assert.True(Frames.Until(() => who.channelsNum.text != ""));
				// The top three by viewers in descending order are beta 40, delta 25 and alpha 12;
				// gamma's 7 gets no slot because only three name meshes exist.
				Assert.Equal(new[] { "beta", "delta", "alpha" }, System.Array.ConvertAll(who.channelNames, t => t.text));
				Assert.Equal(new[] { "40", "25", "12" }, System.Array.ConvertAll(who.channelViews, t => t.text));
				Assert.Equal("Streams: 4", who.channelsNum.text);
				// The total counts all four matching streams, 12 + 40 + 7 + 25 = 84, and leaves
				// out omega's 900 from the other game.
				Assert.Equal("Views: 84", who.viewsNum.text);

				web.ClearStreams();
				// One refresh period makes the panel fetch the now empty stream list.
				Engine.Run(TwitchApi.RefreshSeconds);
				Assert.True(Frames.Until(() => !who.inside.activeSelf));
			}
		}
	}
}
