/*
 * A mutable tree node holding an element name, its attributes and an ordered list of child
 * CustomXMLNode objects.
 */
using System.Collections.Generic;
using System.Collections;

public class CustomXMLNode
{
    
    public string nodeName;
    public Dictionary<string, string> attributes;
    public ArrayList childNodes;

    /// <summary>
    /// childNodes is not created here, so it must be assigned first, as CustomXMLStorage.parseNode
    /// does.
    /// </summary>
    public void appendChild(CustomXMLNode newNode) {
        childNodes.Add(newNode);
    }

    public void insertChild(CustomXMLNode newNode)
    {
        childNodes.Insert(0, newNode);
    }

    public void removeChildAt(int index) {
        childNodes.RemoveAt(index);
    }
}
