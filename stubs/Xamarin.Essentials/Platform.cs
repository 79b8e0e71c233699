// Stand-in for Xamarin.Essentials.Platform (Android): remembers the activity and the app context.
namespace Xamarin.Essentials
{
    public static class Platform
    {
        static Android.Content.Context appContext;

        public static Android.App.Activity CurrentActivity { get; private set; }

        /// <summary>The application context (the Application object once Android made it).</summary>
        public static Android.Content.Context AppContext => appContext ?? Android.App.Application.Context;

        public static void Init(Android.App.Activity activity, Android.OS.Bundle bundle)
        {
            CurrentActivity = activity;
            appContext = activity?.ApplicationContext;
        }

        /// <summary>No permission request is ever pending here, so results are only taken.</summary>
        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults) { }
    }
}
