/*
 * One second after start, walks every word game and each of its word objects, asks the analytics
 * parser for data keyed by level and layer, and stores a reformatted list of records on the word
 * object. The level is passed to the parser one-based, while the layer stays zero-based.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnalyticsToWordGame : MonoBehaviour {

    public WordGameCreator allWordGames;
    public GAParser gaParser;

    void ReadAllWordGames()
    {
        for (var i = 0; i < allWordGames.wordGameList.Count; i++)
        {
            WordGame currentGame = allWordGames.wordGameList[i];
            for (var j = 0; j < currentGame.WordObjects.Count; j++)
            {
                WordObject currentWordObject = currentGame.WordObjects[j];
                SetWordGameProperties(i,j,currentWordObject);
            }
        }
    }

    public void SetWordGameProperties(int level, int layer, WordObject currentWordObject)
    {
        Debug.Log(" Level : " + (level + 1) + "  Layer : " + layer);
        string dataByLevelString = gaParser.GetDataByLevelLayer(level + 1, layer, true);
        Debug.Log(dataByLevelString);
        // An empty reply leaves the word object's existing Copies untouched.
        if (dataByLevelString != string.Empty)
        {
            string[] dataByLevelArray;
            dataByLevelArray = dataByLevelString.Split('|');
            List<string> copies = new List<string>();
            for (int i = 0; i < dataByLevelArray.Length; i++)
            {
                string record = dataByLevelArray[i];

                // Each record must have at least five slash-separated fields; "a/b/c/d/e" becomes
                // "a_b-c-e", dropping the fourth field.
                copies.Add(record.Split('/')[0] + "_" + record.Split('/')[1] + "-" + record.Split('/')[2] + "-" + record.Split('/')[4]);
            }
            currentWordObject.Copies = copies;
        }
    }

    public void SetAverageTime(List<string> hardnessList)
    {
        return;
    }

    void Start()
    {
        // Reading is deferred one second by a name-based Invoke, so renaming ReadAllData stops it
        // from running without any compile error.
        Invoke("ReadAllData", 1f);
    }

    void ReadAllData()
    {
        ReadAllWordGames();
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
        }
    }
}
