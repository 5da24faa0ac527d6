// Stand-in for the device's local notifications (Assets.SimpleAndroidNotifications.NotificationManager;
// NotificationParams and NotificationIcon are in src/Assets/SimpleAndroidNotifications). It records
// what is scheduled; a notification with the Id of a scheduled one replaces it, as on the device.
using System.Collections.Generic;

namespace Assets.SimpleAndroidNotifications
{
    public static class NotificationManager
    {
        /// <summary>The scheduled notifications (Delay, Title, Message, ...), in order.</summary>
        public static readonly List<NotificationParams> Scheduled = new List<NotificationParams>();

        public static void SendCustom(NotificationParams notificationParams)
        {
            Scheduled.RemoveAll(n => n.Id == notificationParams.Id);
            Scheduled.Add(notificationParams);
        }
    }
}
