// Stand-in for the Unity engine: the device's local notification service (NotificationServices, LocalNotification).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A notification that the device shows at fireDate.</summary>
    public class LocalNotification
    {
        public DateTime fireDate;
        public string alertBody;
        public string alertAction;
        public int applicationIconBadgeNumber;
        public string soundName;
        public string alertLaunchImage;
    }

    /// <summary>
    /// Keeps the scheduled notifications with their fire dates for the player's run and logs each
    /// change; it shows none.
    /// </summary>
    public static class NotificationServices
    {
        private static readonly List<LocalNotification> sScheduled = new List<LocalNotification>();

        public static void ScheduleLocalNotification(LocalNotification notification)
        {
            sScheduled.Add(notification);
            Console.Out.WriteLine("NotificationServices: scheduled \"" + notification.alertBody + "\" to fire at "
                + notification.fireDate.ToString("yyyy-MM-dd HH:mm:ss") + " (in " + Math.Round((notification.fireDate - DateTime.Now).TotalSeconds) + " s); "
                + sScheduled.Count + " scheduled");
        }

        public static void CancelAllLocalNotifications()
        {
            Console.Out.WriteLine("NotificationServices: cancelled " + sScheduled.Count + " scheduled");
            sScheduled.Clear();
        }
    }
}
