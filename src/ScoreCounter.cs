/*
 * Editor check that walks every WordObject in the assigned WordGameCreator's games at startup. It
 * pauses the editor on a set with no words, an empty word, a word over 13 characters, or more than
 * 18 characters in total. It also sums the characters of all sets and logs that sum times 20 as a
 * maximum.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScoreCounter : MonoBehaviour {
    public WordGameCreator wordGameCreator;
    public int totalCharCount;

    public List<WordGame> wordGameList;
    int totalScore;
	// Use this for initialization
	void Start () {
        wordGameList = new List<WordGame>();
        wordGameList = wordGameCreator.wordGameList;
        for (int i = 0; i < wordGameList.Count; i++)
        {
            List<WordObject> _wordObjects = wordGameList[i].WordObjects;
            for (int j = 0; j < _wordObjects.Count; j++)
            {
                WordObjectCalc(_wordObjects[j]);
            }
        }
        Debug.Log("Max : " + (totalScore *20));
	}

    void WordObjectCalc(WordObject _tempWordObject)
    {
        string _tempString = string.Empty;
        if(_tempWordObject.WordList.Count == 0)
        {
            Debug.Log("Boş kelime var" + _tempWordObject.Category);
            Debug.Break();
        }
        for (int i = 0; i < _tempWordObject.WordList.Count; i++)
        {
            _tempString += _tempWordObject.WordList[i];
            if(_tempWordObject.WordList[i].Length == 0)
            {
                Debug.Log("Kelime uzunluğu 0" + _tempWordObject.Category);
                Debug.Break();
                // Stopping at the first bad word leaves later words of this set out of the total.
                break;
            }
            if (_tempWordObject.WordList[i].Length >13 )
            {
                Debug.Log("Kelime uzunluğu> 13" + _tempWordObject.Category + "_" +_tempWordObject.WordList[i]);
                Debug.Break();
                break;
            }
        }
        if ((_tempString.Length > 18))
        {
            Debug.Log("Kelime uzunluğu 18 den fazla" + _tempWordObject.Category);
            Debug.Break();
        }
        Debug.Log(_tempString + " - " + (_tempString.Length * 20));
        // Each character counts for 20: a set of 12 characters logs 240 and adds 12 to totalScore.
        totalScore += _tempString.Length;
    }
	// Update is called once per frame
	void Update () {
	
	}
}
