/*
 * Holds the state of a social login: the requested permission scopes, a busy flag with its inverse
 * IsNotBusy, the loaded profile, and whether a user is logged in.
 */
using PrivaLix.config;
using PrivaLix.debug;
using PrivaLix.interfaces;
using PrivaLix.viewmodel;
using Newtonsoft.Json;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace PrivaLix
{
    // This class represents all data and methods for the Facebook Login
    public class CoreUserFBMaster
    {
        readonly string[] permisions = { "email", "public_profile", "user_posts" };

        public bool IsBusy { get; set; }
        public bool IsNotBusy => !IsBusy;
        public FacebookProfile Profile { get; set; }
        public bool IsLoggedIn { get; set; }

        public async Task LoginAsync()
        {
        }

        public async Task LoadData()
        {
        }
    }
}
