/*
 * Links the game to a Twitch chat channel. Every chat message marks its sender as active. Outside
 * fights, messages containing "000" or "111" move a marker along a bar. Holding the marker inside
 * a randomly placed prize zone for a countdown gives the hero an item, and each won prize shrinks
 * the next zone. During a fight, a random numeric tag is shown, and the share of current chatters
 * who typed it becomes LivestreamGlobal.damageKoeff. Tuning values are reloaded from an XML config
 * every 300 seconds. Nothing is wired up when the livestream is not connected.
 */
using UnityEngine;
using System.Collections;
using System;
using Irc;
using System.Collections.Generic;
using System.Xml;

public class Twitcher : MonoBehaviour {

	public tk2dTextMesh numOfCurrentPlayersText;
	public tk2dTextMesh koeffText;
	public tk2dUIProgressBar koeffBar;
	public tk2dTextMesh fightingTag;
	public GameObject fightBlock;
	public tk2dTextMesh monsterNameObj;	
	/// <summary>
	/// currentPlayersNames and currentPlayersActivity are parallel lists: the name at an index
	/// pairs with the activity flag at the same index. Both must be added to and removed from
	/// together.
	/// </summary>
	private ArrayList currentPlayersNames = new ArrayList();
	private ArrayList currentPlayersActivity = new ArrayList();
	/// <summary>
	/// Names that typed the current fight tag, each at most once; the list is reset whenever a new
	/// tag is generated.
	/// </summary>
	private ArrayList playersWhoMadeItInFight = new ArrayList();
	private float koeff;
	private int numOfCurrentPlayers;
	private bool isInFight;
	private string currentFightingTag = string.Empty;
	private System.Random rnd = new System.Random();
	private string[] nums = new string[]{"0","1","2","3","4","5","6","7","8","9"};
	
	

	
	//zone logic
	private int minFightingCommandTime = 100;
	/// <summary>
	/// With minFightingCommandTime, this bounds the seconds before the next tag. rnd.Next excludes
	/// the upper bound, so the defaults give 100 to 179 seconds.
	/// </summary>
	private int maxFightingCommandTime = 180;
	public GameObject marker;
	public tk2dSlicedSprite zone;
	public tk2dTextMesh timerTxt;
	private bool markerIsInZoneNow = false;
	private float leftBorder = -150f;
	private float rightBorder = 150f;
	/// <summary>
	/// Starts at -1 so the first generateNextZone raises it to 0 and uses the full base width.
	/// </summary>
	private int numOfCurrentIteration = -1;
	private float baseZoneWidth = 70f;
	private float minZoneWidth = 10f;
	private string currentPrize = string.Empty;
	/// <summary>
	/// -1 means no countdown is running; updateMarkerPosition starts one only from that state.
	/// </summary>
	private int timer = -1;
	private int baseTimerValue = 10;
	private UnityEngine.Object lootItemPref;	
	
	private int markerStep = 5;
	/// <summary>
	/// Seconds a prize zone lasts before timeIsOut; it also sets the zone's fade rate.
	/// </summary>
	private float globalTimerValue = 150f;
	
	private int viewersBorderForMarker = 300;
	
	void Start () {
		
		// Without a connection, the fight block is hidden and no chat or notification handlers are
		// registered, so OnDestroy's removals have nothing to undo.
		if (!LivestreamGlobal.getI.isConnected)
		{
			fightBlock.SetActive(false);
			return;
		}
						
		refreshConfigsFromServer();
		
		// The message handler is attached before Connect so no early channel message is missed.
		TwitchIrc.Instance.OnChannelMessage += OnChannelMessage;
		
		NotificationCenter.getI.addCallback("enemyInRoom",nearEnemy);
		NotificationCenter.getI.addCallback("noEnemyInRoom",endFight);
		NotificationCenter.getI.addCallback("showBagButton", checkIfFightingEnded);
				
		TwitchIrc.Instance.Connect();					
		hide();
	}
	
	void OnServerMessage(string message){
		Debug.Log(message);
	}
	
