using PrivaLix.config;
using Plugin.FirebasePushNotification;

namespace PrivaLix
{
    /// <summary>
    /// Push set-up that must run before the push service is initialised.
    /// </summary>
    public static class CorePushStart
    {
        /// <summary>
        /// Pushes without a channel of their own land in the global channel, the same one the local
        /// notifications use.
        /// </summary>
        public static void Start_Android()
        {
            FirebasePushNotificationManager.DefaultNotificationChannelId = CorePushConfig.Notification_ID_Global;
            FirebasePushNotificationManager.DefaultNotificationChannelName = CorePushConfig.Notification_ID_Global;
        }
    }
}
