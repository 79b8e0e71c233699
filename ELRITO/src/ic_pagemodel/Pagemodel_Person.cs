/*
 * Backs a Xamarin.Forms person screen with a form and a list. It holds the entry texts, picker
 * selections and visibility flags a page binds to, raises PropertyChanged when they change, and
 * turns button commands into database inserts, updates and soft deletes. Person_Add_Show or
 * Person_Edit_Show fills the form and shows it. The Add, Edit, Cancel and Delete commands then act
 * on those values; Edit, Cancel and Delete close the form again. The action methods read and write
 * through Pagemodel_Holder.Pagemodel_Person_Instance rather than this, and several backing fields
 * are static, so the held instance and the shared statics together carry the form state. The list
 * itself lives in the global pagemodel, and its change events are forwarded so bindings here
 * refresh.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;

using Xamarin.Forms;

using PrivaLix;
using PrivaLix.debug;
using PrivaLix.helper;
using PrivaLix.viewmodel;

using ELRITO.ic_viewmodel;


namespace ELRITO.ic_pagemodel
{
    /// <summary>
    /// Implements INotifyPropertyChanged by hand. Each setter compares the new value against its
    /// backing field and calls OnPropertyChanged only on a real change, so setting the same value
    /// again raises no event. Person_Birthday_Entry is the one setter without that check.
    /// </summary>
    public class Pagemodel_Person : INotifyPropertyChanged
    {
        /// <summary>
        /// Bound views subscribe here. It stays null until something subscribes, which
        /// OnPropertyChanged checks before raising.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Logs every notification through CoreLog.debug, then raises the event only when there are
        /// subscribers. The name passed in must match the property name exactly, because bindings
        /// match on the string.
        /// </summary>
        public void OnPropertyChanged(string propertyName) 
        {
            CoreLog.debug ("Pagemodel_Person OnPropertyChanged " + propertyName);
            if (PropertyChanged != null) 
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Row being edited or deleted; null means no row is selected, as after Person_Add_Show or
        /// Cancel. Person_Edit_Show sets it, and Person_Edit and Person_Delete write through its
        /// Table_Person_Data, so it must be set before either runs.
        /// </summary>
        public viewmodelPerson_List_Row Person_List_Row_Data = null;

        /// <summary>
        /// Subscribes to the global pagemodel's PropertyChanged so list changes reach this page.
        /// This class never removes the handler, so the subscription lasts as long as the global
        /// instance does.
        /// </summary>
        public Pagemodel_Person()
        {
            // Listen to pagemodel_global property change
            Pagemodel_Holder.Pagemodel_Global_Instance.PropertyChanged += Global_PropertyChanged;
        }

        // Set property for display -----------------------------------------------------

        // *** Only change OnPropertyChanged if another program area must display properties

        // Person Form
        // =============================================================
        public bool Person_Add_New_Button_Visible
        {
            // Shown while the form is closed and hidden while it is open; every path that opens or
            // closes the form sets this opposite to Person_Form_Visible. The backing field is
            // static, so all instances share the value, but each instance raises the change only
            // for its own listeners.
            get { return person_Add_New_Button_Visible; }
            set
            {
                if (person_Add_New_Button_Visible != value)
                {
                    person_Add_New_Button_Visible = value;
                    OnPropertyChanged("Person_Add_New_Button_Visible");
                }
            }
        }
        static bool person_Add_New_Button_Visible = false;

        public bool Person_Form_Visible
        {
            // Set true by Person_Add_Show and Person_Edit_Show. Set false by Cancel, by a
            // successful Edit and by Delete.
            get { return person_Form_Visible; }
            set
            {
                if (person_Form_Visible != value)
                {
                    person_Form_Visible = value;
                    OnPropertyChanged("Person_Form_Visible");
                }
            }
        }
        static bool person_Form_Visible = false;

        public string Person_Form_Title_Text
        {
            // Switches between the translated Add_New_Person and Person_Edit texts. The static
            // initializer reads the Translator when the type is first initialized, so the default
            // follows the language active at that moment.
            get { return person_Form_Title_Text; }
            set
            {
                if (person_Form_Title_Text != value)
                {
                    person_Form_Title_Text = value;
                    OnPropertyChanged("Person_Form_Title_Text");
                }
            }
        }
        static string person_Form_Title_Text = Translator.Instance["Add_New_Person"];

        public string Person_Name_Entry
        {
            // Person_Add and Person_Edit reject only the exact empty string here, so a name made
            // of spaces passes their check.
            get { return person_Name_Entry; }
            set
            {
                if (person_Name_Entry != value)
                {
                    person_Name_Entry = value;
                    OnPropertyChanged("Person_Name_Entry");
                }
            }
        }
        static string person_Name_Entry = "";

        public bool Person_Name_Entry_Enable
        {
            // Editable when adding and locked when editing, as the two Show methods set it.
            // Person_Edit still writes the name value back to the record.
            get { return person_Name_Entry_Enable; }
            set
            {
                if (person_Name_Entry_Enable != value)
                {
                    person_Name_Entry_Enable = value;
                    OnPropertyChanged("Person_Name_Entry_Enable");
                }
            }
        }
        static bool person_Name_Entry_Enable = true;

        /// <summary>
        /// Holds the sex code "m", "w" or "d". It is a plain field with no notification, so any
        /// code that changes it must raise the three color properties itself, as the commands and
        /// Person_Edit_Show do. Person_Add_Show does not reset it, so a new person starts with the
        /// last chosen code.
        /// </summary>
        public string Person_Sex_Entry = "m";

        public Color Person_Sex_Man_Color
        {
            get
            {
                // The selected code gets the highlight color and the other two get gray. For
                // example, with "w" chosen this getter returns gray, while the woman color returns
                // the highlight.
                if (Person_Sex_Entry == "m") { return Color.FromHex("364756"); } else { return Color.Gray; }
            }
        }
        public ICommand Person_Sex_Man
        {
            get
            {
                // Each read of the property builds a new Command. Tapping the already selected
                // button does nothing. Otherwise all three colors are raised, because both the old
                // and the new button change appearance.
                return new Command(() =>
                {
                    if (Person_Sex_Entry != "m")
                    {
                        Person_Sex_Entry = "m";
                        OnPropertyChanged("Person_Sex_Man_Color");
                        OnPropertyChanged("Person_Sex_Woman_Color");
                        OnPropertyChanged("Person_Sex_Diverse_Color");
                    }
                });
            }
        }
        public Color Person_Sex_Woman_Color
        {
            get
            {
                if (Person_Sex_Entry == "w") { return Color.FromHex("364756"); } else { return Color.Gray; }
            }
        }
        public ICommand Person_Sex_Woman
        {
            get
            {
                // Same pattern as the man command, for the code "w".
                return new Command(() =>
                {
                    if (Person_Sex_Entry != "w")
                    {
                        Person_Sex_Entry = "w";
                        OnPropertyChanged("Person_Sex_Man_Color");
                        OnPropertyChanged("Person_Sex_Woman_Color");
                        OnPropertyChanged("Person_Sex_Diverse_Color");
                    }
                });
            }
        }
        public Color Person_Sex_Diverse_Color
        {
            get
            {
                if (Person_Sex_Entry == "d") { return Color.FromHex("364756"); } else { return Color.Gray; }
            }
        }
        public ICommand Person_Sex_Diverse
        {
            get
            {
                // Same pattern again, for the code "d".
                return new Command(() =>
                {
                    if (Person_Sex_Entry != "d")
                    {
                        Person_Sex_Entry = "d";
                        OnPropertyChanged("Person_Sex_Man_Color");
                        OnPropertyChanged("Person_Sex_Woman_Color");
                        OnPropertyChanged("Person_Sex_Diverse_Color");
                    }
                });
            }
        }

        public DateTime Person_Birthday_Entry_Max
        {
            // Recomputed from the local clock on every read. It is neither stored nor notified, so
            // a bound view sees the time as of its last read.
            get { return CoreClock.DateTimeNow(CoreClock.Clock_Format_Local); }
        }
        public DateTime Person_Birthday_Entry
        {
            get { return person_Birthday_Entry; }
            set
            {
                // No equality check here, unlike the other setters, so every assignment raises the
                // event even when the date is unchanged.
                person_Birthday_Entry = value;
                OnPropertyChanged("Person_Birthday_Entry");
            }
        }
        /// <summary>
        /// Starts at the current local time. Person_Add_Show replaces it with DateTime.Now, and the
        /// save paths keep only the date part through .Date.
        /// </summary>
        private DateTime person_Birthday_Entry = CoreClock.DateTimeNow(CoreClock.Clock_Format_Local);

        public string Person_HeightCM_Entry
        {
            get { return person_HeightCM_Entry; }
            set
            {
                if (person_HeightCM_Entry != value)
                {
                    // Only text that parses as a number is corrected: a negative value becomes
                    // "0", so "-5" is stored as "0". Text that does not parse, such as "abc" or
                    // "", is stored unchanged. When a value is corrected, the stored text differs
                    // from what the view sent, and the event tells the view to show "0".
                    if (double.TryParse(value, out var _DoubleValue))
                    {
                        // Correct value
                        if (_DoubleValue < 0) { value = "0"; }
                    }
                    person_HeightCM_Entry = value;
                    OnPropertyChanged("Person_HeightCM_Entry");
                }
            }
        }
        private string person_HeightCM_Entry = "";

        public double Person_HeightCM_Double
        {
            // double.Parse throws FormatException on the empty string or on text that does not
            // parse, so reading this while the entry is "" throws. The save paths pass the raw
            // strings to classBMI_Check instead of using this getter.
            get { return double.Parse(Person_HeightCM_Entry); }
        }

        public bool Person_HeightPickerIsCM
        {
            // True only while the "cm" item is chosen. It reads through
            // Person_HeightPicker_Selected, so a null selection counts as the first item, "cm".
            get { if (Person_HeightPicker_Selected.Key == "cm") { return true; } else { return false; } }
        }
        public bool Person_HeightPickerIsFTIN
        {
            get { if (Person_HeightPicker_Selected.Key == "ft + in") { return true; } else { return false; } }
        }

        public string Person_HeightFT_Entry
        {
            get { return person_HeightFT_Entry; }
            set
            {
                if (person_HeightFT_Entry != value)
                {
                    // Feet are checked with int.TryParse, so only whole negative numbers are
                    // replaced. "-2" becomes "0", but "-2.5" or "5.5" do not parse as int and are
                    // stored as typed.
                    if (int.TryParse(value, out var _IntValue))
                    {
                        // Correct value
                        if (_IntValue < 0) { value = "0"; }
                    }
                    person_HeightFT_Entry = value;
                    OnPropertyChanged("Person_HeightFT_Entry");
                }
            }
        }
        private string person_HeightFT_Entry = "";

        public double Person_HeightFT_Double
        {
            // Parses as double although the setter checks with int. Like the cm version, it throws
            // on empty or non-numeric text.
            get { return double.Parse(Person_HeightFT_Entry); }
        }

        public string Person_HeightIN_Entry
        {
            get { return person_HeightIN_Entry; }
            set
            {
                if (person_HeightIN_Entry != value)
                {
                    // Same whole-number correction as the feet entry.
                    if (int.TryParse(value, out var _IntValue))
                    {
                        // Correct value
                        if (_IntValue < 0) { value = "0"; }
                    }
                    person_HeightIN_Entry = value;
                    OnPropertyChanged("Person_HeightIN_Entry");
                }
            }
        }
        private string person_HeightIN_Entry = "";

        public double Person_HeightIN_Double
        {
            // Throws on empty or non-numeric text, like the other Double getters.
            get { return double.Parse(Person_HeightIN_Entry); }
        }

        public List<viewmodelKVI> Person_HeightPicker_Items
        {
            get { return person_HeightPicker_Items; }
        }
        /// <summary>
        /// Key and Value are the same here. The Key is what gets stored in Person_HeightPicker and
        /// what Person_Edit_Show and the Is properties match on. Changing a Key here means saved
        /// rows with the old key no longer match any item.
        /// </summary>
        private List<viewmodelKVI> person_HeightPicker_Items = new List<viewmodelKVI>
        {
            new viewmodelKVI {
                Key = "cm",
                Value = "cm"
            },
            new viewmodelKVI {
                Key = "ft + in",
                Value = "ft + in"
            }
        };

        public viewmodelKVI Person_HeightPicker_Selected
        {
            get
            {
                // Lazily defaults to the first item, "cm". Person_Edit_Show can set null when
                // FirstOrDefault finds no matching key; the next read then replaces it with the
                // first item.
                if (person_HeightPicker_Selected == null) { person_HeightPicker_Selected = Person_HeightPicker_Items[0]; }
                return person_HeightPicker_Selected;
            }
            set
            {
                if (person_HeightPicker_Selected != value)
                {
                    // Also raises the two Is properties, because they are computed from this
                    // selection and have no setter that would notify.
                    person_HeightPicker_Selected = value;
                    OnPropertyChanged("Person_HeightPicker_Selected");
                    OnPropertyChanged("Person_HeightPickerIsCM");
                    OnPropertyChanged("Person_HeightPickerIsFTIN");
                }
            }
        }
        viewmodelKVI person_HeightPicker_Selected;

        public string Person_Target_WeightKG_Entry
        {
            get { return person_Target_WeightKG_Entry; }
            set
            {
                if (person_Target_WeightKG_Entry != value)
                {
                    // Same negative-to-"0" correction as the height entry, so "-70" is stored as
                    // "0".
                    if (double.TryParse(value, out var _DoubleValue))
                    {
                        // Correct value
                        if (_DoubleValue < 0) { value = "0"; }
                    }
                    person_Target_WeightKG_Entry = value;
                    OnPropertyChanged("Person_Target_WeightKG_Entry");
                }
            }
        }
        private string person_Target_WeightKG_Entry = "";

        public double Person_Target_WeightKG_Double
        {
            // Throws on empty or non-numeric text, like the height getters.
            get { return double.Parse(Person_Target_WeightKG_Entry); }
        }

        public string Person_Target_WeightLB_Entry
        {
            get { return person_Target_WeightLB_Entry; }
            set
            {
                if (person_Target_WeightLB_Entry != value)
                {
                    // Same correction for pounds.
                    if (double.TryParse(value, out var _DoubleValue))
                    {
                        // Correct value
                        if (_DoubleValue < 0) { value = "0"; }
                    }
                    person_Target_WeightLB_Entry = value;
                    OnPropertyChanged("Person_Target_WeightLB_Entry");
                }
            }
        }
        private string person_Target_WeightLB_Entry = "";

        public double Person_Target_WeightLB_Double
        {
            get { return double.Parse(Person_Target_WeightLB_Entry); }
        }

        public bool Person_Target_WeightPickerIsKG
        {
            // Compares by Key. The save code passes this selection's Value to classBMI_Check,
            // which works because Key and Value are the same strings for both items.
            get { if (Person_Target_WeightPicker_Selected.Key == "kg") { return true; } else { return false; } }
        }
        public bool Person_Target_WeightPickerIsLB
        {
            get { if (Person_Target_WeightPicker_Selected.Key == "lb") { return true; } else { return false; } }
        }

        public List<viewmodelKVI> Person_Target_WeightPicker_Items
        {
            get { return person_Target_WeightPicker_Items; }
        }
        /// <summary>
        /// As with the height picker, the Key is persisted in Person_Target_WeightPicker and
        /// matched when a row is loaded for editing.
        /// </summary>
        private List<viewmodelKVI> person_Target_WeightPicker_Items = new List<viewmodelKVI>
        {
            new viewmodelKVI {
                Key = "kg",
                Value = "kg"
            },
            new viewmodelKVI {
                Key = "lb",
                Value = "lb"
            }
        };

        public viewmodelKVI Person_Target_WeightPicker_Selected
        {
            get
            {
                // Defaults to the first item, "kg", when the selection is unset or set to null.
                if (person_Target_WeightPicker_Selected == null) { person_Target_WeightPicker_Selected = Person_Target_WeightPicker_Items[0]; }
                return person_Target_WeightPicker_Selected;
            }
            set
            {
                if (person_Target_WeightPicker_Selected != value)
                {
                    person_Target_WeightPicker_Selected = value;
                    // Raises the Is properties as well, since they derive from this selection.
                    OnPropertyChanged("Person_Target_WeightPicker_Selected");
                    OnPropertyChanged("Person_Target_WeightPickerIsKG");
                    OnPropertyChanged("Person_Target_WeightPickerIsLB");
                }
            }
        }
        viewmodelKVI person_Target_WeightPicker_Selected;

        public List<viewmodelKVI> Person_Want_To_Picker_Items
        {
            get { return person_Want_To_Picker_Items; }
        }
        /// <summary>
        /// The Key ("DOWN" or "UP") is what gets stored in Person_Want_To. The Value is translated
        /// display text, built once when the instance is created.
        /// </summary>
        private List<viewmodelKVI> person_Want_To_Picker_Items = new List<viewmodelKVI>
        {
            new viewmodelKVI {
                Key = "DOWN",
                Value = Translator.Instance["Lose_Weight"]
            },
            new viewmodelKVI {
                Key = "UP",
                Value = Translator.Instance["Gain_Weight"]
            }
        };

        public viewmodelKVI Person_Want_To_Picker_Selected
        {
            get
            {
                // Falls back to the first item, "DOWN", when the selection is unset or no saved
                // key matched.
                if (person_Want_To_Picker_Selected == null) { person_Want_To_Picker_Selected = Person_Want_To_Picker_Items[0]; }
                return person_Want_To_Picker_Selected;
            }
            set
            {
                if (person_Want_To_Picker_Selected != value)
                {
                    person_Want_To_Picker_Selected = value;
                    OnPropertyChanged("Person_Want_To_Picker_Selected");
                }
            }
        }
        viewmodelKVI person_Want_To_Picker_Selected;

        public ICommand Person_Add_Show_Command
        {
            get
            {
                // Each read returns a new Command that calls Person_Add_Show, which works on the
                // held instance.
                return new Command(() =>
                {
                    Person_Add_Show();
                });
            }
        }

        public ICommand Person_Add_Do_Command
        {
            get
            {
                // Runs validation and the insert through Person_Add.
                return new Command(() =>
                {
                    Person_Add();
                });
            }
        }

        public ICommand Person_Edit_Do_Command
        {
            get
            {
                // Runs validation and the update of the selected row through Person_Edit.
                return new Command(() =>
                {
                    Person_Edit();
                });
            }
        }

        public ICommand Person_Edit_Cancel_Command
        {
            get
            {
                return new Command(() =>
                {
                    // Cancel only closes the form and drops the selected row. The entry values
                    // stay in place until the next Show call overwrites them.
                    Pagemodel_Holder.Pagemodel_Person_Instance.Person_List_Row_Data = null;
                    Pagemodel_Holder.Pagemodel_Person_Instance.Person_Add_New_Button_Visible = true;
                    Pagemodel_Holder.Pagemodel_Person_Instance.Person_Form_Visible = false;
                });
            }
        }

        public ICommand Person_Delete_Do_Command
        {
            get
            {
                // Asks for confirmation using translated texts, and only a true answer deletes. It
                // passes the held row, so in this path Person_Delete's null check and the record
                // it changes refer to the same object.
                return new Command(async () =>
                {
                    if (await CoreAlert.Dialog(Translator.Instance["Are_You_Sure"], Translator.Instance["Person_Sure_Text"], Translator.Instance["Yes"], Translator.Instance["No"]) == true)
                    {
                        Person_Delete(Pagemodel_Holder.Pagemodel_Person_Instance.Person_List_Row_Data);
                    }
                });
            }
        }

        // Person Form
        // =============================================================
        public bool Person_Form_Is_Add_Visible
        {
            // Switches the form between add mode and edit mode. Each Show method sets one of the
            // two flags true and the other false.
            get { return person_Form_Is_Add_Visible; }
            set
            {
                if (person_Form_Is_Add_Visible != value)
                {
                    person_Form_Is_Add_Visible = value;
                    OnPropertyChanged("Person_Form_Is_Add_Visible");
                }
            }
        }
        static bool person_Form_Is_Add_Visible = false;

        public bool Person_Form_Is_Edit_Visible
        {
            get { return person_Form_Is_Edit_Visible; }
            set
            {
                if (person_Form_Is_Edit_Visible != value)
                {
                    person_Form_Is_Edit_Visible = value;
                    OnPropertyChanged("Person_Form_Is_Edit_Visible");
                }
            }
        }
        static bool person_Form_Is_Edit_Visible = false;

        public bool Person_List_Box_Visible
        {
            // Computed from the global list count: 0 rows gives false, 3 gives true. It has no
            // setter, so it only updates when Global_PropertyChanged raises it after the global
            // list changes.
            get
            {
                if (Pagemodel_Holder.Pagemodel_Global_Instance.Person_List_OC.Count > 0) { return true; } else { return false; }
            }
        }

        public ObservableCollection<viewmodelPerson_List_Row> Person_List_OC
        {
            // Returns the global collection itself, so the list view and the global pagemodel
            // share one ObservableCollection.
            get { return Pagemodel_Holder.Pagemodel_Global_Instance.Person_List_OC; }
        }

        // Main functions ------------------------------------------------------------
        public void Person_Delete(viewmodelPerson_List_Row Person_List_Data_In)
        {
            // Deletes softly. The record is marked "Delete" and written back with CoreDB.Update
            // rather than removed. The argument is only null-checked; the record that gets changed
            // is the one held in Person_List_Row_Data.
            CoreLog.debug("pagePerson Person_Delete start");

            try
            {
                string ErrorFound = "";

                if (Person_List_Data_In != null && ErrorFound == "")
                {
                    Pagemodel_Holder.Pagemodel_Person_Instance.Person_List_Row_Data.Table_Person_Data.Person_Status_For_Server = "Delete";
                    // Allow immediate sync to server
                    Pagemodel_Holder.Pagemodel_Person_Instance.Person_List_Row_Data.Table_Person_Data.Person_Last_Server_Sync_DateTime = DateTime.MinValue;

                    CoreDB.Update(Pagemodel_Holder.Pagemodel_Person_Instance.Person_List_Row_Data.Table_Person_Data);

                    // The selection is dropped once the record has been written.
                    Pagemodel_Holder.Pagemodel_Person_Instance.Person_List_Row_Data = null;
                    // Refresh_User_Content is tried first, and only when it returns false is the
                    // person list refreshed on its own. Person_Add and Person_Edit use the same
                    // fallback.
                    if (App.Refresh_User_Content() == false)
                    {
                        App.Refresh_Person_List();
                    }

                    Pagemodel_Holder.Pagemodel_Person_Instance.Person_Add_New_Button_Visible = true;
                    Pagemodel_Holder.Pagemodel_Person_Instance.Person_Form_Visible = false;
                }
                else if (ErrorFound != "")
                {
                    CoreAlert.Dialog(ErrorFound.Substring(1));
                }
            }
            catch (Exception ex)
            {
                // Any exception is reported through CoreExceptionHandler.SentryException and
                // swallowed, including a NullReferenceException when no row is held. The form then
                // stays as it was.
                CoreExceptionHandler.SentryException(ex);
            }
        }

        public void Person_Add_Show()
        {
            CoreLog.debug("pagePerson Person_Add_Show start");

            try
            {
                // Resets the form to its empty defaults before showing it: no selected row, the
                // translated add title, empty name and number texts, the first item of each
                // picker, and now for the birthday. Because the setters check for change, only
                // values that differ raise events.
                Pagemodel_Holder.Pagemodel_Person_Instance.Person_List_Row_Data = null;

                Pagemodel_Holder.Pagemodel_Person_Instance.Person_Form_Title_Text = Translator.Instance["Add_New_Person"];
                Pagemodel_Holder.Pagemodel_Person_Instance.Person_Name_Entry = "";
                Pagemodel_Holder.Pagemodel_Person_Instance.Person_Name_Entry_Enable = true;
                Pagemodel_Holder.Pagemodel_Person_Instance.Person_Birthday_Entry = DateTime.Now;
                Pagemodel_Holder.Pagemodel_Person_Instance.Person_HeightCM_Entry = "";
                Pagemodel_Holder.Pagemodel_Person_Instance.Person_HeightFT_Entry = "";
                Pagemodel_Holder.Pagemodel_Person_Instance.Person_HeightIN_Entry = "";
                // Selecting item 0 explicitly also raises the Is properties, so the cm entry shows
                // again if "ft + in" was left selected from an earlier edit.
                Pagemodel_Holder.Pagemodel_Person_Instance.Person_HeightPicker_Selected = Pagemodel_Holder.Pagemodel_Person_Instance.Person_HeightPicker_Items[0];
                Pagemodel_Holder.Pagemodel_Person_Instance.Person_Target_WeightKG_Entry = "";
                Pagemodel_Holder.Pagemodel_Person_Instance.Person_Target_WeightLB_Entry = "";
                Pagemodel_Holder.Pagemodel_Person_Instance.Person_Target_WeightPicker_Selected = Pagemodel_Holder.Pagemodel_Person_Instance.Person_Target_WeightPicker_Items[0];
                Pagemodel_Holder.Pagemodel_Person_Instance.Person_Want_To_Picker_Selected = Pagemodel_Holder.Pagemodel_Person_Instance.Person_Want_To_Picker_Items[0];

                // Puts the form in add mode before making it visible.
                Pagemodel_Holder.Pagemodel_Person_Instance.Person_Form_Is_Add_Visible = true;
                Pagemodel_Holder.Pagemodel_Person_Instance.Person_Form_Is_Edit_Visible = false;

                Pagemodel_Holder.Pagemodel_Person_Instance.Person_Add_New_Button_Visible = false;
                Pagemodel_Holder.Pagemodel_Person_Instance.Person_Form_Visible = true;
            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryException(ex);
            }
        }

        public void Person_Edit_Show(viewmodelPerson_List_Row Person_List_Data_In)
        {
            CoreLog.debug("pagePerson Person_Edit_Show start");

            try
            {
                // Stores the passed row first, and every later line reads back through the held
                // instance. A null argument therefore throws on the next line and is caught below,
                // leaving visibility unchanged.
                Pagemodel_Holder.Pagemodel_Person_Instance.Person_List_Row_Data = Person_List_Data_In;

                Pagemodel_Holder.Pagemodel_Person_Instance.Person_Form_Title_Text = Translator.Instance["Person_Edit"];
                Pagemodel_Holder.Pagemodel_Person_Instance.Person_Name_Entry = Pagemodel_Holder.Pagemodel_Person_Instance.Person_List_Row_Data.Person_Name;
                Pagemodel_Holder.Pagemodel_Person_Instance.Person_Name_Entry_Enable = false;
                Pagemodel_Holder.Pagemodel_Person_Instance.Person_Birthday_Entry = Pagemodel_Holder.Pagemodel_Person_Instance.Person_List_Row_Data.Person_Birth_Date;
                Pagemodel_Holder.Pagemodel_Person_Instance.Person_Sex_Entry = Pagemodel_Holder.Pagemodel_Person_Instance.Person_List_Row_Data.Person_Sex;
                // Person_Sex_Entry has no notifying setter, so the three colors are raised by hand
                // to repaint the sex buttons.
                Pagemodel_Holder.Pagemodel_Person_Instance.OnPropertyChanged("Person_Sex_Man_Color");
                Pagemodel_Holder.Pagemodel_Person_Instance.OnPropertyChanged("Person_Sex_Woman_Color");
                Pagemodel_Holder.Pagemodel_Person_Instance.OnPropertyChanged("Person_Sex_Diverse_Color");
                // Stored numbers are turned back into entry text with ToString, so a stored 0
                // shows as "0" rather than an empty field.
                Pagemodel_Holder.Pagemodel_Person_Instance.Person_HeightCM_Entry = Pagemodel_Holder.Pagemodel_Person_Instance.Person_List_Row_Data.Person_HeightCM.ToString();
                Pagemodel_Holder.Pagemodel_Person_Instance.Person_HeightFT_Entry = Pagemodel_Holder.Pagemodel_Person_Instance.Person_List_Row_Data.Person_HeightFT.ToString();
                Pagemodel_Holder.Pagemodel_Person_Instance.Person_HeightIN_Entry = Pagemodel_Holder.Pagemodel_Person_Instance.Person_List_Row_Data.Person_HeightIN.ToString();
                // FirstOrDefault matches the saved key against the items. An unknown key sets
                // null, and the getter then falls back to the first item.
                Pagemodel_Holder.Pagemodel_Person_Instance.Person_HeightPicker_Selected = Pagemodel_Holder.Pagemodel_Person_Instance.Person_HeightPicker_Items.FirstOrDefault(x => x.Key == Pagemodel_Holder.Pagemodel_Person_Instance.Person_List_Row_Data.Person_HeightPicker);
                Pagemodel_Holder.Pagemodel_Person_Instance.Person_Target_WeightKG_Entry = Pagemodel_Holder.Pagemodel_Person_Instance.Person_List_Row_Data.Person_Target_WeightKg.ToString();
                Pagemodel_Holder.Pagemodel_Person_Instance.Person_Target_WeightLB_Entry = Pagemodel_Holder.Pagemodel_Person_Instance.Person_List_Row_Data.Person_Target_WeightLB.ToString();
                Pagemodel_Holder.Pagemodel_Person_Instance.Person_Target_WeightPicker_Selected = Pagemodel_Holder.Pagemodel_Person_Instance.Person_Target_WeightPicker_Items.FirstOrDefault(x => x.Key == Pagemodel_Holder.Pagemodel_Person_Instance.Person_List_Row_Data.Person_Target_WeightPicker);
                Pagemodel_Holder.Pagemodel_Person_Instance.Person_Want_To_Picker_Selected = Pagemodel_Holder.Pagemodel_Person_Instance.Person_Want_To_Picker_Items.FirstOrDefault(x => x.Key == Pagemodel_Holder.Pagemodel_Person_Instance.Person_List_Row_Data.Person_Want_To);

                Pagemodel_Holder.Pagemodel_Person_Instance.Person_Form_Is_Add_Visible = false;
                Pagemodel_Holder.Pagemodel_Person_Instance.Person_Form_Is_Edit_Visible = true;

                // Hides the add button and opens the form, as Person_Add_Show does.
                Pagemodel_Holder.Pagemodel_Person_Instance.Person_Add_New_Button_Visible = false;
                Pagemodel_Holder.Pagemodel_Person_Instance.Person_Form_Visible = true;
            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryException(ex);
            }
        }

        public void Person_Add()
        {
            try
            {
                // Validates the form, then inserts one new record. Only the lists are refreshed
                // afterwards, so the form stays open after a successful insert.
                CoreLog.debug("pagePerson Person_Add start");

                // Check entry fields ------------------------------------
                string ErrorFound = "";

                // Each error is appended as "\n" plus a translated message, and the dialog later
                // drops the first character with Substring(1). The messages therefore appear one
                // per line with no leading blank line; two errors A and B give "A\nB".
                if (Pagemodel_Holder.Pagemodel_Person_Instance.Person_Name_Entry == "")
                {
                    ErrorFound = ErrorFound + "\n" + Translator.Instance["Error_Person_Name_Missing"];
                }

                // classBMI_Check receives the unit keys and the raw entry strings and does the
                // conversion. The weight unit is passed as the picker's Value, which equals its
                // Key for these items. Its results feed both the validation and the stored
                // numbers.
                var _BMI_Check = new ELRITO.ic_class.classBMI_Check(Pagemodel_Holder.Pagemodel_Person_Instance.Person_HeightPicker_Selected.Key,
                                                                      Pagemodel_Holder.Pagemodel_Person_Instance.Person_HeightCM_Entry,
                                                                      Pagemodel_Holder.Pagemodel_Person_Instance.Person_HeightFT_Entry,
                                                                      Pagemodel_Holder.Pagemodel_Person_Instance.Person_HeightIN_Entry,
                                                                      Pagemodel_Holder.Pagemodel_Person_Instance.Person_Target_WeightPicker_Selected.Value,
                                                                      Pagemodel_Holder.Pagemodel_Person_Instance.Person_Target_WeightKG_Entry,
                                                                      Pagemodel_Holder.Pagemodel_Person_Instance.Person_Target_WeightLB_Entry);

                // Both height checks run. A height of 0 adds the missing message and the too-small
                // message, while 8 cm adds only the second. Anything above 10 cm passes.
                if (_BMI_Check.UserHeightInCMDouble == 0) { ErrorFound = ErrorFound + "\n" + Translator.Instance["Error_Person_Height_Missing"]; }
                if (_BMI_Check.UserHeightInCMDouble <= 10) { ErrorFound = ErrorFound + "\n" + Translator.Instance["Error_Person_Height_In_CM"]; }

                // Saving also needs Can_Calculate from the BMI check, even when no message was
                // collected.
                if (ErrorFound == "" && _BMI_Check.Can_Calculate == true)
                {
                    // Stored as the key, "DOWN" or "UP", not as the translated text.
                    string _Person_Last_Wanted = Pagemodel_Holder.Pagemodel_Person_Instance.Person_Want_To_Picker_Selected.Key;

                    // The name goes through CoreDB.Escape before storage, and the birthday keeps
                    // only its date part. Target_WeightKg and Target_WeightInKG both get the
                    // converted kilogram value. The insert time is UTC, the hash comes from
                    // CoreMaster.SyncHash, and the status starts as "Active".
                    CoreDB.Insert(new ic_db.table_person_list()
                    {
                        Person_Hash_For_Server = PrivaLix.CoreMaster.SyncHash(),
                        Person_Name = PrivaLix.CoreDB.Escape(Pagemodel_Holder.Pagemodel_Person_Instance.Person_Name_Entry),
                        Person_Sex = Pagemodel_Holder.Pagemodel_Person_Instance.Person_Sex_Entry,
                        Person_Birth_Date = Pagemodel_Holder.Pagemodel_Person_Instance.Person_Birthday_Entry.Date,
                        Person_HeightCM = _BMI_Check.UserHeightCMDouble,
                        Person_HeightFT = _BMI_Check.UserHeightFTDouble,
                        Person_HeightIN = _BMI_Check.UserHeightINDouble,
                        Person_HeightPicker = Pagemodel_Holder.Pagemodel_Person_Instance.Person_HeightPicker_Selected.Key,
                        Person_HeightInCM = _BMI_Check.UserHeightInCMDouble,
                        Person_Target_WeightKg = _BMI_Check.UserWeightInKGDouble,
                        Person_Target_WeightLB = _BMI_Check.UserWeightLBDouble,
                        Person_Target_WeightPicker = Pagemodel_Holder.Pagemodel_Person_Instance.Person_Target_WeightPicker_Selected.Key,
                        Person_Target_WeightInKG = _BMI_Check.UserWeightInKGDouble,
                        Person_Want_To = _Person_Last_Wanted,
                        Person_Insert_DateTime = CoreClock.DateTimeNow(CoreClock.Clock_Format_UTC),
                        Person_Status_For_Server = "Active"
                    });

                    if (App.Refresh_User_Content() == false)
                    {
                        App.Refresh_Person_List();
                    }
                }
                else
                {
                    // Shows the collected messages in one dialog; nothing is written.
                    CoreAlert.Dialog(ErrorFound.Substring(1));
                }
            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryException(ex);
            }
        }

        public void Person_Edit()
        {
            try
            {
                // Writes the form back onto the held row's Table_Person_Data, so Person_Edit_Show
                // must have set Person_List_Row_Data first. Validation matches Person_Add step for
                // step.
                CoreLog.debug("pagePerson Person_Edit start " + Pagemodel_Holder.Pagemodel_Person_Instance.Person_Name_Entry);

                // Check entry fields ------------------------------------
                string ErrorFound = "";

                if (Pagemodel_Holder.Pagemodel_Person_Instance.Person_Name_Entry == "")
                {
                    ErrorFound = ErrorFound + "\n" + Translator.Instance["Error_Person_Name_Missing"];
                }
                CoreLog.debug("pagePerson Child_Add start2");

                var _BMI_Check = new ELRITO.ic_class.classBMI_Check(Pagemodel_Holder.Pagemodel_Person_Instance.Person_HeightPicker_Selected.Key,
                                                                      Pagemodel_Holder.Pagemodel_Person_Instance.Person_HeightCM_Entry,
                                                                      Pagemodel_Holder.Pagemodel_Person_Instance.Person_HeightFT_Entry,
                                                                      Pagemodel_Holder.Pagemodel_Person_Instance.Person_HeightIN_Entry,
                                                                      Pagemodel_Holder.Pagemodel_Person_Instance.Person_Target_WeightPicker_Selected.Value,
                                                                      Pagemodel_Holder.Pagemodel_Person_Instance.Person_Target_WeightKG_Entry,
                                                                      Pagemodel_Holder.Pagemodel_Person_Instance.Person_Target_WeightLB_Entry);

                if (_BMI_Check.UserHeightInCMDouble == 0) { ErrorFound = ErrorFound + "\n" + Translator.Instance["Error_Person_Height_Missing"]; }
                if (_BMI_Check.UserHeightInCMDouble <= 10) { ErrorFound = ErrorFound + "\n" + Translator.Instance["Error_Person_Height_In_CM"]; }

                if (ErrorFound == "" && _BMI_Check.Can_Calculate == true)
                {
                    // Fields are copied onto the existing record object and then saved as a whole.
                    // The record keeps its original hash and insert time, because neither is
                    // touched here.
                    Pagemodel_Holder.Pagemodel_Person_Instance.Person_List_Row_Data.Table_Person_Data.Person_Name = PrivaLix.CoreDB.Escape(Pagemodel_Holder.Pagemodel_Person_Instance.Person_Name_Entry);
                    Pagemodel_Holder.Pagemodel_Person_Instance.Person_List_Row_Data.Table_Person_Data.Person_Sex = Pagemodel_Holder.Pagemodel_Person_Instance.Person_Sex_Entry;
                    Pagemodel_Holder.Pagemodel_Person_Instance.Person_List_Row_Data.Table_Person_Data.Person_Birth_Date = Pagemodel_Holder.Pagemodel_Person_Instance.Person_Birthday_Entry.Date;
                    // As in Person_Add, the raw height values come from the BMI check, which reads
                    // "." and "," alike.
                    Pagemodel_Holder.Pagemodel_Person_Instance.Person_List_Row_Data.Table_Person_Data.Person_HeightCM = _BMI_Check.UserHeightCMDouble;
                    Pagemodel_Holder.Pagemodel_Person_Instance.Person_List_Row_Data.Table_Person_Data.Person_HeightFT = _BMI_Check.UserHeightFTDouble;
                    Pagemodel_Holder.Pagemodel_Person_Instance.Person_List_Row_Data.Table_Person_Data.Person_HeightIN = _BMI_Check.UserHeightINDouble;
                    Pagemodel_Holder.Pagemodel_Person_Instance.Person_List_Row_Data.Table_Person_Data.Person_HeightPicker = Pagemodel_Holder.Pagemodel_Person_Instance.Person_HeightPicker_Selected.Key;
                    Pagemodel_Holder.Pagemodel_Person_Instance.Person_List_Row_Data.Table_Person_Data.Person_HeightInCM = _BMI_Check.UserHeightInCMDouble;
                    Pagemodel_Holder.Pagemodel_Person_Instance.Person_List_Row_Data.Table_Person_Data.Person_Target_WeightKg = _BMI_Check.UserWeightInKGDouble;
                    Pagemodel_Holder.Pagemodel_Person_Instance.Person_List_Row_Data.Table_Person_Data.Person_Target_WeightLB = _BMI_Check.UserWeightLBDouble;
                    Pagemodel_Holder.Pagemodel_Person_Instance.Person_List_Row_Data.Table_Person_Data.Person_Target_WeightPicker = Pagemodel_Holder.Pagemodel_Person_Instance.Person_Target_WeightPicker_Selected.Key;
                    Pagemodel_Holder.Pagemodel_Person_Instance.Person_List_Row_Data.Table_Person_Data.Person_Target_WeightInKG = _BMI_Check.UserWeightInKGDouble;
                    Pagemodel_Holder.Pagemodel_Person_Instance.Person_List_Row_Data.Table_Person_Data.Person_Want_To = Pagemodel_Holder.Pagemodel_Person_Instance.Person_Want_To_Picker_Selected.Key;
                    // The update time is UTC, like the insert time in Person_Add.
                    Pagemodel_Holder.Pagemodel_Person_Instance.Person_List_Row_Data.Table_Person_Data.Person_Last_Update_DateTime = PrivaLix.CoreClock.DateTimeNow(PrivaLix.CoreClock.Clock_Format_UTC);
                    // Allow immediate sync to server
                    Pagemodel_Holder.Pagemodel_Person_Instance.Person_List_Row_Data.Table_Person_Data.Person_Last_Server_Sync_DateTime = System.DateTime.MinValue;

                    // Written back as one object. A failure here is caught below, and the form
                    // stays open with its values.
                    CoreDB.Update(Pagemodel_Holder.Pagemodel_Person_Instance.Person_List_Row_Data.Table_Person_Data);

                    if (App.Refresh_User_Content() == false)
                    {
                        App.Refresh_Person_List();
                    }

                    // Unlike Person_Add, a successful edit closes the form and shows the add
                    // button again.
                    Pagemodel_Holder.Pagemodel_Person_Instance.Person_Add_New_Button_Visible = true;
                    Pagemodel_Holder.Pagemodel_Person_Instance.Person_Form_Visible = false;
                }
                else
                {
                    CoreAlert.Dialog(ErrorFound.Substring(1));
                }
            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryException(ex);
            }
        }

        /// <summary>
        /// Forwards only the global pagemodel's Person_List_OC change. It re-raises that change
        /// under this page's list property and under the derived box visibility, and ignores all
        /// other global property names. It is async void with no await, so it runs to completion on
        /// the thread that raised the event.
        /// </summary>
        private async void Global_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                CoreLog.debug("Pagemodel_Weight_Stats Global_PropertyChanged " + e.PropertyName);

                if (e.PropertyName == "Person_List_OC")
                {
                    this.OnPropertyChanged("Person_List_OC");
                    this.OnPropertyChanged("Person_List_Box_Visible");
                }
            }
            catch (Exception ex)
            {
                // Exceptions are reported and swallowed, as in the other handlers, so a failing
                // listener does not reach the global pagemodel that raised the event.
                CoreExceptionHandler.SentryException(ex);
            }
        }
    }
}
