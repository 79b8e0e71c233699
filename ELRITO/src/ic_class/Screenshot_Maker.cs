/*
 * Declares two static methods, Do (async void) and Fake_Stats, and both return at once.
 */
using Forms9Patch;
using ELRITO.ic_viewmodel;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace ELRITO.ic_class
{
    class Screenshot_Maker
    {
        public async static void Do()
        {

        }

        public static void Fake_Stats()
        {
            
        }
    }
}
