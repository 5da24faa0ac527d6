using UnityEngine;

/// <summary>
/// Removes the level at levelIndex from wordGames each time Space is pressed.
/// </summary>
public class RemoveLevel : MonoBehaviour {
    public WordGameCreator wordGames;
    public int levelIndex;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	    if(Input.GetKeyDown(KeyCode.Space))
        {
            // Repeated presses move on to the next entry; an index out of range throws.
            wordGames.wordGameList.RemoveAt(levelIndex);
        }
	}
}
