// Stand-in for the Area730 Android local notifications plugin: not its code; written from what the game's scripts call.
using System;
using System.Collections.Generic;

namespace Area730.Notifications
{
    /// <summary>A notification as built; the delay counts from when it is scheduled.</summary>
    public class Notification
    {
        public int Id;
        public string Title;
        public string Body;
        public string Ticker;
        public string SmallIcon;
        public string LargeIcon;
        public int Defaults;
        public string Sound;
        public long[] VibratePattern;
        public TimeSpan Delay;
        public bool AlertOnlyOnce;
        public bool AutoCancel;

        internal Notification Copy()
        {
            return (Notification)MemberwiseClone();
        }
    }

    /// <summary>Fluent builder; build returns a copy, so the builder can be reused.</summary>
    public class NotificationBuilder
    {
        private readonly Notification mNotification = new Notification();

        public NotificationBuilder(int id, string title, string body)
        {
            mNotification.Id = id;
            mNotification.Title = title;
            mNotification.Body = body;
        }

        public NotificationBuilder setId(int id) { mNotification.Id = id; return this; }
        public NotificationBuilder setTitle(string title) { mNotification.Title = title; return this; }
        public NotificationBuilder setBody(string body) { mNotification.Body = body; return this; }
        public NotificationBuilder setTicker(string ticker) { mNotification.Ticker = ticker; return this; }
        public NotificationBuilder setSmallIcon(string icon) { mNotification.SmallIcon = icon; return this; }
        public NotificationBuilder setLargeIcon(string icon) { mNotification.LargeIcon = icon; return this; }
        public NotificationBuilder setDefaults(int defaults) { mNotification.Defaults = defaults; return this; }
        public NotificationBuilder setSound(string sound) { mNotification.Sound = sound; return this; }
        public NotificationBuilder setVibrate(long[] pattern) { mNotification.VibratePattern = pattern; return this; }
        public NotificationBuilder setDelay(TimeSpan delay) { mNotification.Delay = delay; return this; }
        public NotificationBuilder setAlertOnlyOnce(bool alertOnlyOnce) { mNotification.AlertOnlyOnce = alertOnlyOnce; return this; }
        public NotificationBuilder setAutoCancel(bool autoCancel) { mNotification.AutoCancel = autoCancel; return this; }

        public Notification build()
        {
            return mNotification.Copy();
        }
    }

    /// <summary>
    /// The device's notification service. Scheduled notifications wait in Scheduled (a newer one with
    /// the same id replaces the older); cancelAll empties it. Nothing is ever shown.
    /// </summary>
    public static class AndroidNotifications
    {
        public static readonly List<Notification> Scheduled = new List<Notification>();

        public static void scheduleNotification(Notification notification)
        {
            Scheduled.RemoveAll(n => n.Id == notification.Id);
            Scheduled.Add(notification);
        }

        public static void cancelAll()
        {
            Scheduled.Clear();
        }

        /// <summary>Clears shown notifications; none are ever shown here.</summary>
        public static void clearAll()
        {
        }
    }
}
