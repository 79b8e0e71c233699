// Stand-in for Forms9Patch.Droid.Settings: the Android start-up call MainActivity makes.
using System;

namespace Forms9Patch.Droid
{
    public static class Settings
    {
        /// <summary>The activity handed over at start-up, null before Initialize.</summary>
        public static Android.App.Activity Activity { get; private set; }

        public static bool IsInitialized => Activity != null;

        public static void Initialize(Android.App.Activity activity)
        {
            Activity = activity ?? throw new ArgumentNullException(nameof(activity));
            Console.WriteLine($"[Forms9Patch] Settings.Initialize with activity {activity.GetType().Name}");
        }
    }
}
