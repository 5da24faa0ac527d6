using System;

/// <summary>
/// The levels answer of the server, read with JsonUtility.
/// </summary>
[Serializable]
public class JSONItem
{
    public bool success;
    public Data data;
}
