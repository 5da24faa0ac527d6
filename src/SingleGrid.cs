/*
 * Serializable grid description whose private fields are saved through SerializeField: a string
 * character count, a grid type, and lists of sorting and hardness index strings, each exposed by a
 * property.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SingleGrid {

    [SerializeField]
    private string charCount;
    [SerializeField]
    private string gridType;
    [SerializeField]
    private List<string> sortingIndexes;
    [SerializeField]
    private List<string> hardnessIndexes;


    /// <summary>
    /// Starts both lists empty, whereas the other constructor stores the caller's lists as given,
    /// even if null.
    /// </summary>
    public SingleGrid() {
        sortingIndexes = new List<string>();
        hardnessIndexes = new List<string>();
    }
    public SingleGrid(string charCount, string gridType, List<string> sortingIndexes, List<string> hardnessIndexes) {
        this.charCount = charCount;
        this.gridType = gridType;
        this.sortingIndexes = sortingIndexes;
        this.hardnessIndexes = hardnessIndexes;
    }

    public string CharCount {
        get {
            return charCount;
        }
        set {
            charCount = value;
        }
    }

    public string GridType {
        get {
            return gridType;
        }
        set {
            gridType = value;
        }
    }

    public List<string> SortingIndexes {
        get {
            return sortingIndexes;
        }
        set {
            sortingIndexes = value;
        }
    }

    /// <summary>
    /// The property named Hardness reads and writes the hardnessIndexes field.
    /// </summary>
    public List<string> Hardness {
        get {
            return hardnessIndexes;
        }
        set {
            hardnessIndexes = value;
        }
    }
}
