/*
 * Tracks two flags for ad setup, started and finished, and tells bindings when either changes.
 * Each setter logs the old and new value on every call. It raises PropertyChanged only when the
 * value actually changes, so setting true twice notifies once.
 */
using System.ComponentModel;
using Xamarin.Forms;
using PrivaLix.db;
using PrivaLix.debug;

namespace PrivaLix.viewmodel
{
    public class viewmodelCoreAds : INotifyPropertyChanged
    {

        #region PropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        /// <summary>
        /// Private backing properties. Both start false, and nothing here ties one flag to the
        /// other.
        /// </summary>
        private bool initialize_Start { get; set; }
        private bool initialize_Finish { get; set; }

        public bool Initialize_Start
        {
            get
            {
                return initialize_Start;
            }
            set
            {
                CoreLog.debug($"viewmodelCoreAds change Initialize_Start {initialize_Start} to {value}");
                if (initialize_Start != value)
                {
                    initialize_Start = value;
                    OnPropertyChanged("Initialize_Start");
                }
            }
        }

        public bool Initialize_Finish
        {
            get
            {
                return initialize_Finish;
            }
            set
            {
                CoreLog.debug($"viewmodelCoreAds change Initialize_Finish {initialize_Finish} to {value}");
                if (initialize_Finish != value)
                {
                    initialize_Finish = value;
                    OnPropertyChanged("Initialize_Finish");
                }
            }
        }

      
    }
}
