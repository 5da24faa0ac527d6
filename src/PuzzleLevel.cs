/*
 * Plain serializable record pairing a category with a list of set strings, exposed through public
 * fields and matching properties.
 */
using System.Collections.Generic;

// Holds a puzzle level's category and its word sets
[System.Serializable]
public class PuzzleLevel
{
    public string category;
    public List<string> innerSets;

    /// <summary>
    /// Leaves both fields null.
    /// </summary>
    public PuzzleLevel()
    {
    }

    /// <summary>
    /// Keeps the caller's list itself, not a copy.
    /// </summary>
    public PuzzleLevel(string category, List<string> innerSets)
    {
        this.category = category;
        this.innerSets = innerSets;
    }

    public string Category
    {
        get
        {
            return category;
        }
        set
        {
            category = value;
        }
    }

    public List<string> InnerSets
    {
        get
        {
            return innerSets;
        }
        set
        {
            innerSets = value;
        }
    }
}
