/*
 * At startup reads the puzzle levels from the XML parser and turns each into a WordGame appended
 * to the assigned WordGameCreator's list. Awake must create the first WordGame before Start fills
 * it. Each level adds its WordObjects to that shared field, which is replaced by a fresh WordGame
 * once the level is appended.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PuzzleLevelController : MonoBehaviour {
    public WordGameCreator wordGameList;
    public WordGame wordGame;
    public WordObject wordObject;

    // Wordset list which have read from the XML file
    public List<PuzzleLevel> puzzleLevels;

    // Use this for initialization
    void Awake()
    {
        wordGame = new WordGame();
    }

    void Start() {
        XmlParser parser = new XmlParser();

        puzzleLevels = new List<PuzzleLevel>();
        puzzleLevels = parser.PuzzleList();

        for (int i = 0; i < puzzleLevels.Count; i++) {
            
            GenerateSingleWordGame(puzzleLevels[i]);
        }
    }

    private void GenerateSingleWordGame(PuzzleLevel puzzleLevel) {
        for (int i = 0; i < puzzleLevel.innerSets.Count; i++) {
            Debug.Log("Category: " + puzzleLevel.Category + "  -  " + puzzleLevel.innerSets.Count);
            // Only sets longer than two characters become WordObjects; this also excludes empty
            // strings.
            if (puzzleLevel.innerSets[i] != string.Empty && puzzleLevel.innerSets[i].Length > 2) 
            {
                GenerateSingleWordObject(puzzleLevel.Category, puzzleLevel.innerSets[i]);
            }

        }

        wordGameList.wordGameList.Add(wordGame);
        wordGame = new WordGame();
    }
    // Generate the word list which will use later in the game
    private void GenerateSingleWordObject(string category, string innerPuzzleSet) {
        wordObject = new WordObject();
        List<string> words = new List<string>();

        // Removing spaces first makes "cat, dog" split into "cat" and "dog"; pieces of one
        // character or none, such as from a trailing comma, are dropped.
        innerPuzzleSet = innerPuzzleSet.Replace(" ", string.Empty);

        string[] tempWordArray = innerPuzzleSet.Split(',');

        string wordString = string.Empty;
        for (int i = 0; i < tempWordArray.Length; i++)
        {
            if (tempWordArray[i].Length > 1)
            {
                words.Add(tempWordArray[i]);

            }
        }
   
        // Shortest word first; List.Sort is not stable, so equal-length words may not keep their
        // input order.
        words.Sort((a, b) => a.Length.CompareTo(b.Length));

        string newWord = string.Empty;
        for (int i = 0; i < words.Count; i++)
        {
            newWord += words[i];
            wordString += words[i];
        }

        wordObject.Category = category;
        wordObject.WordList = words;

        wordGame.AddWordObject(wordObject);
    }
}
