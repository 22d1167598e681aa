/*
 * Copies an XML node's attributes into a Hashtable that maps each attribute name to its string
 * value. The node must have a non-null Attributes collection, as element nodes do.
 */
using System;
using System.Collections;
using System.Xml;
using System.Xml.Schema;

public class Converter
{
    public static Hashtable HashtableFromXmlAttributedNode(XmlNode node)
    {
        Hashtable attrubs = new Hashtable();
        for (int attCount = node.Attributes.Count, i = 0; i < attCount; i++)
        {
            attrubs.Add(node.Attributes.Item(i).Name, node.Attributes.Item(i).Value);
        }
        return attrubs;
    }
}
