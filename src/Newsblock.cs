/*
 * Downloads a news XML document when the panel starts and writes each entry into a scrolling text
 * mesh as a line of the form date - message. On a download error it logs the error and hides the
 * panel. The text is cleared and committed first, so nothing stale shows while the request runs.
 */
using System.Xml;
using System.Collections;
using UnityEngine;

public class Newsblock : MonoBehaviour
{
    public tk2dTextMesh newsTxt;
    public string url = "http://www.gamestudio.example/skyhill/news.xml";

    private void Start()
    {
        newsTxt.text = "";
        newsTxt.Commit();

        // запрос XML
        StartCoroutine("loadDocument");
    }

    IEnumerator loadDocument()
    {
        // обращение к удаленной ссылке
        WWW www = new WWW(url);
        
        // чтение результата запроса
        yield return www;

        // если ошибки не произошло
        if (www.error == null)
        {
            // формируем XML-документ из полученного значения
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver set, external DTDs and entities referenced by the downloaded
            // document are not fetched.
            xmlDoc.XmlResolver = null;

            xmlDoc.LoadXml(www.text);

            // разбираем полученные данные
            parseXML(xmlDoc);
        }
        else
        {
            // выводим информацию об ошибке
            Debug.Log(www.error);
            // скрываем панельку
            gameObject.SetActive(false);
        }
    }

    void parseXML(XmlDocument xmlDoc)
    {
        // A root element with no children hides the panel.
        if (xmlDoc.FirstChild.ChildNodes.Count == 0)
            gameObject.SetActive(false);
        // The scroll length comes from the root's content_length attribute, parsed as a float.
        transform.FindChild("ScrollableArea").GetComponent<tk2dUIScrollableArea>().ContentLength =
            float.Parse(xmlDoc.FirstChild.Attributes["content_length"].Value);
        for (int i = 0; i < xmlDoc.FirstChild.ChildNodes.Count; i++)
        {
            newsTxt.text += xmlDoc.FirstChild.ChildNodes[i].Attributes["date"].Value + " - " + xmlDoc.FirstChild.ChildNodes[i].Attributes["message"].Value + "\n";
        }

        // Commit rebuilds the mesh once, after all lines are appended.
        newsTxt.Commit();
    }
}
