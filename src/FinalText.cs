using UnityEngine;
using UnityEngine.UI;

public class FinalText : MonoBehaviour {

	public Sprite[] stickers;
	// Use this for initialization
	void Start () 
	{
		// Picks a random sticker each time the object starts; stickers must not be empty.
		GetComponent<Image>().sprite = stickers[Random.Range(0, stickers.Length)];
		GetComponent<Image>().SetNativeSize();
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
