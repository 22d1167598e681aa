using System;
using System.Collections;
using System.Xml;
using UnityEngine;

/// <summary>
/// Builds one room from the rules that "Random Rules Maker" writes to random_editor_data.xml: one
/// var of the room kind's main_point, then, var by var, each point of the chosen var filled with one
/// of its own vars. Positions add up along the tree, as the editor nests a point under its parent
/// var and a var under its point.
/// </summary>
public class RandomRoomGenerator
{
	private System.Random rnd = new System.Random();
	private XmlDocument data;
	private DateTime dataTime;
	private string[] roomTypesList = {"left", "right", "center"};

	public RandomRoomGenerator()
	{
		mgr = this;
	}

	private static RandomRoomGenerator mgr = new RandomRoomGenerator();
	public static RandomRoomGenerator getI
	{
		get
		{
			return mgr;
		}
	}

	/// <summary>
	/// Read again whenever the file changed, so the preview follows the editor's last save.
	/// </summary>
	private void loadData()
	{
		string path = Application.dataPath + "/random_editor/data/random_editor_data.xml";
		DateTime time = System.IO.File.GetLastWriteTimeUtc(path);
		if (data != null && time == dataTime)
			return;
		data = new XmlDocument();
		data.Load(path);
		dataTime = time;
	}

	/// <summary>
	/// Returns {"bg": background sprite, "objects": ArrayList of RandomRoomGenerator_ObjectData}, the
	/// main object first. A main var marked is_unique is taken once per usedUniqueVars list (its name
	/// is added there); names in excludedObjects are never placed; a point that can be empty is
	/// filled in fillPercent cases out of 100.
	/// </summary>
	public Hashtable generateRoom(int type, ArrayList usedUniqueVars, ArrayList excludedObjects, int fillPercent)
	{
		loadData();
		Hashtable roomData = new Hashtable();
		ArrayList objects = new ArrayList();
		// "any" or no main var: one of the editor's backgrounds bg1..bg26.
		string bg = "bg" + rnd.Next(1, 27);

		ArrayList mainVars = new ArrayList();
		foreach (XmlNode mainVar in data.SelectNodes("//data/" + roomTypesList[type] + "/main_point/var"))
		{
			string varName = mainVar.Attributes["name"].Value;
			if (excludedObjects.Contains(varName))
				continue;
			if (Convert.ToBoolean(mainVar.Attributes["is_unique"].Value) && usedUniqueVars.Contains(varName))
				continue;
			mainVars.Add(mainVar);
		}

		if (mainVars.Count > 0)
		{
			XmlNode chosenVar = mainVars[rnd.Next(mainVars.Count)] as XmlNode;
			if (Convert.ToBoolean(chosenVar.Attributes["is_unique"].Value))
			{
				usedUniqueVars.Add(chosenVar.Attributes["name"].Value);
			}
			if (chosenVar.Attributes["bg"].Value != "any")
			{
				bg = chosenVar.Attributes["bg"].Value;
			}
			addVar(chosenVar, 0f, 0f, objects, excludedObjects, fillPercent);
		}

		roomData.Add("bg", bg);
		roomData.Add("objects", objects);
		return roomData;
	}

	/// <summary>
	/// Places the var at its offset from (baseX, baseY), then fills its points. A var with
	/// use_indpndnt stands for one object of the independent list, placed at that object's own
	/// offset from the var.
	/// </summary>
	private void addVar(XmlNode varData, float baseX, float baseY, ArrayList objects, ArrayList excludedObjects, int fillPercent)
	{
		float x = baseX + Single.Parse(varData.Attributes["x"].Value);
		float y = baseY + Single.Parse(varData.Attributes["y"].Value);

		XmlNode placedVar = varData;
		if (Convert.ToBoolean(varData.Attributes["use_indpndnt"].Value))
		{
			placedVar = chooseVar(data.SelectSingleNode("//data/indpndnt"), excludedObjects);
		}
		if (placedVar != null)
		{
			float objX = placedVar == varData ? x : x + Single.Parse(placedVar.Attributes["x"].Value);
			float objY = placedVar == varData ? y : y + Single.Parse(placedVar.Attributes["y"].Value);
			objects.Add(new RandomRoomGenerator_ObjectData(placedVar.Attributes["name"].Value, objX.ToString(), objY.ToString()));
		}

		foreach (XmlNode point in varData.SelectNodes("point"))
		{
			if (Convert.ToBoolean(point.Attributes["can_empty"].Value) && rnd.Next(100) >= fillPercent)
				continue;
			XmlNode pointVar = chooseVar(point, excludedObjects);
			if (pointVar != null)
			{
				addVar(pointVar, x + Single.Parse(point.Attributes["x"].Value), y + Single.Parse(point.Attributes["y"].Value), objects, excludedObjects, fillPercent);
			}
		}
	}

	private XmlNode chooseVar(XmlNode pointData, ArrayList excludedObjects)
	{
		ArrayList vars = new ArrayList();
		foreach (XmlNode pointVar in pointData.SelectNodes("var"))
		{
			if (!excludedObjects.Contains(pointVar.Attributes["name"].Value))
			{
				vars.Add(pointVar);
			}
		}
		if (vars.Count == 0)
			return null;
		return vars[rnd.Next(vars.Count)] as XmlNode;
	}
}
