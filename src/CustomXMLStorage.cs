/*
 * Loads an XmlDocument into a dictionary keyed by the names of the root element's element
 * children, storing each as a CustomXMLNode tree, and can rebuild an XmlDocument from that
 * dictionary. The constructor parses at once, and parseNode recurses through child elements.
 * getXML and createNode mirror that walk to write the elements and attributes back under a fresh
 * root. Callers may edit storage or its nodes between parsing and getXML. Only element names,
 * attributes and child order survive the round trip.
 */
using System.Xml;
using System.Collections;
using System.Collections.Generic;

public class CustomXMLStorage
{

    public Dictionary<string, CustomXMLNode> storage;

    public CustomXMLStorage(XmlDocument sourceXML) {
        this.parseXMLDocument(sourceXML);
    }

    /// <summary>
    /// Two root children with the same name make Dictionary.Add throw. Only element children are
    /// tables; comments and text under the root are skipped.
    /// </summary>
    private void parseXMLDocument(XmlDocument sourceXML) {
        storage = new Dictionary<string, CustomXMLNode>();
        // SelectSingleNode("//root") picks the first element named root anywhere in the document.
        // If there is none it returns null and this loop throws.
        for (int i = 0; i < sourceXML.SelectSingleNode("//root").ChildNodes.Count; i++) {
            if (sourceXML.SelectSingleNode("//root").ChildNodes[i].NodeType == XmlNodeType.Element)
                storage.Add(sourceXML.SelectSingleNode("//root").ChildNodes[i].Name, parseNode(sourceXML.SelectSingleNode("//root").ChildNodes[i]));
        }
    }

    /// <summary>
    /// Recurses into child elements only: text and comment nodes have no attributes and no place
    /// in the tree, so they are skipped and not written back.
    /// </summary>
    private CustomXMLNode parseNode(XmlNode node) {
        CustomXMLNode newNode = new CustomXMLNode();
        newNode.nodeName = node.Name;
        Dictionary<string, string> attributes = new Dictionary<string, string>();
        for(int i = 0; i < node.Attributes.Count; i++) {
            attributes.Add(node.Attributes[i].Name, node.Attributes[i].Value);
        }
        newNode.attributes = attributes;
        ArrayList childNodes = new ArrayList();
        for (int i = 0; i < node.ChildNodes.Count; i++)
        {
            if (node.ChildNodes[i].NodeType == XmlNodeType.Element)
                childNodes.Add(parseNode(node.ChildNodes[i]));
        }
        newNode.childNodes = childNodes;
        return newNode;
    }

    /// <summary>
    /// Each top-level element is named by its dictionary key, not by the stored node's nodeName,
    /// and the two match after parsing. Attributes are written in Dictionary enumeration order,
    /// which the framework does not guarantee to match source order.
    /// </summary>
    public XmlDocument getXML()
    {
        XmlDocument result = new XmlDocument();
        result.LoadXml("<root />"); // создается корневой элемент

        XmlNode xRoot = result.SelectSingleNode("//root");
        List<string> rootChildKeys = new List<string>(storage.Keys);
        
        foreach (string key in rootChildKeys) {
            XmlNode childElement = result.CreateNode(XmlNodeType.Element, key, "");
            xRoot.AppendChild(childElement);
            List<string> attributesKeys = new List<string>(storage[key].attributes.Keys);
            foreach (string attributeKey in attributesKeys)
            {
                XmlAttribute childElementAttribute = result.CreateAttribute(attributeKey);
                childElement.Attributes.Append(childElementAttribute);
                childElementAttribute.Value = storage[key].attributes[attributeKey];
            }
            foreach (CustomXMLNode node in storage[key].childNodes) {
                createNode(result, node, childElement);
            }
        }
        return result;
    }

    /// <summary>
    /// Writes one node and then, depth first, all its descendants under parentNode, so children
    /// come out in the same order as in childNodes.
    /// </summary>
    private void createNode(XmlDocument xmlDoc, CustomXMLNode node, XmlNode parentNode)
    {
        XmlNode childElement = xmlDoc.CreateNode(XmlNodeType.Element, node.nodeName, "");
        parentNode.AppendChild(childElement);
        List<string> attributesKeys = new List<string>(node.attributes.Keys);
        foreach (string attributeKey in attributesKeys)
        {
            XmlAttribute childElementAttribute = xmlDoc.CreateAttribute(attributeKey);
            childElement.Attributes.Append(childElementAttribute);
            childElementAttribute.Value = node.attributes[attributeKey];
        }
        foreach (CustomXMLNode n in node.childNodes)
        {
            createNode(xmlDoc, n, childElement);
        }
    }
}