	/// <summary>
	/// Senders are recorded on every message. Outside a fight, the text only steers the marker and
	/// the fight readout is not refreshed. In a fight, a message counts if the tag appears anywhere
	/// in it, and each sender counts once per tag.
	/// </summary>
	void OnChannelMessage(ChannelMessageEventArgs channelMessageArgs){
		if (currentPlayersNames.Contains(channelMessageArgs.From))
		{
			currentPlayersActivity[currentPlayersNames.IndexOf(channelMessageArgs.From)] = true;
		}
		else
		{
			currentPlayersNames.Add(channelMessageArgs.From);
			currentPlayersActivity.Add(true);
		}
		
		if (isInFight == false)
		{
			onNoFightMessage(channelMessageArgs.Message);
			return;
		}
		
		if (channelMessageArgs.Message.Contains(currentFightingTag))
		{
			if (playersWhoMadeItInFight.Contains(channelMessageArgs.From) == false)
			{
				playersWhoMadeItInFight.Add(channelMessageArgs.From);
			}
		}
		
		refresh();
	}	
	
	void OnExceptionThrown(Exception exeption){
		Debug.Log(exeption);
	}
	
	/// <summary>
	/// The sender is the room's AreaObjects. The first child of its "enemies" gets a label with a
	/// random chatter's name, only when there is at least one chatter and the slot has no
	/// "monsterName" child yet.
	/// </summary>
	void nearEnemy(object sender)
	{
		if (isInFight == false)
		{
			Transform enemySlot = (sender as AreaObjects).transform.FindChild("enemies").GetChild(0).transform;
			if (enemySlot.transform.FindChild("monsterName")==null && currentPlayersNames.Count!=0)
			{
			    GameObject monsterName = Instantiate(monsterNameObj.gameObject) as GameObject;
				monsterName.SetActive(true);
				monsterName.GetComponent<tk2dTextMesh>().text = currentPlayersNames[rnd.Next(0,currentPlayersNames.Count)].ToString();
				monsterName.GetComponent<tk2dTextMesh>().Commit();
				monsterName.transform.position = new Vector3(enemySlot.position.x,enemySlot.position.y,enemySlot.position.z-9);
			    monsterName.name = "monsterName";
			    monsterName.transform.parent = enemySlot;
			}
			startNewFight();		
		}
	}
	
	void checkIfFightStarted (object sender)
	{
		if (Character.getInstance().fightingManager.fightingIsBegin && isInFight == false)
		{
			startNewFight();
		}
	}
	/// <summary>
	/// Subscribed to "showBagButton": once the fighting manager reports no fight while the stream
	/// fight is still open, the fight is closed.
	/// </summary>
	void checkIfFightingEnded (object sender)
	{
		if (Character.getInstance().fightingManager.fightingIsBegin == false && isInFight == true)
		{
			endFight();
		}
	}
	
	/// <summary>
	/// Chatters still inactive since the last fight start are dropped, and the others are reset to
	/// inactive. Indexes are removed in descending order so earlier removals don't shift later
	/// ones. For flags [false, true, false], indexes [0, 2] become [2, 0], and only the former
	/// index 1 survives.
	/// </summary>
	void startNewFight()
	{
		isInFight = true;		
		show();
			
		ArrayList uncheckedPlayersIndexes = new ArrayList();
		for (int i = 0; i < currentPlayersActivity.Count; i++)
		{
			if ((bool)currentPlayersActivity[i] == false)
			{
				uncheckedPlayersIndexes.Add(i);
			}
			else
			{
				currentPlayersActivity[i] = false;
			}
		}
		uncheckedPlayersIndexes.Reverse();		
		for (int i = 0; i < uncheckedPlayersIndexes.Count; i++)
		{
			int index = (int)uncheckedPlayersIndexes[i];
			currentPlayersNames.RemoveAt(index);
			currentPlayersActivity.RemoveAt(index);
		}
					
		playersWhoMadeItInFight = new ArrayList();		
		generateNextFightingCommand();
	}
	
	void refresh()
	{
		// koeff is the share of current chatters who typed the tag. For example, 3 of 12 gives
		// 0.25, shown as "25%" and passed on as damageKoeff; with no chatters it is 0.
		numOfCurrentPlayersText.text = "Bros on stream: " + currentPlayersNames.Count.ToString();
		numOfCurrentPlayersText.Commit();
		if (currentPlayersNames.Count == 0)
			koeff = 0f;
		else
			koeff = float.Parse(playersWhoMadeItInFight.Count.ToString())/currentPlayersNames.Count;
		
		koeffText.text = (Convert.ToInt32(koeff*100)) + "%";
		koeffText.Commit();
		
		
		
		koeffBar.Value = koeff;
		
		LivestreamGlobal.getI.damageKoeff = koeff;
	}
	
