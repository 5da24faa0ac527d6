using System;
using System.Collections.Generic;

/// <summary>
/// Every level of the game and the iteration of the level set they came from. Saved with
/// BinaryFormatter and JsonUtility, so it keeps plain public fields.
/// </summary>
[Serializable]
public class AllWordGames
{
    public List<WordGame> wordGames;
    public int iteration;

    public AllWordGames()
    {
        wordGames = new List<WordGame>();
    }
}
