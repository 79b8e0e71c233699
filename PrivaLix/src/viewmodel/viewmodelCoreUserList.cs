/*
 * Raises property-change notifications by posting them to the main thread, so the caller returns
 * before handlers run; the list overload posts one notification per name.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Xamarin.Essentials;

namespace PrivaLix.viewmodel
{
    public class viewmodelCoreUserList : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                // Handlers are checked here and again when the post runs on the main thread, so
                // one removed in between is not called.
                Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(async () =>
                {
                    this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
                });
            }
        }

        /// <summary>
        /// Each name gets its own post, queued in list order; an empty list posts nothing, and a
        /// null list throws at Count.
        /// </summary>
        public void OnPropertyChanged(List<string> propertyList)
        {
            if( propertyList.Count >0)
            {
                foreach(string propertyName in propertyList)
                {
                    Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(async () =>
                    {
                        // Posts go out even without subscribers, so handlers are checked only when
                        // each post runs.
                        if (this.PropertyChanged != null)
                        {
                            this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
                        }
                    });
                }
            }
        }


    }
}
