using UnityEngine;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

/// <summary>
/// Loads the "AllWordGames" resource as BinaryFormatter data into myInstance.
/// </summary>
public class ResourceController : MonoBehaviour {
    public AllWordGames myInstance;
    // Use this for initialization
    void Start () {
        var wordGamesAsset = Resources.Load("AllWordGames") as TextAsset;
        var stream = new MemoryStream(wordGamesAsset.bytes);
        var formatter = new BinaryFormatter();
        // The "as" cast yields null if the stored object is not AllWordGames.
        myInstance = formatter.Deserialize(stream) as AllWordGames;
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
