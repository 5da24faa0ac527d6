/*
 * Builds an AllWordGames collection from the XML puzzle levels when Parse is called, with one
 * WordGame per level holding a WordObject for each usable set. Awake must run first to create the
 * collection and the first WordGame. Parse then hands the collection to the LevelServiceEvents
 * component on the object of that name, calls XMLParseResponse on the DataController beside this
 * one, and saves the game count as LevelCount.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PuzzleLevelParser : MonoBehaviour {
    public AllWordGames allWordGames;
    public WordGame wordGame;
    public WordObject wordObject;

    public List<PuzzleLevel> puzzleLevels;

    // Use this for initialization
    void Awake()
    {
        wordGame = new WordGame();
        allWordGames = new AllWordGames();
    }

    public void Parse() {
        XmlParser parser = new XmlParser();

        puzzleLevels = new List<PuzzleLevel>();
        puzzleLevels = parser.PuzzleList();

        for (int i = 0; i < puzzleLevels.Count; i++)
        {

            GenerateSingleWordGame(puzzleLevels[i]);
        }
        GameObject.Find("LevelServiceEvents").GetComponent<LevelServiceEvents>().allWordGames = allWordGames;
        GetComponent<DataController>().XMLParseResponse();

        PlayerPrefs.SetInt ("LevelCount", allWordGames.wordGames.Count);
    }

    private void GenerateSingleWordGame(PuzzleLevel puzzleLevel)
    {
        for (int i = 0; i < puzzleLevel.innerSets.Count; i++)
        {
            if (puzzleLevel.innerSets[i] != string.Empty && puzzleLevel.innerSets[i].Length > 2)
            {
                GenerateSingleWordObject(puzzleLevel.Category, puzzleLevel.innerSets[i]);
            }

        }

        // Each parsed level adds exactly one entry even if none of its sets passed the filter. A
        // second Parse appends to the same collection instead of replacing it.
        allWordGames.wordGames.Add(wordGame);
        wordGame = new WordGame();
    }

    private void GenerateSingleWordObject(string category, string innerPuzzleSet)
    {
        wordObject = new WordObject();
        List<string> words = new List<string>();

        innerPuzzleSet = innerPuzzleSet.Replace(" ", string.Empty);

        string[] tempWordArray = innerPuzzleSet.Split(',');

        string wordString = string.Empty;
        for (int i = 0; i < tempWordArray.Length; i++)
        {
            // Pieces shorter than two characters are dropped, including empties from doubled or
            // trailing commas.
            if (tempWordArray[i].Length > 1)
            {
                words.Add(tempWordArray[i]);

            }
        }

        // Words are ordered shortest first; ties in length have no guaranteed order.
        words.Sort((a, b) => a.Length.CompareTo(b.Length));

        string newWord = string.Empty;
        for (int i = 0; i < words.Count; i++)
        {
            newWord += words[i];
            wordString += words[i];
        }

        wordObject.Category = category;
        // words is assigned directly, not copied.
        wordObject.WordList = words;

        wordGame.AddWordObject(wordObject);
    }
}
