// Stand-in for Plugin.LocalNotification requests: what to show (NotificationRequest) and its Android look (AndroidOptions).
using System;

namespace Plugin.LocalNotification
{
    public class NotificationRequest
    {
        /// <summary>Id of the notification; showing another with the same id replaces it.</summary>
        public int NotificationId { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }

        /// <summary>Handed back in NotificationTappedEventArgs.Data when the user taps the notification.</summary>
        public string ReturningData { get; set; }

        /// <summary>When to show it; null means now.</summary>
        public DateTime? NotifyTime { get; set; }

        public AndroidOptions Android { get; set; } = new AndroidOptions();
    }

    public class AndroidOptions
    {
        public string ChannelId { get; set; }
        /// <summary>ARGB colour.</summary>
        public int Color { get; set; }
        /// <summary>ARGB colour of the LED.</summary>
        public int LedColor { get; set; }
        public string IconName { get; set; }
        /// <summary>Vibration pattern in milliseconds; empty means no vibration.</summary>
        public long[] VibrationPattern { get; set; }
    }

    public class NotificationTappedEventArgs : EventArgs
    {
        public NotificationTappedEventArgs(string data) { Data = data; }

        /// <summary>The tapped notification's ReturningData.</summary>
        public string Data { get; }
    }

    public delegate void NotificationTappedEventHandler(NotificationTappedEventArgs e);
}
