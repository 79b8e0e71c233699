/*
 * Gives access to one lazily created IScreenshot. Current throws NotImplementedException when the
 * factory yields null, and IsSupported reports the same case as false without throwing.
 */
using System;
using PrivaLix.interfaces;

namespace PrivaLix
{
    public static class CrossScreenshot
    {
        /// <summary>
        /// With PublicationOnly, concurrent first reads may each run the factory, but only one
        /// result is kept. A factory exception is not cached, so the next read tries again.
        /// </summary>
        private static Lazy<IScreenshot> implementation = new Lazy<IScreenshot>(() => CreateScreenshot(), System.Threading.LazyThreadSafetyMode.PublicationOnly);

        public static bool IsSupported
        {
            get
            {
                return implementation.Value != null ? true : false;
            }
        }

        public static IScreenshot Current
        {
            get
            {
                var ret = implementation.Value;
                if (ret == null)
                {
                    throw NotImplementedInReferenceAssembly();
                }
                return ret;
            }
        }

        static IScreenshot CreateScreenshot()
        {
            return new ScreenshotImplementation();
        }

        internal static Exception NotImplementedInReferenceAssembly()
        {
            return new NotImplementedException("This functionality is not implemented in the portable version of this assembly.  You should reference the NuGet package from your main application project in order to reference the platform-specific implementation.");
        }
    }
}
