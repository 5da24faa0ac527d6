using UnityEngine;

/// <summary>
/// Exists only to get a single shared instance through Singleton; it adds no behaviour.
/// </summary>
public class SoundAndMusic : Singleton<SoundAndMusic> {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
