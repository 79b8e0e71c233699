/*
 * Subscribes notification handling through CoreNotification_Center only once Xamarin.Forms is
 * initialized; an earlier call does nothing and is not retried here.
 */
using PrivaLix.config;

namespace PrivaLix
{
    public static class Mod_CoreNotificationSubscription
    {
        public static void Subscript()
        {
            PlattformSubscript();
        }

        private static void PlattformSubscript()
        {
            if (Xamarin.Forms.Forms.IsInitialized)
            {
                CoreNotification_Center.Subscribe_Chose();
            }
        }
    }
}
