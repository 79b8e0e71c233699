// Stand-in for Android.App / Android.Content / Android.OS / Android.Runtime: the plain objects
// Android hands the app. The Perform* methods are what Android's system side calls on an
// activity; the phone stand-in (Xamarin.Forms.Platform.Android.Phone) calls them.
using System;

namespace Android.Runtime
{
    public enum JniHandleOwnership { DoNotTransfer = 0, TransferLocalRef = 1 }

    /// <summary>Marks a parameter whose enum Android generated from int constants.</summary>
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.Property)]
    public sealed class GeneratedEnumAttribute : Attribute { }

    /// <summary>Resource ids here are final when compiled, so there is nothing to update.</summary>
    public static class ResourceIdManager
    {
        public static void UpdateIdValues() { }
    }
}

namespace Android.OS
{
    /// <summary>Saved instance state; the stand-in keeps no state between runs.</summary>
    public class Bundle { }
}

namespace Android.Content
{
    public class Context
    {
        /// <summary>The app's resources (drawables, layouts) by id.</summary>
        public virtual Android.Content.Res.Resources Resources => resources ??= new Android.Content.Res.Resources();
        Android.Content.Res.Resources resources;
    }

    /// <summary>An intent with its string extras, as a notification tap or a launcher start hands it.</summary>
    public class Intent
    {
        public System.Collections.Generic.Dictionary<string, string> Extras { get; } = new System.Collections.Generic.Dictionary<string, string>();
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Mcc = 1, Mnc = 2, Locale = 4, Touchscreen = 8, Keyboard = 16, KeyboardHidden = 32, Navigation = 64,
        Orientation = 128, ScreenLayout = 256, UiMode = 512, ScreenSize = 1024, SmallestScreenSize = 2048,
        Density = 4096, LayoutDirection = 8192, FontScale = 1073741824,
    }

    public enum LaunchMode { Multiple = 0, SingleTop = 1, SingleTask = 2, SingleInstance = 3 }

    public enum Permission { Denied = -1, Granted = 0 }
}

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
    }

    /// <summary>What the manifest says about an activity.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }
        public Android.Content.PM.LaunchMode LaunchMode { get; set; }
    }

    public enum Result { Canceled = 0, FirstUser = 1, Ok = -1 }

    public class Application : Android.Content.Context
    {
        public static Android.Content.Context Context { get; private set; }

        public Application() { Context = this; }
        public Application(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) { Context = this; }

        public virtual void OnCreate() { }
    }

    public class Activity : Android.Content.Context
    {
        public Android.Content.Intent Intent { get; set; } = new Android.Content.Intent();
        public Android.Content.Context ApplicationContext => Application.Context ?? this;

        /// <summary>Set by Finish: the activity has ended.</summary>
        public bool IsFinishing { get; private set; }

        public void Finish()
        {
            if (IsFinishing) return;
            IsFinishing = true;
            OnPause();
            OnStop();
            OnDestroy();
        }

        protected virtual void OnCreate(Android.OS.Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnNewIntent(Android.Content.Intent intent) { }
        protected virtual void OnActivityResult(int requestCode, Result resultCode, Android.Content.Intent data) { }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [Android.Runtime.GeneratedEnum] Android.Content.PM.Permission[] grantResults) { }

        /// <summary>Back on the root activity ends it.</summary>
        public virtual void OnBackPressed() => Finish();

        // What the system calls.
        public void PerformCreate(Android.OS.Bundle state) { OnCreate(state); OnStart(); OnResume(); }
        public void PerformPause() { OnPause(); OnStop(); }
        public void PerformResume() { OnStart(); OnResume(); }
        public void PerformNewIntent(Android.Content.Intent intent) { Intent = intent; OnNewIntent(intent); }
        public void PerformActivityResult(int requestCode, Result resultCode, Android.Content.Intent data) => OnActivityResult(requestCode, resultCode, data);
    }
}
