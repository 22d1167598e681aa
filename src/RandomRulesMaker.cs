/*
 * Edits the XML rule tree for random rooms and keeps it in step with a hierarchy of point objects
 * in the scene. Under the data root there is one main_point element per room mode plus an indpndnt
 * element. Each of these holds var elements named after a sprite, and each var holds point
 * elements that hold vars again. savePoint writes the scene hierarchy into the tree, checkPoint
 * rebuilds a point's scene children from it, and getPointData finds a point's element by walking
 * up its parents; each change is then written to the file through saveData.
 */
using System;
using System.IO;
using System.Xml;
using UnityEngine;

public class RandomRulesMaker : MonoBehaviour
{
	private XmlDocument _data;
	/// <summary>
	/// Index into roomTypesList, so 0, 1 and 2 select the left, right and center subtree; it picks
	/// which main_point element every lookup uses.
	/// </summary>
	[SerializeField]
	[HideInInspector]
	public int currentRoomMode = 0;
	[SerializeField]
	[HideInInspector]
	public int enemyType = 0;
	/// <summary>
	/// Chooses which hierarchy savePoint writes: the room's main point when true, the independent
	/// object's point when false.
	/// </summary>
	[SerializeField]
	[HideInInspector]
	public bool isGlobalMode = true;
	
	[HideInInspector]
	public string[] roomTypesList = {"left", "right", "center"};	
	[HideInInspector]
	public string[] enemyTypesList = {"none", "enemy_1", "enemy_2"};	
	
	public tk2dSprite bg;
	public Transform room;
	public tk2dSprite enemy;
	
	[HideInInspector]
	public XmlDocument data
	{
		get
		{
			if (_data == null)
			{
				loadData();
			}
			return _data;
		}
		set
		{
			// Assigning replaces the cached document and writes it to disk, but only when the data
			// file already exists.
			saveData(value);
		}
	}

	private void loadData()
	{
		if (File.Exists(Application.dataPath + "/random_editor/data/random_editor_data.xml"))
		{
			this._data = new XmlDocument();
			this._data.Load(Application.dataPath + "/random_editor/data/random_editor_data.xml");
		}
	}
	
	private void saveData(XmlDocument dataForSave)
	{		
		// The file is only rewritten, never created. Without an existing file, the given document
		// is neither cached nor saved.
		if (File.Exists(Application.dataPath + "/random_editor/data/random_editor_data.xml"))
		{
			File.Delete(Application.dataPath + "/random_editor/data/random_editor_data.xml");
			this._data = dataForSave;
			this._data.Save(Application.dataPath + "/random_editor/data/random_editor_data.xml");
		}
	}

	public void savePoint(RandomRulesMaker_Point pointForSave)
	{
		// The whole tree is written from the first child of the room object in global mode, or of
		// the object named independent otherwise, and then saved to disk.
		if (isGlobalMode)
		{
			XmlNode RoomModeData = data.SelectSingleNode("//data/"+roomTypesList[currentRoomMode]+"/main_point");
			SaveCurrentPoint(room.GetChild(0).GetComponent<RandomRulesMaker_Point>(), RoomModeData);
		}
		else
		{
			XmlNode RoomModeData = data.SelectSingleNode("//data/indpndnt");
			SaveCurrentPoint(GameObject.Find("independent").transform.GetChild(0).GetComponent<RandomRulesMaker_Point>(), RoomModeData);
		}
		saveData(_data);
	}
	
	
	/// <summary>
	/// Merges one point and its descendants into pointData, which is the main_point, indpndnt or
	/// point element matching pointForSave. The sprite on the child named var gives the name of the
	/// var element, which is updated if it exists and created otherwise. Only the point named
	/// main_point gets bg and is_unique. Each child point under the var object is then matched by
	/// name to a point element and passed to a recursive call with that element.
	/// </summary>
	private void SaveCurrentPoint(RandomRulesMaker_Point pointForSave, XmlNode pointData)
	{
		Transform varObject = pointForSave.transform.FindChild("var");
		string var = varObject.GetComponent<tk2dSprite>().CurrentSprite.name;
		XmlNodeList curPointDataValue = pointData.SelectNodes(String.Format("var[@name = '{0}']", var));
		XmlNode curPointData = null;
		if (curPointDataValue.Count == 0)
		{
			Debug.Log("create var: "+var);
			curPointData = addChildToNode(pointData, "var");
			addAttributeToNode(curPointData, "name").Value = var;
			addAttributeToNode(curPointData, "x").Value = varObject.localPosition.x.ToString();
			addAttributeToNode(curPointData, "y").Value = varObject.localPosition.y.ToString();
			if (pointForSave.name == "main_point")
			{
				// bg is an index into bgVars, so index 3 saves the name bg3.
				addAttributeToNode(curPointData, "bg").Value = pointForSave.bgVars[pointForSave.bg];
				Debug.Log(pointForSave.isUnique);
				addAttributeToNode(curPointData, "is_unique").Value = pointForSave.isUnique.ToString();
			}
			addAttributeToNode(curPointData, "use_indpndnt").Value = pointForSave.useIndependentList.ToString();
		}
		else
		{
			Debug.Log("update var: "+var);
			curPointData = curPointDataValue[0];
			curPointData.Attributes["x"].Value = varObject.localPosition.x.ToString();
			curPointData.Attributes["y"].Value = varObject.localPosition.y.ToString();
			if (pointForSave.name == "main_point")
			{
				curPointData.Attributes["bg"].Value = pointForSave.bgVars[pointForSave.bg];
				curPointData.Attributes["is_unique"].Value = pointForSave.isUnique.ToString();
			}
			curPointData.Attributes["use_indpndnt"].Value = pointForSave.useIndependentList.ToString();
		}
		for (int num=0; num<varObject.childCount; num++)
		{
			RandomRulesMaker_Point currentChild = varObject.GetChild(num).GetComponent<RandomRulesMaker_Point>();
			XmlNode childTempData = null;
			XmlNodeList curPointChildDataValue = curPointData.SelectNodes(String.Format("point[@name = '{0}']", currentChild.name));
			if (curPointChildDataValue.Count == 0)
			{
				Debug.Log("create point: "+currentChild.name);
				childTempData = addChildToNode(curPointData, "point");
				addAttributeToNode(childTempData, "name").Value = currentChild.name;
				addAttributeToNode(childTempData, "x").Value = currentChild.transform.localPosition.x.ToString();
				addAttributeToNode(childTempData, "y").Value = currentChild.transform.localPosition.y.ToString();
				addAttributeToNode(childTempData, "can_empty").Value = currentChild.canBeEmpty.ToString();
			}
			else
			{
				Debug.Log("update point: "+currentChild.name);
				childTempData = curPointChildDataValue[0];
				childTempData.Attributes["x"].Value = currentChild.transform.localPosition.x.ToString();
				childTempData.Attributes["y"].Value = currentChild.transform.localPosition.y.ToString();
				childTempData.Attributes["can_empty"].Value = currentChild.canBeEmpty.ToString();
			}
			// Recursion ends at points whose var object has no children.
			SaveCurrentPoint(currentChild, childTempData);
		}
	}
	
