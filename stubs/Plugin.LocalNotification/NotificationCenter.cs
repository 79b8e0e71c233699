// Stand-in for Plugin.LocalNotification.NotificationCenter: keeps the shown/scheduled notifications in memory
// (Show adds or replaces by id, Cancel removes, CancelAll clears) and raises NotificationTapped for a tap intent.
// Each action prints one Console line.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Plugin.LocalNotification
{
    public class NotificationCenter
    {
        /// <summary>
        /// Intent extra carrying a tapped notification's ReturningData. NotifyNotificationTapped raises
        /// NotificationTapped only when the intent holds this key.
        /// </summary>
        public const string ReturnRequest = "Plugin.LocalNotification.ReturningData";

        private readonly object gate = new object();
        private readonly List<NotificationRequest> shown = new List<NotificationRequest>();

        private NotificationCenter() { }

        public static NotificationCenter Current { get; } = new NotificationCenter();

        public event NotificationTappedEventHandler NotificationTapped;

        /// <summary>The notifications shown or scheduled and not cancelled, in the order they were shown.</summary>
        public IReadOnlyList<NotificationRequest> Notifications
        {
            get { lock (gate) return shown.ToList(); }
        }

        public void Show(NotificationRequest request)
        {
            if (request == null) throw new ArgumentNullException(nameof(request));
            lock (gate)
            {
                shown.RemoveAll(r => r.NotificationId == request.NotificationId);
                shown.Add(request);
            }
            string when = request.NotifyTime.HasValue ? "scheduled for " + request.NotifyTime.Value.ToString("yyyy-MM-dd HH:mm:ss") : "shown now";
            Console.WriteLine($"[LocalNotification] notification {request.NotificationId} '{request.Title}' {when} (channel {request.Android?.ChannelId})");
        }

        public void Cancel(int notificationId)
        {
            int n;
            lock (gate) n = shown.RemoveAll(r => r.NotificationId == notificationId);
            Console.WriteLine(n > 0
                ? $"[LocalNotification] notification {notificationId} cancelled"
                : $"[LocalNotification] cancel {notificationId}: no such notification");
        }

        public void CancelAll()
        {
            int n;
            lock (gate)
            {
                n = shown.Count;
                shown.Clear();
            }
            Console.WriteLine($"[LocalNotification] all notifications cancelled ({n})");
        }

        /// <summary>
        /// Called by the Android activity with the intent it was (re)started with. When the intent carries
        /// <see cref="ReturnRequest"/> (a tap on one of our notifications), NotificationTapped is raised with
        /// that data; otherwise nothing happens.
        /// </summary>
        public static void NotifyNotificationTapped(Android.Content.Intent intent)
        {
            if (intent?.Extras == null || !intent.Extras.TryGetValue(ReturnRequest, out var data))
                return;
            Console.WriteLine($"[LocalNotification] notification tapped, returning data: {data}");
            Current.NotificationTapped?.Invoke(new NotificationTappedEventArgs(data));
        }
    }
}
