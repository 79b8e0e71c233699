/*
 * Holds a signed-in profile's name, email, token and picture. PropertyChanged is declared, but the
 * auto-property setters do not raise it.
 */
using System.ComponentModel;
using Xamarin.Forms;


namespace PrivaLix.viewmodel
{
    public class FacebookProfile : INotifyPropertyChanged
    {
        public string FullName { get; set; }
        public string Email { get; set; }
        public string Token { get; set; }
        public UriImageSource Picture { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
