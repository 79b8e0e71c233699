/*
 * Backs the first-start form where a person's name, sex, birthday, height and target weight are
 * entered. Each value is a bindable property that raises PropertyChanged when it changes. Height
 * and weight are each kept as text in two unit variants, and a picker chooses which variant is
 * shown through the Is… flags. First_Start_Command reads the values from the instance held by
 * Pagemodel_Holder and validates name and height, using classBMI_Check for the height. On success
 * it inserts a table_person_list row, stores its ID as Person_ID_Selected and marks first setup as
 * finished. User_Login_Command opens a login layer instead.
 */
using ELRITO.ic_db;
using ELRITO.ic_class;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using System.Windows.Input;
using PrivaLix;
using PrivaLix.viewmodel;
using PrivaLix.helper;
using PrivaLix.debug;

namespace ELRITO.ic_pagemodel
{
    public class Pagemodel_First_Start: INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged only when a handler is attached. Every setter and command below
        /// sends its notifications through here, passing the property name as a literal string, so
        /// renaming a property means updating those strings as well.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Starts empty. First_Start_Command treats empty or whitespace-only text as a missing
        /// name.
        /// </summary>
        private string person_Name_Entry = "";
        public string Person_Name_Entry
        {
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

        /// <summary>
        /// A public field, not a property, so assigning it raises nothing on its own. The three sex
        /// commands set it to "m", "w" or "d" and then notify the three color properties
        /// themselves. The default is "m".
        /// </summary>
        public string Person_Sex_Entry = "m";
        /// <summary>
        /// Each color property returns the highlight color when Person_Sex_Entry matches its letter
        /// and gray otherwise, so exactly one of the three is highlighted while the field holds one
        /// of those letters.
        /// </summary>
        public Color Person_Sex_Man_Color
        {
            get
            {
                if (Person_Sex_Entry == "m")
                {
                    return Color.FromHex("364756");
                }
                return Color.Gray;
            }
        }
        /// <summary>
        /// Every read of a command property builds a new Command. This one notifies all three
        /// colors because the previously highlighted one must turn gray, and it does so even when
        /// "m" was already set.
        /// </summary>
        public ICommand Person_Sex_Man
        {
            get
            {
                return new Xamarin.Forms.Command(() =>
                {
                    Person_Sex_Entry = "m";

                    OnPropertyChanged("Person_Sex_Man_Color");
                    OnPropertyChanged("Person_Sex_Woman_Color");
                    OnPropertyChanged("Person_Sex_Diverse_Color");
                });
            }
        }
        public Color Person_Sex_Woman_Color
        {
            get
            {
                if (Person_Sex_Entry == "w")
                {
                    return Color.FromHex("364756");
                }
                return Color.Gray;
            }
        }
        public ICommand Person_Sex_Woman
        {
            get
            {
                return new Xamarin.Forms.Command(() =>
                {
                    Person_Sex_Entry = "w";

                    OnPropertyChanged("Person_Sex_Man_Color");
                    OnPropertyChanged("Person_Sex_Woman_Color");
                    OnPropertyChanged("Person_Sex_Diverse_Color");
                });
            }
        }
        public Color Person_Sex_Diverse_Color
        {
            get
            {
                if (Person_Sex_Entry == "d")
                {
                    return Color.FromHex("364756");
                }
                return Color.Gray;
            }
        }
        /// <summary>
        /// Unlike the two commands above, this one skips the assignment and the notifications when
        /// "d" is already selected.
        /// </summary>
        public ICommand Person_Sex_Diverse
        {
            get
            {
                return new Xamarin.Forms.Command(() =>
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

        /// <summary>
        /// Computed anew on each read as the current local time from CoreClock, so the value moves
        /// forward while the page stays open.
        /// </summary>
        public DateTime Person_Birthday_Entry_Max
        {
            get
            {
                return PrivaLix.CoreClock.DateTimeNow(PrivaLix.CoreClock.Clock_Format_Local);
            }
        }

        /// <summary>
        /// Starts at the local time when the instance is constructed. The setter notifies only when
        /// the new value differs.
        /// </summary>
        private DateTime person_Birthday_Entry = PrivaLix.CoreClock.DateTimeNow(PrivaLix.CoreClock.Clock_Format_Local);
        public DateTime Person_Birthday_Entry
        {
            get { return person_Birthday_Entry; }
            set
            {
                if (person_Birthday_Entry != value)
                {
                    person_Birthday_Entry = value;
                    OnPropertyChanged("Person_Birthday_Entry");
                }
            }
        }

        private string person_HeightCM_Entry = "";
        public string Person_HeightCM_Entry
        {
            get { return person_HeightCM_Entry; }
            set
            {
                // Text that parses as a negative number is replaced by "0" before it is stored, so
                // "-12.5" is stored as "0". Text that fails double.TryParse under the current
                // culture, such as "" or "abc", is stored as typed. The comparison uses the typed
                // text, so typing "-3" over a stored "0" still notifies, which pushes "0" back to
                // the entry.
                if (person_HeightCM_Entry != value)
                {
                    double converted_height = 0;
                    if (double.TryParse(value, out converted_height))
                    {
                        if (converted_height < 0)
                        {
                            value = "0";
                        }
                    }
                    person_HeightCM_Entry = value;
                    OnPropertyChanged("Person_HeightCM_Entry");
                }
            }
        }
        /// <summary>
        /// double.Parse throws FormatException on the empty default or on any non-numeric text, so
        /// this should be read only after the entry holds a number.
        /// </summary>
        public double Person_HeightCM_Double
        {
            get
            {
                return double.Parse(Person_HeightCM_Entry);
            }
        }

        /// <summary>
        /// Has no backing field, so the Person_HeightPicker_Selected setter raises its change
        /// notification, and the same holds for Person_HeightPickerIsFTIN.
        /// </summary>
        public bool Person_HeightPickerIsCM
        {
            get
            {
                if (Person_HeightPicker_Selected.Key == "cm")
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        public bool Person_HeightPickerIsFTIN
        {
            get
            {
                if (Person_HeightPicker_Selected.Key == "ft + in")
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        private string person_HeightFT_Entry = "";
        public string Person_HeightFT_Entry
        {
            get { return person_HeightFT_Entry; }
            set
            {
                // Uses the same clamping as the centimeter entry but with int.TryParse. A decimal
                // such as "5.5" fails to parse and is stored as typed, while "-2" becomes "0".
                if (person_HeightFT_Entry != value)
                {
                    int converted_height_ft = 0;
                    if (int.TryParse(value, out converted_height_ft))
                    {
                        if (converted_height_ft < 0)
                        {
                            value = "0";
                        }
                    }
                    person_HeightFT_Entry = value;
                    OnPropertyChanged("Person_HeightFT_Entry");
                }
            }
        }

        private string person_HeightIN_Entry = "";
        public string Person_HeightIN_Entry
        {
            get { return person_HeightIN_Entry; }
            set
            {
                // Clamps like the feet entry, with only a lower bound. A value such as "15" inches
                // is kept as it is.
                if (person_HeightIN_Entry != value)
                {
                    int converted_height_in = 0;
                    if (int.TryParse(value, out converted_height_in))
                    {
                        if (converted_height_in < 0)
                        {
                            value = "0";
                        }
                    }
                    person_HeightIN_Entry = value;
                    OnPropertyChanged("Person_HeightIN_Entry");
                }
            }
        }

        /// <summary>
        /// Key and Value hold the same unit text. The Key is what the two Is… flags compare against
        /// and what First_Start_Command stores as Person_HeightPicker.
        /// </summary>
        private List<viewmodelKVI> person_HeightPicker_Items = new List<viewmodelKVI>()
        {
            new viewmodelKVI{ Key = "cm", Value = "cm" },
            new viewmodelKVI{ Key = "ft + in", Value = "ft + in" }
        };
        public List<viewmodelKVI> Person_HeightPicker_Items
        {
            get { return person_HeightPicker_Items; }
        }

        private viewmodelKVI person_HeightPicker_Selected;
        public viewmodelKVI Person_HeightPicker_Selected
        {
            // Falls back to the first item ("cm") while nothing is selected. Because of this,
            // setting null makes the next read return "cm" again.
            get
            {
                if (person_HeightPicker_Selected == null)
                {
                    person_HeightPicker_Selected = Person_HeightPicker_Items[0];
                }
                return person_HeightPicker_Selected;
            }
            set
            {
                // Compares by reference and also notifies the two Is… flags, which are derived
                // from this selection.
                if (person_HeightPicker_Selected != value)
                {
                    person_HeightPicker_Selected = value;
                    OnPropertyChanged("Person_HeightPicker_Selected");
                    OnPropertyChanged("Person_HeightPickerIsCM");
                    OnPropertyChanged("Person_HeightPickerIsFTIN");
                }
            }
        }

        private string person_Target_WeightKG_Entry = "";
        public string Person_Target_WeightKG_Entry
        {
            get { return person_Target_WeightKG_Entry; }
            set
            {
                // Clamps negatives to "0" the same way the height entry does, so "-70" is stored
                // as "0".
                if (person_Target_WeightKG_Entry != value)
                {
                    double converted_kg = 0;
                    if (double.TryParse(value, out converted_kg))
                    {
                        if (converted_kg < 0)
                        {
                            value = "0";
                        }
                    }
                    person_Target_WeightKG_Entry = value;
                    OnPropertyChanged("Person_Target_WeightKG_Entry");
                }
            }
        }
        public double Person_Target_WeightKG_Double
        {
            get
            {
                // Throws FormatException on the empty default or on non-numeric text.
                return double.Parse(Person_Target_WeightKG_Entry);
            }
        }

        private string person_Target_WeightLB_Entry = "";
        public string Person_Target_WeightLB_Entry
        {
            get { return person_Target_WeightLB_Entry; }
            set
            {
                // Uses the same negative-to-"0" rule as the kilogram entry.
                if (person_Target_WeightLB_Entry != value)
                {
                    double converted_lb = 0;
                    if (double.TryParse(value, out converted_lb))
                    {
                        if (converted_lb < 0)
                        {
                            value = "0";
                        }
                    }
                    person_Target_WeightLB_Entry = value;
                    OnPropertyChanged("Person_Target_WeightLB_Entry");
                }
            }
        }
        public double Person_Target_WeightLB_Double
        {
            get
            {
                // Throws FormatException on the empty default or on non-numeric text.
                return double.Parse(Person_Target_WeightLB_Entry);
            }
        }

        public bool Person_Target_WeightPickerIsKG
        {
            get
            {
                // Derived from the selection, which defaults to "kg". The selection setter raises
                // this flag's notification and that of the "lb" flag.
                if (Person_Target_WeightPicker_Selected.Key == "kg")
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        public bool Person_Target_WeightPickerIsLB
        {
            get
            {
                if (Person_Target_WeightPicker_Selected.Key == "lb")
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
        /// Key and Value match here. That matters because First_Start_Command passes the selected
        /// Value, not the Key, into classBMI_Check, while it stores the Key as
        /// Person_Target_WeightPicker.
        /// </summary>
        private List<viewmodelKVI> person_Target_WeightPicker_Items = new List<viewmodelKVI>()
        {
            new viewmodelKVI{ Key = "kg", Value = "kg" },
            new viewmodelKVI{ Key = "lb", Value = "lb" }
        };
        public List<viewmodelKVI> Person_Target_WeightPicker_Items
        {
            get { return person_Target_WeightPicker_Items; }
        }
        private viewmodelKVI person_Target_WeightPicker_Selected;
        public viewmodelKVI Person_Target_WeightPicker_Selected
        {
            get
            {
                if (person_Target_WeightPicker_Selected == null)
                {
                    // Defaults to the first item, "kg", while nothing is selected.
                    person_Target_WeightPicker_Selected = Person_Target_WeightPicker_Items[0];
                }
                return person_Target_WeightPicker_Selected;
            }
            set
            {
                if (person_Target_WeightPicker_Selected != value)
                {
                    person_Target_WeightPicker_Selected = value;
                    OnPropertyChanged("Person_Target_WeightPicker_Selected");
                    OnPropertyChanged("Person_Target_WeightPickerIsKG");
                    OnPropertyChanged("Person_Target_WeightPickerIsLB");
                }
            }
        }

        /// <summary>
        /// The labels are translated once, when the instance is built, so they keep the language
        /// active at that moment. The Key, "DOWN" or "UP", is what gets saved as Person_Want_To.
        /// </summary>
        private List<viewmodelKVI> person_Want_To_Picker_Items = new List<viewmodelKVI>()
        {
            new viewmodelKVI{ Key = "DOWN", Value = Translator.Instance["Lose_Weight"] },
            new viewmodelKVI{ Key = "UP", Value = Translator.Instance["Gain_Weight"] }
        };
        public List<viewmodelKVI> Person_Want_To_Picker_Items
        {
            get { return person_Want_To_Picker_Items; }
        }
        private viewmodelKVI person_Want_To_Picker_Selected;
        public viewmodelKVI Person_Want_To_Picker_Selected
        {
            get
            {
                // Defaults to "DOWN" while nothing is selected.
                if (person_Want_To_Picker_Selected == null)
                {
                    person_Want_To_Picker_Selected = Person_Want_To_Picker_Items[0];
                }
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

        public ICommand First_Start_Command
        {
            get
            {
                // Every value is read from Pagemodel_Holder.Pagemodel_First_Try_Instance rather
                // than from this object, so the command acts on that shared instance whichever
                // instance it was bound through.
                return new Xamarin.Forms.Command(() =>
                {
                    CoreLog.debug("Pagemodel_First_Start First_Start_Command start");

                    // Each error is appended with a leading newline.
                    string errmsg = "";

                    if (string.IsNullOrWhiteSpace(ELRITO.ic_pagemodel.Pagemodel_Holder.Pagemodel_First_Try_Instance.Person_Name_Entry))
                    {
                        errmsg += "\n" + Translator.Instance["Error_Person_Name_Missing"];
                    }

                    // classBMI_Check receives the raw entry texts and unit choices. It exposes the
                    // converted numbers that are used both for validation and for the saved row.
                    classBMI_Check class_BMI_Check = new classBMI_Check(
                        ELRITO.ic_pagemodel.Pagemodel_Holder.Pagemodel_First_Try_Instance.Person_HeightPicker_Selected.Key,
                        ELRITO.ic_pagemodel.Pagemodel_Holder.Pagemodel_First_Try_Instance.Person_HeightCM_Entry,
                        ELRITO.ic_pagemodel.Pagemodel_Holder.Pagemodel_First_Try_Instance.Person_HeightFT_Entry,
                        ELRITO.ic_pagemodel.Pagemodel_Holder.Pagemodel_First_Try_Instance.Person_HeightIN_Entry,
                        ELRITO.ic_pagemodel.Pagemodel_Holder.Pagemodel_First_Try_Instance.Person_Target_WeightPicker_Selected.Value,
                        ELRITO.ic_pagemodel.Pagemodel_Holder.Pagemodel_First_Try_Instance.Person_Target_WeightKG_Entry,
                        ELRITO.ic_pagemodel.Pagemodel_Holder.Pagemodel_First_Try_Instance.Person_Target_WeightLB_Entry
                        );

                    // Only the height is checked numerically here; the target weight is not
                    // validated before saving.
                    if (class_BMI_Check.UserHeightInCMDouble == 0)
                    {
                        errmsg += "\n" + Translator.Instance["Error_Person_Height_Missing"];
                    }

                    // Substring(1) drops the first newline, so the text "\nName\nHeight" is shown
                    // as "Name\nHeight".
                    if (errmsg != "")
                    {
                        CoreAlert.Dialog(errmsg.Substring(1));
                    }
                    else
                    {
                        // The row holds the unit-specific height and weight values plus combined
                        // values in centimeters and kilograms. Person_Target_WeightKg and
                        // Person_Target_WeightInKG both take UserWeightInKGDouble. The birthday is
                        // local time, while the insert time is UTC.
                        table_person_list new_person = new table_person_list();
                        new_person.Person_Hash_For_Server = CoreMaster.SyncHash();

                        new_person.Person_Name = ELRITO.ic_pagemodel.Pagemodel_Holder.Pagemodel_First_Try_Instance.Person_Name_Entry;
                        new_person.Person_Sex = ELRITO.ic_pagemodel.Pagemodel_Holder.Pagemodel_First_Try_Instance.Person_Sex_Entry;
                        new_person.Person_Birth_Date = ELRITO.ic_pagemodel.Pagemodel_Holder.Pagemodel_First_Try_Instance.Person_Birthday_Entry;
                        new_person.Person_HeightCM = class_BMI_Check.UserHeightCMDouble;
                        new_person.Person_HeightFT = class_BMI_Check.UserHeightFTDouble;
                        new_person.Person_HeightIN = class_BMI_Check.UserHeightINDouble;
                        new_person.Person_HeightPicker = ELRITO.ic_pagemodel.Pagemodel_Holder.Pagemodel_First_Try_Instance.Person_HeightPicker_Selected.Key;
                        new_person.Person_HeightInCM = class_BMI_Check.UserHeightInCMDouble;
                        new_person.Person_Target_WeightKg = class_BMI_Check.UserWeightInKGDouble;
                        new_person.Person_Target_WeightLB = class_BMI_Check.UserWeightLBDouble;
                        new_person.Person_Target_WeightPicker = ELRITO.ic_pagemodel.Pagemodel_Holder.Pagemodel_First_Try_Instance.Person_Target_WeightPicker_Selected.Key;
                        new_person.Person_Target_WeightInKG = class_BMI_Check.UserWeightInKGDouble;
                        new_person.Person_Want_To = ELRITO.ic_pagemodel.Pagemodel_Holder.Pagemodel_First_Try_Instance.Person_Want_To_Picker_Selected.Key;
                        new_person.Person_Insert_DateTime = CoreClock.DateTimeNow(CoreClock.Clock_Format_UTC);
                        new_person.Person_Status_For_Server = "Active";

                        // Person_ID is read from new_person after this insert and saved as the
                        // selected person, so the insert has to come first.
                        CoreDB.Insert(new_person);

                        // Raised on a thread-pool task that is not awaited, so the steps below run
                        // without waiting for list listeners.
                        _ = Task.Run(() =>
                        {
                            CoreViewmodel.CoreUserList_Instance.OnPropertyChanged("person_list");
                        });

                        CoreRun.Save<int>("Person_ID_Selected", new_person.Person_ID);

                        // Set last, only after the row and the selection have been stored.
                        CoreViewmodel.CoreRun_Instance.App_Cache_Data_First_Setup_Finish = true;
                    }
                    CoreLog.debug("Pagemodel_First_Start Try_Start_Command end");
                });
            }
        }

        public ICommand User_Login_Command
        {
            get
            {
                // Opens the login form as a layer, without using any of the form values.
                return new Xamarin.Forms.Command(() =>
                {
                    CoreViewmodel.CoreLayerNavigation_Instance.Open(new PrivaLix.layer.layerUser_Login_Form());
                });
            }
        }
    }
}