	/// <summary>
	/// Pending tag invokes are cancelled first, so only one schedule is ever queued. Home counts as
	/// floor 100, giving a 3-digit tag. Floors below 50 get 6 digits, below 70 get 5 and below 90
	/// get 4, so Floor_60 gets a 5-digit tag.
	/// </summary>
	void generateNextFightingCommand()
	{
		playersWhoMadeItInFight = new ArrayList();
		CancelInvoke("generateNextFightingCommand");
		CancelInvoke("showNewTag");
		
		string floorName = Character.getInstance().model.floor_name;
		int floorIndex = 100;
		if (floorName != "Home")
		{
			floorIndex = Convert.ToInt32(floorName.Substring("Floor_".Length));		
		}
		
		string nextFightingCommand = string.Empty;
		int length = 3;
		if (floorIndex < 50)
		{
			length = 6;
		}
		else if (floorIndex < 70)
		{
			length = 5;
		}
		else if (floorIndex < 90)
		{
			length = 4;
		}
		for (int i = 0; i < length; i++)
		{
			nextFightingCommand += nums[rnd.Next(0,nums.Length)];
		}
		
		currentFightingTag = nextFightingCommand;
		
		// The old tag plays its hide animation, and showNewTag swaps in the new text 0.1 seconds
		// later.
		fightingTag.gameObject.GetComponent<Animator>().SetTrigger("hide");
		Invoke("showNewTag",0.1f);
		
		Invoke("generateNextFightingCommand",rnd.Next(minFightingCommandTime,maxFightingCommandTime));
		
		refresh();
	}
	
	void showNewTag()
	{
		fightingTag.text = currentFightingTag;
		fightingTag.Commit();
		fightingTag.gameObject.GetComponent<Animator>().SetTrigger("show");
	}
	
	/// <summary>
	/// The optional sender lets this serve both as the "noEnemyInRoom" callback and as a direct
	/// call.
	/// </summary>
	void endFight(object sender = null)
	{
		hide();
		isInFight =  false;
		CancelInvoke("generateNextFightingCommand");
		CancelInvoke("showNewTag");
				
	}
	
	void show()
	{
		fightBlock.SetActive(true);
		turnOffNoFightMode();
	}
	
	void hide()
	{
		fightBlock.SetActive(false);
		turnOnNoFightMode();
	}
	
