/*
 * Checks how UI_LivestreamMenu connects to chat through TwitchIrc pointed at a local ChatServer.
 * It shows a waiting overlay, then either FAILED after a timeout or a status naming the channel
 * once the bot joins. menu resets the engine and the shared connected flag, builds the panel while
 * inactive, types a channel and presses connect. The finally block disconnects and clears the flag
 * so later tests start offline.
 */
using Servers;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class LivestreamConnectTests
	{
		static UI_LivestreamMenu menu(ChatServer chat, string channel = "MyChannel")
		{
			Engine.Reset();
			// TwitchIrc must point at this server's port before connect is pressed.
			TwitchIrc.Port = chat.Port;
			LivestreamGlobal.getI.isConnected = false;
			GameObject go = new GameObject("livestream_menu");
			go.SetActive(false);
			UI_LivestreamMenu m = go.AddComponent<UI_LivestreamMenu>();
			m.closeButton = Frames.Add<tk2dUIItem>("close", go.transform);
			m.connectButton = Frames.Add<tk2dUIItem>("connect", go.transform);
			m.channelInput = Frames.Add<tk2dUITextInput>("channel", go.transform);
			m.waitingOverlay = new GameObject("waiting");
			m.statusTxt = Frames.Add<tk2dTextMesh>("status", go.transform);
			go.SetActive(true);
			Engine.Step(Engine.FrameTime);
			m.channelInput.Text = channel;
			m.connectButton.SimulateClick();
			return m;
		}

		[Fact]
		public void connectingShowsTheChannelOnceTheBotJoinsAndFailsWithoutItOrWithoutAChannelName()
		{
			try
			{
				using (ChatServer chat = new ChatServer())
				{
					UI_LivestreamMenu m = menu(chat);
					Assert.True(m.waitingOverlay.activeSelf);
					// With no bot on the server the overlay is still up after 14 s, and the
					// failure shows by 15.1 s.
					Engine.Run(14f);
					Assert.True(m.waitingOverlay.activeSelf);
					Engine.Run(1.1f);
					Assert.Equal("FAILED", m.statusTxt.text);
					Assert.False(m.waitingOverlay.activeSelf);
					Assert.False(LivestreamGlobal.getI.isConnected);
				}
				using (ChatServer chat = new ChatServer("example_team_bot"))
				{
					// The chat refuses a channel without a name: the bot joins nowhere.
					UI_LivestreamMenu m = menu(chat, "");
					Frames.Until(() => m.statusTxt.text == "FAILED" || LivestreamGlobal.getI.isConnected, 30);
					Assert.Equal("FAILED", m.statusTxt.text);
					Assert.False(LivestreamGlobal.getI.isConnected);

					// The same server, now given a channel name, lets the bot join; the status
					// turns green and is unchanged after 16 s, past the time a failed attempt
					// takes.
					m = menu(chat);
					Assert.True(Frames.Until(() => LivestreamGlobal.getI.isConnected));
					Assert.Equal("CONNECTED TO MyChannel", m.statusTxt.text);
					Assert.Equal(Color.green, m.statusTxt.color);
					Assert.False(m.waitingOverlay.activeSelf);
					Engine.Run(16f);
					Assert.Equal("CONNECTED TO MyChannel", m.statusTxt.text);

					// Connecting again drops the old connection; the new one, to a channel without a name, fails.
					m.channelInput.Text = "";
					m.connectButton.SimulateClick();
					Engine.Run(16f);
					Assert.Equal("FAILED", m.statusTxt.text);
					Assert.False(LivestreamGlobal.getI.isConnected);
				}
			}
			finally
			{
				TwitchIrc.Instance.Disconnect();
				LivestreamGlobal.getI.isConnected = false;
			}
		}
	}
}
