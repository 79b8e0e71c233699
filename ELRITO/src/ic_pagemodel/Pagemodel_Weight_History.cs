/*
 * Backs a weight-history page with bindable state and reads the person list and current person
 * from the shared global page model in Pagemodel_Holder instead of storing them. The constructor
 * subscribes to that model's PropertyChanged and then runs Person_List_OC_Check. The visibility
 * flags are therefore right from the start and are recomputed whenever the global model reports a
 * new Person_List_OC. The history list, its title and the two remaining flags are plain
 * change-notifying properties that other code assigns.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ELRITO.ic_viewmodel;
using System.Xml.Serialization;
using Xamarin.Forms;
using System.ComponentModel;

using PrivaLix;
using PrivaLix.debug;
using System.Windows.Input;
using Xamarin.Essentials;
using static PrivaLix.CoreRun;
using System.Runtime.CompilerServices;

namespace ELRITO.ic_pagemodel
{
    public class Pagemodel_Weight_History
        : INotifyPropertyChanged
    {
        /// <summary>
        /// Raises PropertyChanged only when a handler is attached, logging the name first; every
        /// setter in this class calls it only after the stored value really changed.
        /// </summary>
        void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                CoreLog.debug("Pagemodel_Weight_History OnPropertyChanged " + propertyName,false);
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }


        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Reacts only to the global model's Person_List_OC notification. It re-raises that name so
        /// bindings re-read the shared collection, then recomputes the frame and picker flags.
        /// Other names are ignored, and any exception goes to CoreExceptionHandler.SentryException
        /// instead of escaping the event.
        /// </summary>
        async void Global_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                CoreLog.debug("Pagemodel_Weight_History Global_PropertyChanged " + e.PropertyName, false);
                if (e.PropertyName == "Person_List_OC")
                {
                    OnPropertyChanged("Person_List_OC");
                    Person_List_OC_Check();
                }
            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryException(ex);
            }
        }
        public Pagemodel_Weight_History()
        {
            // Hooks the shared global model, so later list changes reach this page; the check that
            // follows sets the flags for whatever list already exists.
            ELRITO.ic_pagemodel.Pagemodel_Holder.Pagemodel_Global_Instance.PropertyChanged += Global_PropertyChanged;
            Person_List_OC_Check();
        }
        /// <summary>
        /// The frame and the picker are always set as opposites: a Count of 0 shows the frame and
        /// hides the picker, while a Count of 3 does the reverse. Setters skip notification when a
        /// flag already holds the value.
        /// </summary>
        public void Person_List_OC_Check()
        {
            if (Person_List_OC.Count>0)
            {
                Frame_No_Person_Added_Is_Visible=false;
                Person_Picker_Is_Visible=true;
            }
            else
            {
                Frame_No_Person_Added_Is_Visible=true;
                Person_Picker_Is_Visible=false;
            }
        }        
        /// <summary>
        /// Reads and writes go straight to the global model; a null value is ignored, so the shared
        /// selection keeps its previous person.
        /// </summary>
        public ELRITO.ic_viewmodel.viewmodelPerson_List_Row Person_Now
        {
            get
            {
                return Pagemodel_Holder.Pagemodel_Global_Instance.Person_Now;
            }
            set
            {
                if (value != null)
                {
                    Pagemodel_Holder.Pagemodel_Global_Instance.Person_Now = value;
                }
            }            
        }
        private bool frame_No_Person_Added_Is_Visible = false;
        public bool Frame_No_Person_Added_Is_Visible
        {
            get
            {
                return this.frame_No_Person_Added_Is_Visible;
            }
            set
            {
                if (this.frame_No_Person_Added_Is_Visible != value)
                {
                    this.frame_No_Person_Added_Is_Visible = value;
                    OnPropertyChanged("Frame_No_Person_Added_Is_Visible");
                }
            }
        }

        private bool person_Picker_Is_Visible = false;
        public bool Person_Picker_Is_Visible
        {
            get
            {
                return this.person_Picker_Is_Visible;
            }
            set
            {
                if (this.person_Picker_Is_Visible != value)
                {
                    this.person_Picker_Is_Visible = value;
                    OnPropertyChanged("Person_Picker_Is_Visible");
                }
            }
        }
        /// <summary>
        /// A new Command is built on each read; executing it navigates to "menu_person".
        /// </summary>
        public ICommand Person_Add_Command
        {
            get
            {
                return new Command(() =>
                {
                    PrivaLix.CoreMenu.Navigate_To("menu_person");
                }
                );
            }
        }

        /// <summary>
        /// Returns the global model's current collection on every read, so no copy is held here; a
        /// replaced collection reaches bindings once Global_PropertyChanged re-raises this name.
        /// </summary>
        public ObservableCollection<viewmodelPerson_List_Row> Person_List_OC
        {
            get
            {
                return ELRITO.ic_pagemodel.Pagemodel_Holder.Pagemodel_Global_Instance.Person_List_OC;
            }
        }
        private List<ELRITO.ic_viewmodel.viewmodelWeight_History> weight_History_List = new List<ELRITO.ic_viewmodel.viewmodelWeight_History>();
        /// <summary>
        /// The setter compares references, so adding to or removing from the same list raises
        /// nothing; a new list instance must be assigned for bindings to refresh.
        /// </summary>
        public List<ELRITO.ic_viewmodel.viewmodelWeight_History> Weight_History_List
        {
            get
            {
                return this.weight_History_List;
            }
            set
            {
                if (this.weight_History_List != value)
                {
                    this.weight_History_List = value;
                    OnPropertyChanged("Weight_History_List");
                }
            }
        }
        private string weight_History_List_Title = "";
        public string Weight_History_List_Title
        {
            get
            {
                return this.weight_History_List_Title;
            }
            set
            {
                if (this.weight_History_List_Title != value)
                {
                    this.weight_History_List_Title = value;
                    OnPropertyChanged("Weight_History_List_Title");
                }
            }
        }

        private bool no_Weight_In_DB_Visible = false;
        public bool No_Weight_In_DB_Visible
        {
            get
            {
                return this.no_Weight_In_DB_Visible;
            }
            set
            {
                if (this.no_Weight_In_DB_Visible != value)
                {
                    this.no_Weight_In_DB_Visible = value;
                    OnPropertyChanged("No_Weight_In_DB_Visible");
                }
            }
        }
        private bool weight_History_List_Visible = false;
        public bool Weight_History_List_Visible
        {
            get
            {
                return this.weight_History_List_Visible;
            }
            set
            {
                if (this.weight_History_List_Visible != value)
                {
                    this.weight_History_List_Visible = value;
                    OnPropertyChanged("Weight_History_List_Visible");
                }
            }
        }
    }
}
