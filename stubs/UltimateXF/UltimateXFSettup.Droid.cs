// Stand-in for UltimateXF.Droid.UltimateXFSettup: the Android start-up call MainActivity makes.
using System;

namespace UltimateXF.Droid
{
    public static class UltimateXFSettup
    {
        /// <summary>The activity handed over at start-up, null before Initialize.</summary>
        public static Android.App.Activity Activity { get; private set; }

        public static void Initialize(Android.App.Activity activity)
        {
            Activity = activity ?? throw new ArgumentNullException(nameof(activity));
            Console.WriteLine($"[UltimateXF] UltimateXFSettup.Initialize with activity {activity.GetType().Name}");
        }
    }
}
