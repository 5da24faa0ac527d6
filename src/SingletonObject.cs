using UnityEngine;

/// <summary>
/// Empty singleton, presumably used only to keep one instance alive.
/// </summary>
public class SingletonObject : Singleton<SingletonObject> {
	
	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
}
