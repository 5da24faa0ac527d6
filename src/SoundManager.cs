/*
 * After a one-second delay, playback is enabled if the saved Sound setting is 1; PlaySound then
 * restarts the shared AudioSource with the indexed clip.
 */
using UnityEngine;
using System.Collections;

public class SoundManager : MonoBehaviour {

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
        if (isActive
          )
        {
            // Volume is set on every call because the one AudioSource is shared: clip 1 plays at
            // 0.3, any other at 1.
            if (soundId == 1)
            {
                GetComponent<AudioSource>().volume = .3f;
            }
            else
            {
                GetComponent<AudioSource>().volume = 1;
            }
            GetComponent<AudioSource>().Stop();
            GetComponent<AudioSource>().clip = sounds[soundId];
            GetComponent<AudioSource>().Play();
        }
	}
}