	/// <summary>
	/// Rebuilds a point's scene children from the tree. If the point has no element yet, the whole
	/// tree is saved first so the second lookup finds one. All children of the var object are
	/// removed. The var element for the sprite now shown then restores position, flags and child
	/// points; a sprite with no var element leaves the point with no children.
	/// </summary>
	public void checkPoint(RandomRulesMaker_Point point, int passCount = 0)
	{
		XmlNode thisPointData = getPointData(point);
		if (thisPointData == null)
		{
			savePoint(point);
			thisPointData = getPointData(point);
		}
			for (int childClearCount=point.transform.GetChild(0).childCount-1; childClearCount>=0; childClearCount--)
			{
				// DestroyImmediate removes the children at once, so the name check below does not
				// find old objects.
				DestroyImmediate(point.transform.GetChild(0).GetChild(childClearCount).gameObject);
			}
		
		XmlNodeList curVarDataList = thisPointData.SelectNodes(String.Format("var[@name = '{0}']", point.transform.GetChild(0).GetComponent<tk2dSprite>().CurrentSprite.name));
		if (curVarDataList.Count > 0)
		{
			point.transform.GetChild(0).localPosition = new Vector3(Single.Parse(curVarDataList[0].Attributes["x"].Value), Single.Parse(curVarDataList[0].Attributes["y"].Value), point.transform.GetChild(0).localPosition.z);
			if (point.name == "main_point")
			{
				point.isUnique = Convert.ToBoolean(curVarDataList[0].Attributes["is_unique"].Value);
				checkBackground(point, curVarDataList[0].Attributes["bg"].Value);
			}
			point.useIndependentList = Convert.ToBoolean(curVarDataList[0].Attributes["use_indpndnt"].Value);
			XmlNodeList pointList = curVarDataList[0].ChildNodes;
			for (int childNum=0; childNum<pointList.Count; childNum++)
			{
				XmlNode currentPointData = pointList[childNum];
				// A point element whose name already exists under the var object is skipped, so
				// repeated names in the tree yield a single object.
				if (point.transform.GetChild(0).FindChild(currentPointData.Attributes["name"].Value) == null)
				{
					UnityEngine.Object pointPref = Resources.Load("random_editor/point");
					GameObject newPoint = Instantiate(pointPref) as GameObject;
					newPoint.transform.parent = point.transform.GetChild(0);
					newPoint.transform.localPosition = new Vector3(Single.Parse(currentPointData.Attributes["x"].Value), Single.Parse(currentPointData.Attributes["y"].Value));
					newPoint.name = currentPointData.Attributes["name"].Value;
					newPoint.GetComponent<RandomRulesMaker_Point>().canBeEmpty = Convert.ToBoolean(currentPointData.Attributes["can_empty"].Value);
					// The new point shows the sprite of its first var element; its own children
					// are then built by the recursive call.
					XmlNode currentPointVarData = currentPointData.FirstChild;
					tk2dSprite newPointSprite = newPoint.transform.GetChild(0).GetComponent<tk2dSprite>();
					newPointSprite.SetSprite(currentPointVarData.Attributes["name"].Value);
					newPointSprite.transform.localPosition = new Vector3(Single.Parse(currentPointVarData.Attributes["x"].Value), Single.Parse(currentPointVarData.Attributes["y"].Value), newPointSprite.transform.localPosition.z);
					newPoint.GetComponent<RandomRulesMaker_Point>().useIndependentList = Convert.ToBoolean(currentPointVarData.Attributes["use_indpndnt"].Value);
					checkPoint(newPoint.GetComponent<RandomRulesMaker_Point>(), passCount);
				}
			}
		}
		// Re-runs until passCount reaches 5, so a top-level call with 0 makes six passes. Children
		// start from the parent's current count.
		if (passCount < 5)
		{
			passCount++;
			checkPoint(point, passCount);
		}
	}
	
