/*
 * Builds a small sample set of word games in code and prints it as indented JSON. It then loads a
 * JSON text asset from Resources and parses it into the public AllWordGames field, where the
 * inspector shows it. Start does the building and logging, then calls ParseOtherAllWords, so the
 * parse runs once, right after the log.
 */
using System.Collections.Generic;
using UnityEngine;

public class DummyJson : MonoBehaviour {

    private AllWordGames allwordGames;
    private List<WordGame> levels;
    private List<WordObject> screens;
    public AllWordGames parseAllwordGames;

    // Use this for initialization
    void Start() {
        allwordGames = new AllWordGames();
        levels = new List<WordGame>();
        var wordObject1 = new WordObject();
        wordObject1.WordList = new List<string>();
        wordObject1.WordList.Add("AD");
        wordObject1.WordList.Add("SOYAD");
        wordObject1.AddCopy("6_2-1-33");
        wordObject1.AddCopy("6_1-7-25");
        wordObject1.AddCopy("6_1-0-21");

        var wordObject2 = new WordObject();
        wordObject2.WordList = new List<string>();
        wordObject2.WordList.Add("ALP");
        wordObject2.WordList.Add("EBRU");
        wordObject2.AddCopy("5_1-4-65");
        wordObject2.AddCopy("5_2-0-32");
        wordObject2.AddCopy("5_1-2-12");

        screens = new List<WordObject>();
        screens.Add(wordObject1);
        screens.Add(wordObject2);
        
        var wordGame1 = new WordGame();
        // The game holds the same two WordObject instances that screens holds.
        wordGame1.AddWordObject(wordObject1);
        wordGame1.AddWordObject(wordObject2);

        levels.Add(wordGame1);
        allwordGames.wordGames = new List<WordGame>();
        allwordGames.wordGames = levels;
        // The true argument asks JsonUtility for pretty-printed output.
        var json = JsonUtility.ToJson(allwordGames, true);
        Debug.Log(json);
        ParseOtherAllWords();
    }

    private void ParseOtherAllWords() {
        parseAllwordGames = new AllWordGames();
        // If no TextAsset named DummyJSON is found under a Resources folder, the cast yields null
        // and reading text on the next line throws.
        var jsonTextFile = Resources.Load("DummyJSON") as TextAsset;
        Debug.Log("JSON: " + jsonTextFile.text);
        // Replaces the empty instance made above with the parsed result.
        parseAllwordGames = JsonUtility.FromJson<AllWordGames>(jsonTextFile.text);

    }

    // Update is called once per frame
    private void Update() {

    }
}
