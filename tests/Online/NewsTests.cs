/*
 * Checks that Newsblock loads news from a local WebServer into its text and sets the content
 * length of its ScrollableArea child. A request for a file the server lacks leaves the text empty
 * and hides the block. news resets the engine and builds a fresh block for each URL.
 */
using Servers;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class NewsTests
	{
		static Newsblock news(string url)
		{
			Engine.Reset();
			GameObject go = new GameObject("news");
			Newsblock block = go.AddComponent<Newsblock>();
			block.newsTxt = Frames.Add<tk2dTextMesh>("text", go.transform);
			// The test reads this child back by its name to check the ContentLength the block
			// sets.
			Frames.Add<tk2dUIScrollableArea>("ScrollableArea", go.transform);
			block.url = url;
			return block;
		}

		[Fact]
		public void fillsItsTextFromTheServedNewsAndHidesWhenTheRequestFails()
		{
			using (WebServer web = new WebServer())
			{
				Newsblock block = news(web.Url + "news.xml");
				Assert.True(Frames.Until(() => block.newsTxt.text != ""));
				Assert.Equal("01.06 - The livestream mode is out: play along with your chat.\n"
					+ "15.05 - Cloud saves: carry your tower to another computer.\n", block.newsTxt.text);
				Assert.Equal(300f, block.transform.FindChild("ScrollableArea").GetComponent<tk2dUIScrollableArea>().ContentLength);

				block = news(web.Url + "no_news.xml");
				Assert.True(Frames.Until(() => !block.gameObject.activeSelf));
				Assert.Equal("", block.newsTxt.text);
			}
		}
	}
}