	/// <summary>
	/// Sets the scene background and the point's bg index from the saved name. For "any", it shows
	/// bgVars[1] and keeps index 0. Any other name is parsed from its third character on, so "bg12"
	/// gives 12, the index where bgVars holds "bg12".
	/// </summary>
	private void checkBackground(RandomRulesMaker_Point point, string bgName)
	{
		if (point.name == "main_point")
		{
			if (bgName == "any")
			{
				bg.SetSprite(point.bgVars[1]);
				point.bg = 0;
			}
			else
			{
				bg.SetSprite(bgName);
				point.bg = Convert.ToInt32(bgName.Substring(2));
			}
		}
	}
	
	public void removePoint(RandomRulesMaker_Point point)
	{
		XmlNode dataForRemove = getPointData(point);
		removeNodeFromParent(dataForRemove);
		saveData(_data);
	}
	
	/// <summary>
	/// Removes the var element for the sprite the point shows now. If the element is not in the
	/// tree yet, the tree is saved first so the second lookup on the same parent element can find
	/// it.
	/// </summary>
	public void removeVar(RandomRulesMaker_Point point)
	{
		XmlNode curPointData = getPointData(point);
		XmlNodeList varListForRemove = curPointData.SelectNodes(String.Format("var[@name = '{0}']", point.transform.GetChild(0).GetComponent<tk2dSprite>().CurrentSprite.name));
		if (varListForRemove.Count == 0)
		{
			savePoint(point);
			varListForRemove = curPointData.SelectNodes(String.Format("var[@name = '{0}']", point.transform.GetChild(0).GetComponent<tk2dSprite>().CurrentSprite.name));
		}
		removeNodeFromParent(varListForRemove[0]);
		saveData(_data);
	}
	
	/// <summary>
	/// Returns the element that holds a point's vars: the current mode's main_point, the indpndnt
	/// element, or, for any other name, a point element. That element is found by resolving the
	/// owning point two levels up, taking its var named after the parent sprite, then the point
	/// with this name. Example: point p1 under sprite v of the main point in mode 0 gives
	/// left/main_point, then var v, then point p1. A missing step returns null.
	/// </summary>
	public XmlNode getPointData(RandomRulesMaker_Point point)
	{
		XmlNode pointDataForReturn = null;
		if (point.name == "main_point")
		{
			pointDataForReturn = data.SelectSingleNode("//data/"+roomTypesList[currentRoomMode]+"/main_point");
		}
		else if (point.name == "simple_indpndnt_obj")
		{
			pointDataForReturn = data.SelectSingleNode("//data/indpndnt");
		}
		else
		{
			pointDataForReturn = getPointData(point.transform.parent.parent.GetComponent<RandomRulesMaker_Point>());
			if (pointDataForReturn != null)
			{
				XmlNodeList varList = pointDataForReturn.SelectNodes(String.Format("var[@name = '{0}']", point.transform.parent.GetComponent<tk2dSprite>().CurrentSprite.name));
				if (varList.Count > 0)
				{
					pointDataForReturn = varList[0];
					XmlNodeList pointList = pointDataForReturn.SelectNodes(String.Format("point[@name = '{0}']", point.name));
					if (pointList.Count > 0)
					{
						pointDataForReturn = pointList[0];
					}
					else
					{
						pointDataForReturn = null;
					}
				}
				else
				{
					pointDataForReturn = null;
				}
			}
		}
		return pointDataForReturn;
	}
	
	private XmlNode addChildToNode(XmlNode parentNode, string nodeName)
	{
		XmlNode newNode = data.CreateNode(XmlNodeType.Element, nodeName, parentNode.NamespaceURI);
		parentNode.AppendChild(newNode);
		return newNode;
	}
	
	private XmlAttribute addAttributeToNode(XmlNode targetNode, string attributeName)
	{
		XmlAttribute newAttr = data.CreateAttribute(attributeName);
		targetNode.Attributes.Append(newAttr);
		return newAttr;
	}
	
	private void removeNodeFromParent(XmlNode dataForRemove)
	{
		dataForRemove.ParentNode.RemoveChild(dataForRemove);
	}
}