	void OnDestroy()
	{
		if (TwitchIrc.Instance != null)
		{
			TwitchIrc.Instance.OnChannelMessage -= OnChannelMessage;
		}
		NotificationCenter.getI.removeCallback("enemyInRoom",nearEnemy);
		NotificationCenter.getI.removeCallback("noEnemyInRoom",endFight);
		NotificationCenter.getI.removeCallback("showBagButton", checkIfFightingEnded);
	}
	
	
	/// <summary>
	/// A new zone is made only when no prize is pending: at startup, or after a timeout during a
	/// fight cleared it. endFight calls hide before clearing isInFight, so after a fight the timer
	/// is reset and a marker already in the zone restarts its countdown.
	/// </summary>
	void turnOnNoFightMode()
	{		
		transform.FindChild("no_fight").gameObject.SetActive(true);
		if (currentPrize == string.Empty)
			generateNextZone();
		if (isInFight)
			timer = -1;
		updateMarkerPosition();
	}
	/// <summary>
	/// Only the countdown is cancelled here; the zone's timeIsOut invoke keeps running through the
	/// fight.
	/// </summary>
	void turnOffNoFightMode()
	{
		CancelInvoke("timerIteration");
		transform.FindChild("no_fight").gameObject.SetActive(false);
		
	}
	/// <summary>
	/// The marker step shrinks as the chat grows: under 40 chatters it is 4, under 60 it is 3,
	/// under 100 it is 2, and otherwise 1. Above viewersBorderForMarker it is 300 divided by that
	/// border in integer math, which is 1 for the default 300. "000" is checked first, so a message
	/// with both codes moves left. -1000 marks a message with neither, and the result is clamped to
	/// ±200.
	/// </summary>
	void onNoFightMessage(string messageText)
	{
		float pos = -1000f;
		
		float step = 1f;
		if (currentPlayersActivity.Count < 40)
		{
			step = 4;
		}		
		else if (currentPlayersActivity.Count < 60)
		{
			step = 3;
		}	
		else if (currentPlayersActivity.Count < 100)
		{
			step = 2f;
		}				
		if (currentPlayersActivity.Count > viewersBorderForMarker)
		{
			step = 300/viewersBorderForMarker;
		}
		
		if (messageText.Contains ("000"))
		{
			pos = marker.transform.localPosition.x - step;
		}
		else if (messageText.Contains ("111"))
		{
			pos = marker.transform.localPosition.x + step;
		}
		
		if (pos!=-1000f)
		{
			if (pos>200f)
				pos = 200f;
			if (pos<-200f)
				pos = -200f;
			
			marker.transform.localPosition = new Vector3(pos,marker.transform.localPosition.y,marker.transform.localPosition.z);
			updateMarkerPosition();
		}
		
	}
	
	
	/// <summary>
	/// The pending fade and timeout are stopped before the new zone starts its own.
	/// rnd.Next(-150,151) places the zone at -150 to 150 inclusive. Width is (base - iteration*2)
	/// times 1.2 for food and material, with a floor at minZoneWidth. With base 70, iteration 5 and
	/// food, the width is (70-10)*1.2 = 72; at iteration 32 it is 6, raised to 10.
	/// </summary>
	void generateNextZone()
	{
		StopCoroutine("animateZoneAlpha");
		CancelInvoke("timeIsOut");
		
		numOfCurrentIteration++;
		timer = -1;
		
		string floorName = Character.getInstance().model.floor_name;
		int floorIndex = 100;
		if (floorName != "Home")
		{
			floorIndex = Convert.ToInt32(floorName.Substring("Floor_".Length));		
		}
		
		string category = getRandomCategory();		
		generateNextPrizeFromCategory(category);
		
		zone.transform.FindChild("icon").gameObject.GetComponent<tk2dSprite>().SetSprite(currentPrize);
		
		
		zone.transform.localPosition = new Vector3(rnd.Next(-150,151),zone.transform.localPosition.y,zone.transform.localPosition.z);
		
		float mod = 1f;
		if (category == "medical" || category == "weapon")
			mod = 1f;
		else
			mod = 1.2f;
			
		float newWidth = (baseZoneWidth-numOfCurrentIteration*2f)*mod;
		if (newWidth < minZoneWidth)
			newWidth = minZoneWidth;
		zone.dimensions = new Vector2(newWidth, zone.dimensions.y);
		updateMarkerPosition();
		
		Invoke ("timeIsOut", globalTimerValue);
		StartCoroutine ("animateZoneAlpha");
	}
	
	
	/// <summary>
	/// chance takes 101 values from 0 to 100. Medical gets 30 of them, food 30, weapon 20 and
	/// material the remaining 21.
	/// </summary>
	string getRandomCategory()
	{
		string prizeCategory = "material";
		int chance = rnd.Next(0,101);
		if (chance < 30)
			prizeCategory = "medical";
		else if (chance < 60)
			prizeCategory = "food";
		else if (chance < 80)
			prizeCategory = "weapon";
		
		return prizeCategory;						
	}
	
