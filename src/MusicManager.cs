using System.Collections;
using UnityEngine;
using Assets.SimpleAndroidNotifications;

/// <summary>
/// Plays the music through the AudioSource on "S&M" child 0 by the "Music" pref (1 = on), starts
/// Firebase and schedules the next-word reminder.
/// </summary>
public class MusicManager : MonoBehaviour
{
    // Fade-in time of the music when it starts with a scene.
    const float FADE_TIME = 1f;
    const int LETTER_NOTIFICATION_ID = 3;
    // The next-word reminder comes two days after it is scheduled.
    const int LETTER_NOTIFICATION_DAYS = 2;

    /// <summary>
    /// Plays the music at full volume when it is on and not yet playing; stops it when it is off.
    /// </summary>
    public void CheckMusicState()
    {
        AudioSource music = GetComponent<AudioSource>();
        if (PlayerPrefs.GetInt("Music") == 1)
        {
            if (!music.isPlaying)
            {
                music.volume = 1f;
                music.Play();
            }
        }
        else
        {
            // A running fade-in ends with the music.
            StopAllCoroutines();
            music.Stop();
        }
    }

    /// <summary>
    /// Called at each scene start: music that is on but not playing yet fades in; music already
    /// playing goes on as it is.
    /// </summary>
    public void CheckFadeFlag()
    {
        AudioSource music = GetComponent<AudioSource>();
        if (PlayerPrefs.GetInt("Music") == 1 && !music.isPlaying)
        {
            music.volume = 0f;
            music.Play();
            StartCoroutine(FadeIn(music));
        }
        else
        {
            CheckMusicState();
        }
    }

    IEnumerator FadeIn(AudioSource music)
    {
        while (music.volume < 1f)
        {
            yield return null;
            music.volume = Mathf.Min(1f, music.volume + Time.deltaTime / FADE_TIME);
        }
    }

    /// <summary>
    /// Starts the FirebaseDataController on this object, adding it when absent.
    /// </summary>
    public void FirebaseStart()
    {
        FirebaseDataController firebase = GetComponent<FirebaseDataController>();
        if (firebase == null)
        {
            gameObject.AddComponent<FirebaseDataController>();
        }
        else
        {
            firebase.enabled = true;
        }
    }

    /// <summary>
    /// Schedules the reminder that tells the first letter of the next word. Nothing is scheduled
    /// when no letter is known (last level, or no level data).
    /// </summary>
    public void StartNotif()
    {
        GameObject levelService = GameObject.Find("LevelServiceEvents");
        if (levelService == null)
        {
            return;
        }
        string letter = levelService.GetComponent<LevelServiceEvents>().FindNotificationCopy();
        if (string.IsNullOrEmpty(letter))
        {
            return;
        }
        NotificationExample.Send(LETTER_NOTIFICATION_ID, System.TimeSpan.FromDays(LETTER_NOTIFICATION_DAYS), "A hint for you",
            "The next word starts with " + letter + ". Come and find it!", NotificationIcon.Message);
    }
}
