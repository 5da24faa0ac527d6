using System;
using UnityEngine;
using Assets.SimpleAndroidNotifications;

/// <summary>
/// Schedules the local notifications: a come-back reminder and the next daily gift.
/// </summary>
public class NotificationExample : MonoBehaviour
{
    // Each notification keeps its own id, so scheduling it again replaces the earlier one.
    const int DAILY_NOTIFICATION_ID = 1;
    const int COME_BACK_NOTIFICATION_ID = 2;
    // The come-back reminder arrives three days after it is scheduled.
    const int COME_BACK_DAYS = 3;

    /// <summary>
    /// Schedules the reminder that calls the player back to the game.
    /// </summary>
    public void StartNotif()
    {
        Send(COME_BACK_NOTIFICATION_ID, TimeSpan.FromDays(COME_BACK_DAYS), "The words are waiting", "Come back and solve the next level!", NotificationIcon.Clock);
    }

    /// <summary>
    /// Schedules the next daily gift one day after PlayDate, the day of the last claimed gift
    /// (a claim just made saves PlayDate as now, so the delay is one day).
    /// </summary>
    public void DailyNotif()
    {
        DateTime nextGift = PlayerPrefsController.ParseDate(PlayerPrefs.GetString("PlayDate")).AddDays(1);
        // The delay is rounded up to whole seconds.
        TimeSpan delay = TimeSpan.FromSeconds(Math.Max(0, Math.Ceiling((nextGift - DateTime.Now).TotalSeconds)));
        Send(DAILY_NOTIFICATION_ID, delay, "Your daily gift is ready", "Open the game and collect today's gift!", NotificationIcon.Star);
    }

    /// <summary>
    /// Schedules one notification; MusicManager's letter reminder goes through here too.
    /// </summary>
    public static void Send(int id, TimeSpan delay, string title, string message, NotificationIcon icon)
    {
        NotificationManager.SendCustom(new NotificationParams
        {
            Id = id,
            Delay = delay,
            Title = title,
            Message = message,
            Ticker = message,
            SmallIcon = icon
        });
    }
}