	/// <summary>
	/// Home counts as floor 100, so it uses the first item set of each category. The floor bands
	/// are above 80, above 50, above 20, and the rest.
	/// </summary>
	void generateNextPrizeFromCategory(string categoryName)
	{
		string floorName = Character.getInstance().model.floor_name;
		int floorIndex = 100;
		if (floorName != "Home")
		{
			floorIndex = Convert.ToInt32(floorName.Substring("Floor_".Length));		
		}		
		
		string[] groupOfItems = new string[0];
		switch (categoryName)
		{
			case ("material"):
				if (floorIndex > 80)
				{
					groupOfItems = new string[]{"wood","glandules","mechanism","rag","glue","stick"};
				}
				else if (floorIndex > 50)
				{
					groupOfItems = new string[]{"wood","glandules","mechanism","rag","glue","chemicals", "scotch","wires","copper_wires","nails"};
				}
				else if (floorIndex > 20)
				{
					groupOfItems = new string[]{"wood","glandules","mechanism","rag","glue","chemicals", "scotch","wires","copper_wires","generator","battery_2"};
				}
				else
				{
					groupOfItems = new string[]{"chemicals", "scotch","wires","copper_wires","generator","battery_2","mechanism"};
				}
				break;			
			
			case ("food"):
				if (floorIndex > 80)
				{
					groupOfItems = new string[]{"egg","milk","sugar", "water", "cola","chocolate","alchocol"};
				}
				else if (floorIndex > 50)
				{
					groupOfItems = new string[]{"coctail", "bread","juice","meat","nut","fish","alchocol"};
				}
				else if (floorIndex > 20)
				{
					groupOfItems = new string[]{"meat_soup","burger","boiled_rice","army_food","joulien","milk_shake"};
				}
				else
				{
					groupOfItems = new string[]{"fish_n_chips","feeder_stuff", "food_for_animals", "ragout","pie_2","pancakes"};
				}
				break;			
			
			case ("weapon"):
				if (floorIndex > 80)
				{
					groupOfItems = new string[]{"mop", "stilet", "hammer", "tube", "knife"};
				}
				else if (floorIndex > 50)
				{
					groupOfItems = new string[]{"bat", "backsword", "knuckles", "bandy", "saw","shovel_of_sapper"};
				}
				else if (floorIndex > 20)
				{
					groupOfItems = new string[]{"axe", "spear", "tanto", "shovel", "staff", "hopesh", "tube_with_keenly", "sai", "ulu", "sickle"};
				}
				else
				{
					groupOfItems = new string[]{"mace", "sword", "spike_knuckles", "jagdcommando", "halberd", "katana", "rapier", "footcrusher"};
				}
				break;
				
			case ("medical"):
				if (floorIndex > 80)
				{
					groupOfItems = new string[]{"bandage", "small_med","anesthetic"};
				}
				else if (floorIndex > 50)
				{
					groupOfItems = new string[]{"antibiotics", "small_med", "normal_med","anesthetic","antidote","bandage"};
				}
				else if (floorIndex > 20)
				{
					groupOfItems = new string[]{"antibiotics", "normal_med", "big_med","anesthetic","bandage"};
				}
				else
				{
					groupOfItems = new string[]{"big_med", "med_bag","anesthetic","normal_med"};
				}
				break;
				
			
		}		
		
		currentPrize = groupOfItems[rnd.Next(0, groupOfItems.Length)];
	}
	
	/// <summary>
	/// The marker counts as inside only strictly within half the zone width of its centre. A zone
	/// at x 20 with width 70 covers -15 &lt; x &lt; 55. A countdown starts only when none is
	/// running, so moves within the zone don't restart it, and leaving the zone cancels it.
	/// </summary>
	void updateMarkerPosition()
	{
		if (marker.transform.localPosition.x < zone.transform.localPosition.x + zone.dimensions.x/2 && marker.transform.localPosition.x > zone.transform.localPosition.x - zone.dimensions.x/2)
		{
			if (timer == -1)
			{
				timer = baseTimerValue;
				CancelInvoke("timerIteration");
				Invoke("timerIteration",1f);
				timerTxt.gameObject.SetActive(true);
				timerTxt.text = timer.ToString();
				timerTxt.Commit();
				marker.GetComponent<tk2dSprite>().color = Color.green;
			}
			markerIsInZoneNow = true;			
		}
		else
		{
			CancelInvoke("timerIteration");
			timer = -1;
			markerIsInZoneNow = false;
			timerTxt.gameObject.SetActive(false);
			marker.GetComponent<tk2dSprite>().color = Color.white;
		}
	}
	
	
	/// <summary>
	/// One tick per second. With baseTimerValue 10, the first tick shows 9 and the prize is given
	/// on the tenth tick, after which a new zone starts.
	/// </summary>
	void timerIteration()
	{
		timer--;
		if (timer != 0)
		{
			timerTxt.text = timer.ToString();
			timerTxt.Commit();
			Invoke("timerIteration",1f);
		}
		else
		{
			giveItemToTheHero();
			
			generateNextZone();
		}
	}
	/// <summary>
	/// The LootItem prefab is loaded once and cached. The item spawns at the zone and is moved
	/// under the object named "UI" at local z 0. The prize is also added directly to the hero's
	/// inventory as one unit.
	/// </summary>
	void giveItemToTheHero()
	{
		if (lootItemPref==null)
			lootItemPref = Resources.Load("LootItem");		
		
		DbObject selectedItem = GameItemsDataManager.getI.getDataForItemWithName(currentPrize);
		
		GameObject lootItem = Instantiate(lootItemPref,zone.transform.position,Quaternion.identity) as GameObject;
		
		
		lootItem.transform.FindChild("graphics").gameObject.GetComponent<tk2dSprite>().SetSprite(selectedItem.getDataValue("sprite"));
		
		
		
		lootItem.transform.parent = GameObject.Find ("UI").transform;
		lootItem.transform.localPosition = new Vector3(lootItem.transform.localPosition.x, lootItem.transform.localPosition.y, 0f);
		
		LootItem lootItemComp = lootItem.GetComponent<LootItem>();
		lootItemComp.isTape = false;
		lootItemComp.itemName = LanguageManager.Instance.GetTextValue("InventoryItemName: "+currentPrize);
		lootItemComp.take(0f);

		lootItem.transform.position -= Vector3.forward;
		
		Character.getInstance().model.addInventoryItem(currentPrize,1);
	}
	
	
	void timeIsOut()
	{
		CancelInvoke("timerIteration");
		// A timeout undoes the increment made in generateNextZone, so zones shrink only when a
		// prize was won. In a fight the next zone waits for its end (turnOnNoFightMode).
		numOfCurrentIteration--;
		if (isInFight)
			currentPrize = string.Empty;
		else
			generateNextZone();
	}
	
