// Stand-in for Xamarin.Forms.Forms (Android) and ExportRendererAttribute: Init installs the headless
// Forms platform (see Phone) so Forms works without a device.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Xamarin.Forms
{
    /// <summary>Registers a renderer type for an element type.</summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target) { }
        public ExportRendererAttribute(Type handler, Type target, Type[] supportedVisuals) : base(handler, target, supportedVisuals) { }
    }

    public static class Forms
    {
        static string[] flags = new string[0];

        public static bool IsInitialized { get; internal set; }

        /// <summary>The activity Forms was initialised with.</summary>
        [Obsolete("Context is obsolete as of version 2.5. Please use a local context instead.")]
        public static global::Android.Content.Context Context { get; private set; }

        internal static global::Android.Content.Context ActivityContext { get; private set; }

        /// <summary>Must come before Init, as on Android.</summary>
        public static void SetFlags(params string[] flags)
        {
            if (IsInitialized) throw new InvalidOperationException("SetFlags must be called before Init");
            Forms.flags = flags ?? new string[0];
        }

        public static void Init(global::Android.Content.Context activity, global::Android.OS.Bundle bundle)
        {
            ActivityContext = activity;
#pragma warning disable CS0618
            Context = activity;
#pragma warning restore CS0618
            Phone.InstallPlatform(activity, flags);
            IsInitialized = true;
        }
    }
}
