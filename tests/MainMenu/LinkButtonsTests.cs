/*
 * Checks that two kinds of link button open their address when their tk2dUIItem is clicked.
 * CustomURLButton opens customUrl, and CustomURLButtonExtended, given two addresses, opens gogUrl.
 * Both clicks are counted in Application.openedURLs.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class LinkButtonsTests
	{
		[Fact]
		public void linkButtonsOpenTheirUrlOnPress()
		{
			TestSetup.newScene();
			GameObject web = new GameObject("web");
			tk2dUIItem webItem = web.AddComponent<tk2dUIItem>();
			web.AddComponent<CustomURLButton>().customUrl = "http://127.0.0.1:8080/news";

			GameObject store = new GameObject("store");
			// The object stays inactive while its fields are set, so the component's Awake and
			// OnEnable run only once both addresses are in place.
			store.SetActive(false);
			tk2dUIItem storeItem = store.AddComponent<tk2dUIItem>();
			CustomURLButtonExtended storeLink = store.AddComponent<CustomURLButtonExtended>();
			storeLink.steamUrl = "http://127.0.0.1:8080/steam";
			storeLink.gogUrl = "http://127.0.0.1:8080/gog";
			store.SetActive(true);
			Engine.Step(Engine.FrameTime);

			webItem.SimulateClick();
			Assert.Equal("http://127.0.0.1:8080/news", Application.lastOpenedURL);
			storeItem.SimulateClick();
			Assert.Equal("http://127.0.0.1:8080/gog", Application.lastOpenedURL);
			Assert.Equal(2, Application.openedURLs.Count);
		}
	}
}
