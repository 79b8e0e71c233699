// Stand-in for Xamarin.Essentials.FileSystem: the app's private data folder.
using System;
using System.IO;

namespace Xamarin.Essentials
{
    public static class FileSystem
    {
        /// <summary>The folder named by ELRITO_DATA_DIR, else ELRITO under the user's local app data.</summary>
        public static string AppDataDirectory
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("ELRITO_DATA_DIR");
                if (string.IsNullOrEmpty(dir))
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "ELRITO");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }
    }
}
