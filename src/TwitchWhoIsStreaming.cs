/*
 * Each frame asks for the top three channels. When any come back, it shows the panel with one name
 * and viewer row per channel and the total channel and viewer counts; otherwise it hides the whole
 * panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Selvolio.TwitchTools;
using Selvolio.TwitchTools.TwitchTV;

public class TwitchWhoIsStreaming : MonoBehaviour
{
	public GameObject inside;

	public tk2dTextMesh[] channelNames;

	public tk2dTextMesh[] channelViews;

	public tk2dTextMesh channelsNum;

	public tk2dTextMesh viewsNum;

	private void Awake()
	{
		TwitchApi.Instance.GameName = "Skyhill";
	}

	private void Update()
	{
		List<Stream> topChannels = TwitchApi.Instance.GetTopChannels(3);
		if (topChannels != null && topChannels.Count > 0)
		{
			inside.SetActive(true);
			// Every row is hidden first, so rows left from a longer earlier list do not stay
			// visible.
			for (int i = 0; i < 3; i++)
			{
				channelNames[i].gameObject.SetActive(false);
				channelViews[i].gameObject.SetActive(false);
				if (i < topChannels.Count)
				{
					channelNames[i].gameObject.SetActive(true);
					channelViews[i].gameObject.SetActive(true);
					channelNames[i].text = topChannels[i].channel.name;
					channelNames[i].Commit();
					channelViews[i].text = topChannels[i].viewers.ToString();
					channelViews[i].Commit();
				}
			}
			channelsNum.text = "Streams: " + TwitchApi.Instance.TotalChannels;
			channelsNum.Commit();
			viewsNum.text = "Views: " + TwitchApi.Instance.TotalViewers;
			viewsNum.Commit();
		}
		else
		{
			inside.SetActive(false);
		}
	}
}
