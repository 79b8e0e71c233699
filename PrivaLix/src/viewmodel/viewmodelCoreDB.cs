/*
 * Holds the database setup state as observable flags, together with three layers that callers
 * store for setup. Each flag setter logs the old and new value on every call and raises
 * PropertyChanged for bindings. Setting Initialize_Finish to true also closes Layer_Initial
 * through the shared layer navigation. The layer to close must therefore be stored before that
 * flag turns true.
 */
using System.ComponentModel;
using Xamarin.Forms;
using PrivaLix.db;
using PrivaLix.helper;
using PrivaLix.debug;
using PrivaLix.layer;

namespace PrivaLix.viewmodel
{
    public class viewmodelCoreDB : INotifyPropertyChanged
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
        /// The class itself only uses Layer_Initial, when setup finishes. Layer_Refresh and
        /// Layer_Repaired are only stored here for other code.
        /// </summary>
        public layerDB_Is_Initaling_Right_Now Layer_Initial { get; set; }
        public layerDB_Must_Be_Refreshed Layer_Refresh { get; set; }
        public layerDB_Must_Be_Repaired Layer_Repaired { get; set; }

        /// <summary>
        /// Backing values. All start false until a caller sets them.
        /// </summary>
        private bool initialize_Start { get; set; }
        private bool initialize_Finish { get; set; }
        private bool dB_Fresh_Created { get; set; }
        private bool dB_Renewed { get; set; }
        private bool dB_Repaired { get; set; }
        private bool dB_Is_Filled { get; set; }
        private bool dB_Is_Perfect { get; set; }

        public bool Initialize_Start
        {
            get
            {
                return initialize_Start;
            }
            set
            {
                CoreLog.debug($"viewmodelCoreDB change Initialize_Start {initialize_Start} to {value}");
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
                CoreLog.debug($"viewmodelCoreDB change Initialize_Finish {initialize_Finish} to {value}");
                if (initialize_Finish != value)
                {
                    initialize_Finish = value;

                    OnPropertyChanged("Initialize_Finish");

                    // Runs after the notification and only on a change to true. A null
                    // Layer_Initial closes nothing. The reference is kept afterwards, so if the
                    // flag goes false and then true again, Close receives the same layer again.
                    if (initialize_Finish && Layer_Initial != null)
                    {
                        CoreViewmodel.CoreLayerNavigation_Instance.Close(Layer_Initial);
                    }
                }
            }
        }
        public bool DB_Fresh_Created
        {
            get
            {
                return dB_Fresh_Created;
            }
            set
            {
                CoreLog.debug($"viewmodelCoreDB change DB_Fresh_Created {dB_Fresh_Created} to {value}");
                if (dB_Fresh_Created != value)
                {
                    dB_Fresh_Created = value;
                    OnPropertyChanged("DB_Fresh_Created");
                }
            }
        }
        public bool DB_Renewed
        {
            get
            {
                return dB_Renewed;
            }
            set
            {
                CoreLog.debug($"viewmodelCoreDB change DB_Renewed {dB_Renewed} to {value}");
                if (dB_Renewed != value)
                {
                    dB_Renewed = value;
                    OnPropertyChanged("DB_Renewed");
                }
            }
        }
        public bool DB_Repaired
        {
            get
            {
                return dB_Repaired;
            }
            set
            {
                CoreLog.debug($"viewmodelCoreDB change DB_Repaired {dB_Repaired} to {value}");
                // Unlike the other setters this one has no equality check. Assigning the current
                // value still logs and raises DB_Repaired, so a true then true sequence notifies
                // twice.
                dB_Repaired = value;
                OnPropertyChanged("DB_Repaired");
            }
        }

        public bool DB_Is_Filled
        {
            get
            {
                return dB_Is_Filled;
            }
            set
            {
                CoreLog.debug($"viewmodelCoreDB change DB_Is_Filled {dB_Is_Filled} to {value}");
                if (dB_Is_Filled != value)
                {
                    dB_Is_Filled = value;
                    OnPropertyChanged("DB_Is_Filled");
                }
            }
        }

        public bool DB_Is_Perfect
        {
            get
            {
                return dB_Is_Perfect;
            }
            set
            {
                CoreLog.debug($"viewmodelCoreDB change DB_Is_Perfect {dB_Is_Perfect} to {value}");
                if (dB_Is_Perfect != value)
                {
                    dB_Is_Perfect = value;
                    OnPropertyChanged("DB_Is_Perfect");
                }
            }
        }

    }
}
