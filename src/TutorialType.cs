using UnityEngine;

//the particular tutorial types availible to the game
public enum TutorialType
{
    
    /// <summary>
    /// Numbered from 0 in this order, so reordering changes every stored number.
    /// </summary>
    Hint,
    Icy,
    Golden,
    Mix,
    Skip
}
