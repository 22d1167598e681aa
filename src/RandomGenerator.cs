/*
 * Builds a preview of one generated room. On start and on every Space press it destroys the
 * previously spawned children, then asks the room generator for a room in the mode set on the
 * "Random Rules Maker" object. It sets the background from the result and spawns one sprite per
 * listed object at its stored position, tinting the first one green while toShowMain is set.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;
using UnityEngine;

public class RandomGenerator : MonoBehaviour
{
	private UnityEngine.Object pointPrefab;
	public tk2dSprite bg;
	public GameObject independentContainer;
	private XmlDocument _data;
	
	[HideInInspector]	
	public XmlDocument data
	{
		get
		{
			// The document stays null while the XML file is absent, so each read of data checks
			// the disk again.
			if (_data == null)
			{
				loadData();
			}
			return _data;
		}
	}
	public bool toShowMain = true;

	private void Start()
	{
		// Mode 2 is the mode without a background; generation skips setting the background sprite
		// for it as well.
		if (GameObject.Find("Random Rules Maker").GetComponent<RandomRulesMaker>().currentRoomMode != 2)
			bg.gameObject.SetActive(true);
		independentContainer.SetActive(false);
		clear();
		generation();
	}

	private void loadData()
	{
		if (File.Exists(Application.dataPath + "/random_editor/data/random_editor_data.xml"))
		{
			this._data = new XmlDocument();
			this._data.Load(Application.dataPath + "/random_editor/data/random_editor_data.xml");
		}
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Space))
		{
			clear();
			generation();
		}
	}

	private void generation()
	{
		int type = GameObject.Find("Random Rules Maker").GetComponent<RandomRulesMaker>().currentRoomMode;
		Hashtable roomData = RandomRoomGenerator.getI.generateRoom (type, new ArrayList(), new ArrayList(), 90);
		if (type != 2) bg.SetSprite(roomData["bg"].ToString());
		UnityEngine.Object simpleRoomPref = Resources.Load("random_editor/simple_room_object");
		ArrayList objectsPool = roomData["objects"] as ArrayList;
		foreach (RandomRoomGenerator_ObjectData roomObjData in objectsPool)
		{
			GameObject simpleRoomObj = Instantiate(simpleRoomPref) as GameObject;
			simpleRoomObj.transform.parent = transform;
			simpleRoomObj.GetComponent<tk2dSprite>().SetSprite(roomObjData.name);
			simpleRoomObj.transform.localPosition = new Vector3(Single.Parse(roomObjData.x), Single.Parse(roomObjData.y), 0);
			if (objectsPool.IndexOf(roomObjData) == 0 && toShowMain)
			{
				simpleRoomObj.GetComponent<tk2dSprite>().color = Color.green;
			}
		}
	}
	
	private void clear()
	{
		// Walks the children from last to first. Destroy is deferred to the end of the frame, so
		// childCount stays the same for the whole loop.
		for (int childNum=0; childNum<transform.childCount; childNum++)
		{
			Destroy(transform.GetChild((transform.childCount-childNum)-1).gameObject);
		}
	}
}
