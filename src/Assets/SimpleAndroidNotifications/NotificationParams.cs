/*
 * Plain data holder for one notification: id, delay, title, message, ticker text and icons, with
 * sound, vibration and light all defaulting to true.
 */
namespace Assets.SimpleAndroidNotifications
{
    using System;
    using UnityEngine;

    public class NotificationParams
    {
        public int Id;
        public TimeSpan Delay;
        public string Title;
        public string Message;
        public string Ticker;
        public bool Sound = true;
        public bool Vibrate = true;
        public bool Light = true;
        public NotificationIcon SmallIcon;
        public Color SmallIconColor;
        public string LargeIcon;
    }
}
