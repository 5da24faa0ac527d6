/*
 * Plays one clip from a list on this object's AudioSource, but only after a one-second start delay
 * finds the saved Sound setting equal to 1.
 */
using UnityEngine;
using System.Collections;

public class OtherSounds : MonoBehaviour {

	public AudioClip[] sounds;
    public static bool isActive;
	IEnumerator Start ()
    {
        yield return new WaitForSeconds(1f);

        if (PlayerPrefs.GetInt("Sound") == 1)
        {
            isActive = true;
        }
        
    }

	public void PlaySound(int soundId)
	{
        if (isActive)
        {
            GetComponent<AudioSource>().Stop();
            GetComponent<AudioSource>().clip = sounds[soundId];
            GetComponent<AudioSource>().Play();
        }
	
	}
}