	/// <summary>
	/// Alpha starts at 1 and drops by 1/globalTimerValue each second, so with 150 it falls 1/150
	/// per second and fades out about when timeIsOut fires. The loop ends only through
	/// StopCoroutine by name in generateNextZone.
	/// </summary>
	IEnumerator animateZoneAlpha()
	{
		zone.color = new Color(zone.color.r, zone.color.g, zone.color.b, 1f);
		float alphaStep = 1f/globalTimerValue;
		while (true)
		{
			zone.color = new Color(zone.color.r, zone.color.g, zone.color.b, zone.color.a - alphaStep);
			yield return new WaitForSeconds(1f);
		}
	}
	
	
	void refreshConfigsFromServer()
	{
		StartCoroutine("loadConfigsFromServer");
	}
	
	public string url = "http://config.example/skyhill/livestream_vars.xml";

    /// <summary>
    /// With XmlResolver set to null, the parser fetches no external resources referenced by the
    /// document. The reload is scheduled after both success and failure, so a failed download is
    /// retried 300 seconds later.
    /// </summary>
    IEnumerator loadConfigsFromServer()
	{
		
		
		WWW www = new WWW(url);
		yield return www;
		if (www.error == null)
		{
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.XmlResolver = null;
			try
			{
				xmlDoc.LoadXml(www.text);
				parseXML(xmlDoc);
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
		
		Invoke("refreshConfigsFromServer",300f);
	}
	/// <summary>
	/// Each element is found anywhere in the document by its name. A missing element or attribute
	/// throws, and the loader catches it, so values assigned before the failure stay while the rest
	/// keep their old values. New zone and timer values take effect the next time a zone or tag is
	/// generated.
	/// </summary>
	private void parseXML (XmlDocument xmlDoc)
	{
		Debug.Log("stream_configs_updated");
		//--zone
		baseZoneWidth = float.Parse(xmlDoc.DocumentElement.SelectSingleNode("//zone").Attributes["base_width"].Value);
		minZoneWidth = float.Parse(xmlDoc.DocumentElement.SelectSingleNode("//zone").Attributes["min_zone_width"].Value);
		//--mods
		LivestreamGlobal.getI.enemiesHealthModification = float.Parse(xmlDoc.DocumentElement.SelectSingleNode("//mods").Attributes["enemy_health"].Value);
		LivestreamGlobal.getI.heroDamageExtraModification = float.Parse(xmlDoc.DocumentElement.SelectSingleNode("//mods").Attributes["hero_extra_damage"].Value);
		//--timers
		globalTimerValue = float.Parse(xmlDoc.DocumentElement.SelectSingleNode("//timers").Attributes["global_timer_value"].Value);
		baseTimerValue = Convert.ToInt32(xmlDoc.DocumentElement.SelectSingleNode("//timers").Attributes["base_timer_value"].Value);
		minFightingCommandTime = Convert.ToInt32(xmlDoc.DocumentElement.SelectSingleNode("//timers").Attributes["min_fighting_text_time"].Value);
		maxFightingCommandTime = Convert.ToInt32(xmlDoc.DocumentElement.SelectSingleNode("//timers").Attributes["max_fighting_text_time"].Value);
		//--borders
		viewersBorderForMarker = Convert.ToInt32(xmlDoc.DocumentElement.SelectSingleNode("//borders").Attributes["max_viewers"].Value);
	}
}
