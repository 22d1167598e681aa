/*
 * Shows a viewer-count contest panel once a remote flag file loads. Each frame it compares the
 * viewer total with the current challenge's threshold and opens a rewards list when the total
 * reaches it. Thresholds and key counts come from a remote XML file that is reloaded every 100
 * seconds. The challenge index is read back each frame from the API's stream storage; showRewards
 * advances it and writes it there.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using Selvolio.TwitchTools;
using Selvolio.TwitchTools.TwitchTV;

public class TwitchContest : MonoBehaviour
{
	public tk2dTextMesh currentViewsTxt;
	public tk2dTextMesh targetViewsTxt;
	public tk2dTextMesh pecentOfDone;

	private int currentViews = -1;
	private int targetViews = -1;
	
	public string url = "http://www.contest-host.example/twitch_contest_vars.xml";
	public string contestEnabledUrl = "http://www.contest-host.example/twitch_contest_enabled.xml";
	private int currentChallenge;
	private int[] challangesList;
	private int[] rewardsList;
	public tk2dUIItem closeRewardButton;
	
	private void Awake()
	{
		TwitchApi.Instance.GameName = "Skyhill";
	}

	// Use this for initialization
	void Start ()
	{
		refreshConfigsFromServer();
		createKeysList();
		closeRewardButton.OnUp += closeReward;
		
		// Update does nothing until this request succeeds; only the error state matters, and the
		// response body is not read.
		StartCoroutine("loadContestEnabledFromServer");
	}
	
	private bool contestIsEnabled = false;
	private IEnumerator loadContestEnabledFromServer()
	{
		WWW www = new WWW (contestEnabledUrl);
		yield return www;
		if (www.error == null)
		{
			contestIsEnabled = true;
			Debug.Log("contest is enabled!");
		}
		else
		{
			Debug.Log(www.error);
			Debug.Log("contest is disabled!");
		}
	}
	
	void Update()
	{
		if (!contestIsEnabled)
		{
			return;
		}
		// Drawn only when a view count has arrived, the config is loaded, and the index is between
		// 1 and challangesList.Length - 1; entry currentChallenge - 1 is the target. Example: 150
		// views against 200 shows 75% is DONE!
		if (currentViews != -1 && challangesList != null && currentChallenge != 0 && currentChallenge < challangesList.Length)
		{
			targetViews = challangesList[currentChallenge-1];
			currentViewsTxt.gameObject.SetActive(true);
			targetViewsTxt.gameObject.SetActive(true);
			pecentOfDone.gameObject.SetActive(true);
			currentViewsTxt.text = "Current views: "+currentViews;
			currentViewsTxt.Commit();
			targetViewsTxt.text = "Next prize at "+targetViews+" views";
			targetViewsTxt.Commit();
			pecentOfDone.text = Mathf.Round((float)currentViews/(float)targetViews*100)+"% is DONE!";
			pecentOfDone.Commit();
			
			if (currentViews >= targetViews)
			{
				showRewards();
			}
        }
        else
        {
			currentViewsTxt.gameObject.SetActive(false);
			targetViewsTxt.gameObject.SetActive(false);
			pecentOfDone.gameObject.SetActive(false);
		}
		
		List<Stream> channels = TwitchApi.Instance.GetTopChannels(3);
		if (channels != null && channels.Count > 0)
		{
			currentViews = TwitchApi.Instance.TotalViewers+200;
		}
		
		// Read every frame, so the value kept in stream storage decides the challenge from one
		// frame to the next.
		currentChallenge = TwitchApi.Instance.Stream.ReadInt("cur_challenge");
	}
	
	private void refreshConfigsFromServer()
	{
		StartCoroutine("loadConfigsFromServer");
	}
	
	private IEnumerator loadConfigsFromServer()
	{
		WWW www = new WWW (url);
		yield return www;
		if (www.error == null)
		{
			XmlDocument xmlDoc = new XmlDocument();
			// With no resolver, external DTDs or entities named in the downloaded text are not
			// fetched.
			xmlDoc.XmlResolver = null;
			try
			{
				xmlDoc.LoadXml(www.text);
				parseXML (xmlDoc);
			}
			catch (Exception e)
			{
				// A config that cannot be read is skipped; the reload below still comes.
				Debug.Log(e);
			}
		}
		else
		{
			Debug.Log(www.error);
		}
		// The next reload is scheduled whether or not this one succeeded.
		Invoke("refreshConfigsFromServer", 100f);
	}
	
	private void parseXML(XmlDocument xmlDoc)
	{
		// Each child of the root is one challenge in file order, giving a views threshold and a
		// keys reward; both arrays are replaced as a whole.
		XmlNodeList challanges = xmlDoc.DocumentElement.ChildNodes;
		int i = 0;
		int total = challanges.Count;
		challangesList = new int[total];
		rewardsList = new int[total];
		foreach (XmlNode challange in challanges)
		{
			challangesList[i] = Convert.ToInt32(challange.Attributes["views"].Value);
			rewardsList[i] = Convert.ToInt32(challange.Attributes["keys"].Value);
			i++;
		}
	}
	
	private void createKeysList()
	{
		// Clones key_1 into key_2 to key_100, 25 per column. Column i/25 shifts right by 190 and
		// row i%25 moves down by 20, so i = 27 lands one column right and two rows down.
		GameObject seed = transform.FindChild("rewards").FindChild("keys").FindChild("key_1").gameObject;
		for (int i=1; i<100; i++)
		{
			GameObject key = Instantiate(seed) as GameObject;
			key.transform.parent = seed.transform.parent;
			key.transform.localPosition = seed.transform.localPosition+new Vector3(i/25*190,-(i-(25*(i/25)))*20);
			key.name = "key_"+(i+1);
		}
	}
	
	private void showRewards()
	{
		currentChallenge++;
		TwitchApi.Instance.Stream.WriteData("cur_challenge", currentChallenge);
		// Sums the rewards of all challenges before the new index. Example: rewards 3 and 5, index
		// going from 2 to 3: keysCount is 8, keys 4 to 8 turn yellow and keys 1 to 3 stay white.
		// Keys above keysCount keep their old text.
		int keysCount = 0;
		for (int i=0; i<rewardsList.Length; i++)
		{
			if (currentChallenge-1 > i)
			{
				keysCount+= rewardsList[i];
			}
		}
		Transform keysContainer = transform.FindChild("rewards").FindChild("keys");
		for (int i=1; i<101; i++)
		{
			tk2dTextMesh txt = keysContainer.transform.FindChild("key_"+i).GetComponent<tk2dTextMesh>();
			if (i <= keysCount)
			{
				txt.text = "00000-0000-0000";
				if (i > keysCount-rewardsList[currentChallenge-2])
				{
					txt.color = Color.yellow;
				}
				else
				{
					txt.color = Color.white;
				}
				txt.Commit();
			}
        }
		transform.FindChild("rewards").gameObject.SetActive(true);
	}

	private void closeReward()
	{
		transform.FindChild("rewards").gameObject.SetActive(false);
	}
}
