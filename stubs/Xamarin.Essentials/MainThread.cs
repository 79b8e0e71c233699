// Stand-in for Xamarin.Essentials.MainThread: posts to the Forms UI thread through
// Xamarin.Forms.Device, whose platform services the Forms.Init stand-in installs.
using System;

namespace Xamarin.Essentials
{
    public static class MainThread
    {
        /// <summary>True on the UI thread. Before Forms.Init there is no UI dispatcher to ask: the
        /// caller is then taken to be on the main thread.</summary>
        public static bool IsMainThread
        {
            get
            {
                if (!FormsReady) return true;
                return !Xamarin.Forms.Device.IsInvokeRequired;
            }
        }

        /// <summary>Runs the action on the UI thread: at once when already there, else posted.</summary>
        public static void BeginInvokeOnMainThread(Action action)
        {
            if (IsMainThread) action();
            else Xamarin.Forms.Device.BeginInvokeOnMainThread(action);
        }

        static bool FormsReady
        {
            get
            {
                try { return Xamarin.Forms.Device.PlatformServices != null; }
                catch (InvalidOperationException) { return false; }
            }
        }
    }
}
