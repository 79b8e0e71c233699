// Stand-in for Plugin.Media.CrossMedia: a device without a camera (IsCameraAvailable and IsTakePhotoSupported
// are false, TakePhotoAsync returns null).
using System;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static IMedia Current { get; } = new NoCameraMedia();
    }

    internal sealed class NoCameraMedia : IMedia
    {
        public async Task<bool> Initialize()
        {
            Console.WriteLine("[Media] initialized: no camera on this device");
            return true;
        }

        public bool IsCameraAvailable => false;

        public bool IsTakePhotoSupported => false;

        /// <summary>
        /// Returns null here, whereas Plugin.Media throws NotSupportedException from TakePhotoAsync
        /// when no camera is available.
        /// </summary>
        public async Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
        {
            Console.WriteLine($"[Media] take photo ({options?.Directory}/{options?.Name}): no camera, no photo");
            return null;
        }
    }
}
