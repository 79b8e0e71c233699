/*
 * Backs a page for recording one person's weight, binding a person picker, kg and lb text entries,
 * a unit picker, a date, and BMI and target texts through INotifyPropertyChanged. The selected
 * person is held in static fields, so every instance shares it. Construction picks a starting
 * person from the main page model's list, then sets visibility from the global list. Change events
 * from the global page model drive updates: a list change re-runs that check and finds the person
 * again by ID, and a person change is copied into the holder's instance.
 */
using PrivaLix;
using PrivaLix.debug;
using PrivaLix.viewmodel;
using Forms9Patch;
using ELRITO.ic_viewmodel;
using Plugin.Iconize;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Essentials;
using static ELRITO.ic_pagemodel.Pagemodel_Holder;

namespace ELRITO.ic_pagemodel
{
    public class Pagemodel_Layer_Add_Weight : INotifyPropertyChanged
    {
        /// <summary>
        /// The last non-null person assigned through Person_Now. Because it is static it outlives
        /// instances, and Person_List_OC_Check uses its ID to find the same person in a refreshed
        /// list.
        /// </summary>
        private static ic_viewmodel.viewmodelPerson_List_Row Person_Now_Store;
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Logs and raises only when a handler is attached; with no subscribers the change passes
        /// silently.
        /// </summary>
        void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                CoreLog.debug("Pagemodel_Layer_Add_Weight OnPropertyChanged " + propertyName);
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        /// <summary>
        /// Selection runs only while the shared person is unset, so a later instance keeps the
        /// person chosen earlier. With a stored Person_ID_Selected above zero it looks up that ID;
        /// a miss yields null, which the setter ignores, so the person stays unset. Otherwise the
        /// first row is taken. The final check then sets the picker and the empty-list frame.
        /// </summary>
        public Pagemodel_Layer_Add_Weight()
        {
            // Registers this instance for the global model's change events, which are handled by
            // Global_PropertyChanged.
            Pagemodel_Global_Instance.PropertyChanged += Global_PropertyChanged;
            if (Person_Now == null)
            {
                if(Pagemodel_Main_Instance.Person_List_OC.Count > 0)
                {
                    if (CoreRun.Get<int>("Person_ID_Selected") > 0)
                    {
                        Person_Now = Pagemodel_Main_Instance.Person_List_OC.FirstOrDefault(x => x.Person_ID == CoreRun.Get<int>("Person_ID_Selected"));
                    }
                    else
                    {
                        Person_Now = Pagemodel_Main_Instance.Person_List_OC[0];
                    }
                }
               

            }
            Person_List_OC_Check();
        }

