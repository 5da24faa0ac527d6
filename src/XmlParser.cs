using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// Reads the "Levels" text asset from Resources and builds one PuzzleLevel per item element.
/// </summary>
public class XmlParser : MonoBehaviour
{
    public string xmlPath;

    public List<PuzzleLevel> PuzzleList()
    {
        List<PuzzleLevel> puzzleLevels = new List<PuzzleLevel>();

        XmlDocument myXmlDoc = new XmlDocument();
        // With no resolver, external entities and DTDs are not fetched while loading.
        myXmlDoc.XmlResolver = null;
        // Returns null if no "Levels" asset exists, and then LoadXml throws.
        TextAsset textAsset = (TextAsset)Resources.Load("Levels", typeof(TextAsset));

        //Load the Inner XMLFile into an xmldoc
        myXmlDoc.LoadXml(textAsset.text);

        //Find the item element and give all elements in the inner xml file to the list
        XmlNodeList items = myXmlDoc.GetElementsByTagName("item");

        //Cycle through the elements in the list and output each using foreach.
        foreach (XmlNode node in items)
        {
            // Every item needs a category child, or the indexer returns null and this throws.
            string category = node["category"].InnerXml;

            List<string> sets = new List<string>();
            // Reads exactly set1 to set4; each must exist, and empty ones are skipped.
            for (int i = 1; i <= 4; i++)
            {
                if (node["set" + i].InnerXml != string.Empty)
                {
                    sets.Add(node["set" + i].InnerXml);
                }
            }

            puzzleLevels.Add(new PuzzleLevel(category,sets));
        }
        return puzzleLevels;
    }
}
