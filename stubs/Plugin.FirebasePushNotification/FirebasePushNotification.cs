// Stand-in for Plugin.FirebasePushNotification: CrossFirebasePushNotification.Current (token, topic subscriptions,
// notification tray, events) and the Android FirebasePushNotificationManager. Device/cloud service: everything is
// kept in memory, nothing goes to the network. Each action prints one Console line.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Plugin.FirebasePushNotification
{
    public interface IFirebasePushNotification
    {
        /// <summary>The registration token; "" until the service has issued one.</summary>
        string Token { get; }

        /// <summary>A snapshot of the subscribed topics.</summary>
        string[] SubscribedTopics { get; }

        void Subscribe(string topic);
        void Unsubscribe(string topic);
        void UnsubscribeAll();

        /// <summary>Removes every push notification from the tray.</summary>
        void ClearAllNotifications();

        event EventHandler<FirebasePushNotificationTokenEventArgs> OnTokenRefresh;
        event EventHandler<FirebasePushNotificationDataEventArgs> OnNotificationReceived;
        event EventHandler<FirebasePushNotificationResponseEventArgs> OnNotificationAction;
        event EventHandler<FirebasePushNotificationDataEventArgs> OnNotificationDeleted;
    }

    public static class CrossFirebasePushNotification
    {
        private static readonly FirebasePushNotificationManager current = new FirebasePushNotificationManager();

        public static IFirebasePushNotification Current => current;
    }

    /// <summary>
    /// The in-memory push service. The methods marked "service side" are what Firebase and the device would do;
    /// only a test or a host run calls them.
    /// </summary>
    public class FirebasePushNotificationManager : IFirebasePushNotification
    {
        /// <summary>Intent extra that names the action button a push was opened with (read by ProcessIntent).</summary>
        public const string ActionIdentifierKey = "Plugin.FirebasePushNotification.ActionIdentifier";

        private readonly object gate = new object();
        private readonly List<string> topics = new List<string>();
        private readonly List<IDictionary<string, object>> tray = new List<IDictionary<string, object>>();

        internal FirebasePushNotificationManager() { }

        /// <summary>The instance behind CrossFirebasePushNotification.Current, for the service-side calls.</summary>
        public static FirebasePushNotificationManager Instance => (FirebasePushNotificationManager)CrossFirebasePushNotification.Current;

        public static bool IsInitialized { get; private set; }

        /// <summary>Channel that pushes without their own channel are shown in.</summary>
        public static string DefaultNotificationChannelId { get; set; } = "FirebasePushNotificationChannel";
        public static string DefaultNotificationChannelName { get; set; } = "General";

        public string Token { get; private set; } = "";

        public string[] SubscribedTopics
        {
            get { lock (gate) return topics.ToArray(); }
        }

        /// <summary>Push data received and still in the tray, oldest first.</summary>
        public IReadOnlyList<IDictionary<string, object>> Notifications
        {
            get { lock (gate) return tray.ToList(); }
        }

        public event EventHandler<FirebasePushNotificationTokenEventArgs> OnTokenRefresh;
        public event EventHandler<FirebasePushNotificationDataEventArgs> OnNotificationReceived;
        public event EventHandler<FirebasePushNotificationResponseEventArgs> OnNotificationAction;
        public event EventHandler<FirebasePushNotificationDataEventArgs> OnNotificationDeleted;

        public void Subscribe(string topic)
        {
            if (string.IsNullOrEmpty(topic)) throw new ArgumentException("topic is empty", nameof(topic));
            lock (gate)
            {
                if (topics.Contains(topic)) return;
                topics.Add(topic);
            }
            Console.WriteLine($"[FirebasePushNotification] subscribed to topic '{topic}'");
        }

        public void Unsubscribe(string topic)
        {
            bool removed;
            lock (gate) removed = topics.Remove(topic);
            if (removed) Console.WriteLine($"[FirebasePushNotification] unsubscribed from topic '{topic}'");
        }

        public void UnsubscribeAll()
        {
            string[] old;
            lock (gate)
            {
                old = topics.ToArray();
                topics.Clear();
            }
            Console.WriteLine($"[FirebasePushNotification] unsubscribed from all topics ({string.Join(", ", old)})");
        }

        public void ClearAllNotifications()
        {
            int n;
            lock (gate)
            {
                n = tray.Count;
                tray.Clear();
            }
            Console.WriteLine($"[FirebasePushNotification] cleared {n} notification(s) from the tray");
        }

        // ---- Android entry points (MainApplication / MainActivity) ----

        public static void Initialize(Android.Content.Context context, bool resetToken, bool createDefaultChannel, bool autoRegistration)
        {
            if (context == null) throw new ArgumentNullException(nameof(context));
            IsInitialized = true;
            if (resetToken) Instance.Token = "";
            Console.WriteLine($"[FirebasePushNotification] Initialize (resetToken={resetToken}, createDefaultChannel={createDefaultChannel}, autoRegistration={autoRegistration})");
        }

        /// <summary>
        /// Handles an intent that opened the app from a push. When its extras name an action
        /// (<see cref="ActionIdentifierKey"/>), OnNotificationAction is raised with that identifier and the
        /// other extras as Data; otherwise nothing happens.
        /// </summary>
        public static void ProcessIntent(Android.App.Activity activity, Android.Content.Intent intent, bool enableDelayedResponse)
        {
            if (intent?.Extras == null || !intent.Extras.TryGetValue(ActionIdentifierKey, out var identifier) || string.IsNullOrEmpty(identifier))
                return;
            var data = intent.Extras.Where(kv => kv.Key != ActionIdentifierKey)
                                    .ToDictionary(kv => kv.Key, kv => (object)kv.Value);
            Console.WriteLine($"[FirebasePushNotification] push opened with action '{identifier}'");
            Instance.OnNotificationAction?.Invoke(Instance, new FirebasePushNotificationResponseEventArgs(data, identifier));
        }

        // ---- Service side: what Firebase / the device would do ----

        /// <summary>Service side: the service issues a (new) token; raises OnTokenRefresh.</summary>
        public void RefreshToken(string token)
        {
            Token = token ?? "";
            Console.WriteLine($"[FirebasePushNotification] new token issued: {Token}");
            OnTokenRefresh?.Invoke(this, new FirebasePushNotificationTokenEventArgs(Token));
        }

        /// <summary>Service side: a push arrives; it goes into the tray and OnNotificationReceived is raised.</summary>
        public void Deliver(IDictionary<string, object> data)
        {
            if (data == null) throw new ArgumentNullException(nameof(data));
            lock (gate) tray.Add(data);
            Console.WriteLine($"[FirebasePushNotification] push received ({data.Count} field(s): {string.Join(", ", data.Keys)})");
            OnNotificationReceived?.Invoke(this, new FirebasePushNotificationDataEventArgs(data));
        }

        /// <summary>Service side: the user swipes a push away; it leaves the tray and OnNotificationDeleted is raised.</summary>
        public void Dismiss(IDictionary<string, object> data)
        {
            bool removed;
            lock (gate) removed = tray.Remove(data);
            if (!removed) return;
            Console.WriteLine("[FirebasePushNotification] push dismissed by the user");
            OnNotificationDeleted?.Invoke(this, new FirebasePushNotificationDataEventArgs(data));
        }
    }
}
