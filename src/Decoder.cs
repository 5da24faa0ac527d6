/*
 * Encrypts a fixed string with the stored PlayerUUID at start and logs the result, then logs its
 * decryption each time Space is pressed.
 */
using UnityEngine;

public class Decoder : MonoBehaviour
{

	string encryptedText;
	// Use this for initialization
	void Start ()
	{
		encryptedText = AESEncryption.Encrypt("122334", PlayerPrefs.GetString("PlayerUUID"));
		Debug.Log(encryptedText);

	}

	void Update()
	{
		if(Input.GetKeyDown(KeyCode.Space))
		{
			Debug.Log(AESEncryption.Decrypt(encryptedText, PlayerPrefs.GetString("PlayerUUID")));
		}
	}
	
}
