using UnityEngine;

public class Decoder : MonoBehaviour
{

	string mainText;
	// Use this for initialization
	void Start ()
	{
		// Round-trip check: encrypts a fixed text with the player UUID as key, and Space logs the
		// decryption.
		mainText = AESEncryption.Encrypt("122334", PlayerPrefs.GetString("PlayerUUID"));
		Debug.Log(mainText);

	}

	void Update()
	{
		if(Input.GetKeyDown(KeyCode.Space))
		{
			Debug.Log(AESEncryption.Decrypt(mainText, PlayerPrefs.GetString("PlayerUUID")));
		}
	}
	
}