        /// <summary>
        /// Contains no await, so it runs synchronously while the global model raises its event. Any
        /// exception is reported through SentryException and does not propagate into that raise.
        /// Only the two listed property names are acted on; any others are just logged.
        /// </summary>
        async void Global_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                CoreLog.debug("Pagemodel_Main Global_PropertyChanged " + e.PropertyName);
                switch (e.PropertyName)
                {
                    case "Person_List_OC":
                        // Re-raised under this model's name because Person_List_OC here only
                        // passes through to the global list, so bindings on this page need their
                        // own notification.
                        OnPropertyChanged("Person_List_OC");
                        Person_List_OC_Check();
                        break;
                    case "Person_Now":
                        // Assigns the holder's instance rather than this one. The backing field is
                        // static, so the result is shared either way, and a null global person is
                        // ignored by the setter.
                        Pagemodel_Layer_Add_Weight_Instance.Person_Now = Pagemodel_Global_Instance.Person_Now;
                        break;
                }
            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryException(ex);
            }
        }
        /// <summary>
        /// Keeps the empty-list frame and the picker opposite to each other: with three people the
        /// picker shows and the frame hides, and with none it is the reverse.
        /// </summary>
        public void Person_List_OC_Check()
        {
            if (Person_List_OC.Count > 0)
            {
                Frame_No_Person_Added_Is_Visible = false;
                Person_Picker_Is_Visible = true;
            }
            else
            {
                Frame_No_Person_Added_Is_Visible = true;
                Person_Picker_Is_Visible = false;
            }
            if (Person_Now_Store != null)
            {
                CoreLog.debug("Pagemodel_Layer_Add_Weight Person_Now_Store not null " + Person_Now_Store.Person_ID);
                // Looks the person up by ID so Person_Now points at the row object in the current
                // list rather than an old instance. If that ID is gone, Person_Now keeps its
                // person and the store is kept.
                Person_Now = Person_List_OC.FirstOrDefault(x => x.Person_ID == Person_Now_Store.Person_ID);
            }
            else
            {
                CoreLog.debug("Pagemodel_Layer_Add_Weight Person_Now_Store is null");
            }
        }
        static ic_viewmodel.viewmodelPerson_List_Row person_Now;
        /// <summary>
        /// Unlike the other setters there is no equality check, so assigning the same row again
        /// still logs and raises Person_Now.
        /// </summary>
        public ic_viewmodel.viewmodelPerson_List_Row Person_Now
        {
            get
            {
                return person_Now;
            }
            set
            {
                // A null assignment is ignored, like on the main page: a picker without items
                // clears its selection and cannot unset the current person.
                if (value == null) { return; }
                CoreLog.debugJSON("Pagemodel_Layer_Add_Weight change Person_Now to", value);
                person_Now = value;
                OnPropertyChanged("Person_Now");
                if (value != null)
                {
                    Person_Now_Store = value;
                }

            }
        }

        bool frame_No_Person_Added_Is_Visible;
        public bool Frame_No_Person_Added_Is_Visible
        {
            get
            {
                return frame_No_Person_Added_Is_Visible;
            }
            set
            {
                if (frame_No_Person_Added_Is_Visible != value)
                {
                    frame_No_Person_Added_Is_Visible = value;
                    OnPropertyChanged("Frame_No_Person_Added_Is_Visible");
                }
            }
        }
        bool person_Picker_Is_Visible;
        public bool Person_Picker_Is_Visible
        {
            get
            {
                return person_Picker_Is_Visible;
            }
            set
            {
                if (person_Picker_Is_Visible != value)
                {
                    person_Picker_Is_Visible = value;
                    OnPropertyChanged("Person_Picker_Is_Visible");
                }
            }
        }

        /// <summary>
        /// Has no backing field: every read returns the global model's current collection, and this
        /// page sees a replacement once Person_List_OC is raised.
        /// </summary>
        public ObservableCollection<ic_viewmodel.viewmodelPerson_List_Row> Person_List_OC
        {
            get
            {
                return Pagemodel_Global_Instance.Person_List_OC;
            }
        }

        string person_WeightKG_Entry = "";
        /// <summary>
        /// A parsed negative number is replaced by zero before it is stored, so typing -5 stores
        /// and raises "0". Text that does not parse, such as an empty string, is stored unchanged.
        /// The equality check runs on the raw input, so the clamped value is stored and raised even
        /// when "0" is already held.
        /// </summary>
        public string Person_WeightKG_Entry
        {
            get
            {
                return person_WeightKG_Entry;
            }
            set
            {
                if (person_WeightKG_Entry != value)
                {
                    if (double.TryParse(value, out double double_Value))
                    {

                        if (double_Value < 0)
                        {
                            value = "0";
                        }
                    }
                    person_WeightKG_Entry = value;
                    OnPropertyChanged("Person_WeightKG_Entry");
                }
            }
        }
        /// <summary>
        /// Double.Parse throws FormatException for the initial empty string or for any non-numeric
        /// text, so read this only once the entry holds a number. Both this parse and the setter's
        /// TryParse use the current culture's number format.
        /// </summary>
        public double Person_WeightKG_Double
        {
            get
            {
                return Double.Parse(Person_WeightKG_Entry);
            }
        }
        string person_WeightLB_Entry = "";
        /// <summary>
        /// Clamps the same way as the kg entry. The two entries are held separately, and nothing
        /// here converts one into the other.
        /// </summary>
        public string Person_WeightLB_Entry
        {
            get
            {
                return person_WeightLB_Entry;
            }
            set
            {
                if (person_WeightLB_Entry != value)
                {
                    if (double.TryParse(value, out double double_Value))
                    {

                        if (double_Value < 0)
                        {
                            value = "0";
                        }
                    }
                    person_WeightLB_Entry = value;
                    OnPropertyChanged("Person_WeightLB_Entry");
                }
            }
        }
        /// <summary>
        /// Has the same precondition as Person_WeightKG_Double: an empty or non-numeric entry makes
        /// the parse throw.
        /// </summary>
        public double Person_WeightLB_Double
        {
            get
            {
                return Double.Parse(Person_WeightLB_Entry);
            }
        }

        /// <summary>
        /// Computed from the picker selection; raised with Person_WeightPickerIsLB when the unit
        /// changes.
        /// </summary>
        public bool Person_WeightPickerIsKG
        {
            get
            {
                if (Person_WeightPicker_Selected.Key == "kg")
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// Reading the selection defaults it to kg, so before any choice this returns false and
        /// Person_WeightPickerIsKG returns true.
        /// </summary>
        public bool Person_WeightPickerIsLB
        {
            get
            {
                if (Person_WeightPicker_Selected.Key == "lb")
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// A list per instance whose Key values are the strings that the two unit flags compare
        /// against. Its first entry, kg, is the default selection.
        /// </summary>
        List<viewmodelKVI> person_WeightPicker_Items = new List<viewmodelKVI>()
        {
            new viewmodelKVI()
            {
                Key = "kg",
                Value = "kg"
            },
            new viewmodelKVI()
            {
                Key = "lb",
                Value = "lb"
            }
        };
        public List<viewmodelKVI> Person_WeightPicker_Items
        {
            get
            {
                return person_WeightPicker_Items;
            }
        }
        viewmodelKVI person_WeightPicker_Selected;
        /// <summary>
        /// The getter fills a null selection with the first item. Assigning null still raises the
        /// three change events, and the next read falls back to kg.
        /// </summary>
        public viewmodelKVI Person_WeightPicker_Selected
        {
            get
            {
                if (person_WeightPicker_Selected == null)
                {
                    person_WeightPicker_Selected = Person_WeightPicker_Items[0];
                }
                return person_WeightPicker_Selected;
            }
            set
            {
                if (person_WeightPicker_Selected != value)
                {
                    person_WeightPicker_Selected = value;
                    OnPropertyChanged("Person_WeightPicker_Selected");
                    OnPropertyChanged("Person_WeightPickerIsKG");
                    OnPropertyChanged("Person_WeightPickerIsLB");
                }
            }
        }
        /// <summary>
        /// Taken once from the local clock when this model is constructed, so the default date is
        /// the construction time until it is set.
        /// </summary>
        DateTime weight_History_Insert_Date = CoreClock.DateTimeNow(CoreClock.Clock_Format_Local);
        public DateTime Weight_History_Insert_Date
        {
            get
            {
                return weight_History_Insert_Date;
            }
            set
            {
                if (weight_History_Insert_Date != value)
                {
                    weight_History_Insert_Date = value;
                    OnPropertyChanged("Weight_History_Insert_Date");
                }
            }
        }
        string person_BMI_Entry = "";
        /// <summary>
        /// Stored as given, with no parsing or clamping, unlike the weight entries.
        /// </summary>
        public string Person_BMI_Entry
        {
            get
            {
                return person_BMI_Entry;
            }
            set
            {
                if (person_BMI_Entry != value)
                {
                    person_BMI_Entry = value;
                    OnPropertyChanged("Person_BMI_Entry");
                }

            }
        }
        bool weight_Target_Text_Visible;
        /// <summary>
        /// This and Weight_Target_Text are plain notifying values; nothing in this class writes
        /// them, so they change only when set from outside.
        /// </summary>
        public bool Weight_Target_Text_Visible
        {
            get
            {
                return weight_Target_Text_Visible;
            }
            set
            {
                if (weight_Target_Text_Visible != value)
                {
                    weight_Target_Text_Visible = value;
                    OnPropertyChanged("Weight_Target_Text_Visible");
                }
            }
        }
        string weight_Target_Text = "";
        public string Weight_Target_Text
        {
            get
            {
                return weight_Target_Text;
            }
            set
            {
                if (weight_Target_Text != value)
                {
                    weight_Target_Text = value;
                    OnPropertyChanged("Weight_Target_Text");
                }
            }

        }
    }
}
