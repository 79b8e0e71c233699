using ELRITO.Droid;
using Xamarin.Forms.Platform.Android;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ELRITO.Tests
{
    /// <summary>
    /// One app in this test process, started as Android starts it on an empty data folder.
    /// </summary>
    public class AppFixture
    {
        public string Data_Folder { get; } = AppRun.New_Data_Folder();
        public ELRITO.Host.Screen Screen { get; } = new ELRITO.Host.Screen();

        public AppFixture()
        {
            Phone.UseDataFolder(Data_Folder);
            Phone.Start<MainApplication, MainActivity>();
        }
    }

    [CollectionDefinition("app")]
    public class AppCollection : ICollectionFixture<AppFixture> { }
}
