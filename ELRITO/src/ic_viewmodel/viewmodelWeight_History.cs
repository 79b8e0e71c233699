/*
 * Wraps one table_weight_history row together with the owning person's view model and the previous
 * weight. The constructor copies the columns and then works out two differences in the person's
 * target unit, each rounded to one decimal: this weight minus the target, and this weight minus
 * the previous weight. Getters turn those numbers into signed text and into colours that follow
 * the person's goal. For "DOWN" a rise is red and a fall is green; for any other goal it is the
 * reverse; no change gives the neutral text colour or the name "Green". Colours are read from
 * Application.Current.Resources, so the app resources must contain the keys used.
 */
using System;
using System.Globalization;
using System.Windows.Input;
using PrivaLix;
using PrivaLix.debug;
using PrivaLix.helper;
using ELRITO.ic_db;
using Xamarin.Forms;

namespace ELRITO.ic_viewmodel
{
    /// <summary>
    /// A view model that wraps a table_weight_history entry
    /// </summary>
    public class viewmodelWeight_History
    {
        /// <summary>
        /// May be null. Only Person_Target_Weight_Diff_Text and the target step of the constructor
        /// check for null; the other getters that read it need a person.
        /// </summary>
        private viewmodelPerson_List_Row Person_List_Data { get; set; }
        public int Weight_History_ID { get; set; }
        public string Weight_History_UserSex { get; set; }
        /// <summary>
        /// Matches "w" exactly; this flag and Weight_History_UserSexIsMan are both false for any
        /// other value, null included.
        /// </summary>
        public bool Weight_History_UserSexIsWoman
        {
            get
            {
                if (Weight_History_UserSex == "w") { return true; }
                return false;
            }
        }
        public bool Weight_History_UserSexIsMan
        {
            get
            {
                if (Weight_History_UserSex == "m") { return true; }
                return false;
            }
        }
        public int Weight_History_UserAge { get; set; }
        public double Weight_History_UserBMI { get; set; }
        public double Weight_History_UserHeightCM { get; set; }
        public double Weight_History_UserHeightFT { get; set; }
        public double Weight_History_UserHeightIN { get; set; }
        public string Weight_History_UserHeightPicker { get; set; }
        public double Weight_History_UserHeightInCM { get; set; }
        /// <summary>
        /// Same height format as the person row: "cm" shows rounded centimetres, and anything else
        /// shows feet and inches joined by a double quote.
        /// </summary>
        public string BMI_History_UserHeightText
        {
            get
            {
                string heigtData = Weight_History_UserHeightFT + "\"" + Weight_History_UserHeightIN;
                if (Weight_History_UserHeightPicker == "cm") { heigtData = Math.Round(float.Parse(Weight_History_UserHeightCM.ToString()), 1) + " cm"; }
                return heigtData;
            }
        }

        public double Weight_History_UserWeightKg { get; set; }
        public double Weight_History_UserWeightLB { get; set; }
        public string Weight_History_UserWeightPicker { get; set; }
        public double Weight_History_UserWeightInKG { get; set; }
        /// <summary>
        /// Tests for "lb", so any other or missing picker shows kilograms. Example: 82.46 with
        /// picker "kg" shows "82.5 kg".
        /// </summary>
        public string Weight_History_UserWeightText
        {
            get
            {
                if (Weight_History_UserWeightPicker == "lb") { return Math.Round(float.Parse(Weight_History_UserWeightLB.ToString()), 1) + " lb"; }
                return Math.Round(float.Parse(Weight_History_UserWeightKg.ToString()), 1) + " kg";
            }
        }

        public string Weight_History_BMI_State { get; set; }
        public DateTime Weight_History_Insert_DateTime { get; set; }
        public string Weight_History_Insert_DateTime_Local { get; set; }
        public string Weight_History_Insert_Date_Local { get; set; }
        public string Weight_History_Stat_Date { get; set; }
        public double Weight_Before { get; set; }
        public double Weight_Before_Diff { get; set; }
        /// <summary>
        /// The unit comes from the person's target picker, not from this entry. Positive values get
        /// a "+" and negatives keep their own "-", for example "+1.2 kg" or "-0.4 kg"; zero shows
        /// "0 kg".
        /// </summary>
        public string Weight_Before_DiffText
        {
            get
            {
                string diff_Text = "";
                if (Weight_Before_Diff > 0) { diff_Text = "+" + Weight_Before_Diff; } else { diff_Text = Weight_Before_Diff.ToString(); }
                if (Person_List_Data.Person_Target_WeightPicker == "lb") {
                    diff_Text = diff_Text + " lb";
                }
                else
                {
                    diff_Text = diff_Text + " kg";
                }
                return diff_Text;
            }
        }
        /// <summary>
        /// Example: with goal "DOWN", a difference of +1.2 gives colorRed and -0.4 gives
        /// colorGreen; any other goal swaps the two.
        /// </summary>
        public Color Weight_Before_Diff_Color
        {
            get
            {
                if (Person_List_Data.Person_Want_To == "DOWN")
                {
                    if (Weight_Before_Diff > 0) { return (Color)Application.Current.Resources["colorRed"]; } else if (Weight_Before_Diff < 0) { return (Color)Application.Current.Resources["colorGreen"]; }
                }
                else
                {
                    if (Weight_Before_Diff > 0) { return (Color)Application.Current.Resources["colorGreen"]; } else if (Weight_Before_Diff < 0) { return (Color)Application.Current.Resources["colorRed"]; }
                }
                return (Color)Application.Current.Resources["TextColor"];
            }
        }
        /// <summary>
        /// Uses the same mapping as the colour getter, but no change yields "Green" rather than a
        /// neutral value.
        /// </summary>
        public string Weight_Before_Diff_Color_Name
        {
            get
            {
                if (Person_List_Data.Person_Want_To == "DOWN")
                {
                    if (Weight_Before_Diff > 0) { return "Red"; } else if (Weight_Before_Diff < 0) { return "Green"; }
                }
                else
                {
                    if (Weight_Before_Diff > 0) { return "Green"; } else if (Weight_Before_Diff < 0) { return "Red"; }
                }
                return "Green";
            }
        }
        public double Person_Target_Weight_Diff { get; set; }
        /// <summary>
        /// The difference stays 0 when the person has no target, so it then shows "0 kg" or "0 lb",
        /// and a null person gives an empty string. Any picker other than "lb" means kilograms.
        /// </summary>
        public string Person_Target_Weight_Diff_Text
        {
            get
            {
                if (Person_List_Data != null)
                {
                    if (Person_List_Data.Person_Target_WeightPicker != "lb")
                    {
                        return Math.Round(float.Parse(Person_Target_Weight_Diff.ToString()), 1) + " kg";
                    }
                    else
                    {
                        return Math.Round(float.Parse(Person_Target_Weight_Diff.ToString()), 1) + " lb";
                    }
                }
                return "";
            }
        }
        /// <summary>
        /// Same goal-based mapping as Weight_Before_Diff_Color, applied to the distance from the
        /// target; with "DOWN", 7.4 above target is red.
        /// </summary>
        public Color Person_Target_Weight_Diff_Color
        {
            get
            {
                if (Person_List_Data.Person_Want_To == "DOWN")
                {
                    if (Person_Target_Weight_Diff > 0) { return (Color)Application.Current.Resources["colorRed"]; } else if (Person_Target_Weight_Diff < 0) { return (Color)Application.Current.Resources["colorGreen"]; }
                }
                else
                {
                    if (Person_Target_Weight_Diff > 0) { return (Color)Application.Current.Resources["colorGreen"]; } else if (Person_Target_Weight_Diff < 0) { return (Color)Application.Current.Resources["colorRed"]; }
                }
                return (Color)Application.Current.Resources["TextColor"];
            }
        }
        public string Person_Target_Weight_Diff_Color_Name
        {
            get
            {
                if (Person_List_Data.Person_Want_To == "DOWN")
                {
                    if (Person_Target_Weight_Diff > 0) { return "Red"; } else if (Person_Target_Weight_Diff < 0) { return "Green"; }
                }
                else
                {
                    if (Person_Target_Weight_Diff > 0) { return "Green"; } else if (Person_Target_Weight_Diff < 0) { return "Red"; }
                }
                return "Green";
            }
        }
        /// <summary>
        /// Each read returns a new Command whose action does nothing.
        /// </summary>
        public ICommand OpenVoucherCommand
        {
            get
            {
                return new Command(e =>
                {
                });
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="viewmodelWeight_History"/> class.
        /// </summary>
        /// <param name="Weight_History_Data_In">The weight history entry to wrap.</param>
        /// <param name="Person_List_Data_In">The person the entry belongs to.</param>
        /// <param name="Weight_Before_In">The previous weight.</param>
        public viewmodelWeight_History(table_weight_history Weight_History_Data_In, viewmodelPerson_List_Row Person_List_Data_In, double Weight_Before_In)
        {
            CoreLog.debug("viewmodelBMI_History add", false);
            Person_List_Data = Person_List_Data_In;
            Weight_History_ID = Weight_History_Data_In.Weight_History_ID;
            Weight_History_UserSex = Weight_History_Data_In.Weight_History_UserSex;
            Weight_History_UserAge = Weight_History_Data_In.Weight_History_UserAge;
            Weight_History_UserBMI = Weight_History_Data_In.Weight_History_UserBMI;
            Weight_History_UserHeightCM = Weight_History_Data_In.Weight_History_UserHeightCM;
            Weight_History_UserHeightFT = Weight_History_Data_In.Weight_History_UserHeightFT;
            Weight_History_UserHeightIN = Weight_History_Data_In.Weight_History_UserHeightIN;
            Weight_History_UserHeightPicker = Weight_History_Data_In.Weight_History_UserHeightPicker;
            Weight_History_UserHeightInCM = Weight_History_Data_In.Weight_History_UserHeightInCM;
            Weight_History_UserWeightKg = Weight_History_Data_In.Weight_History_UserWeightKg;
            Weight_History_UserWeightLB = Weight_History_Data_In.Weight_History_UserWeightLB;
            Weight_History_UserWeightPicker = Weight_History_Data_In.Weight_History_UserWeightPicker;
            Weight_History_UserWeightInKG = Weight_History_Data_In.Weight_History_UserWeightInKG;
            // The target difference is set only when a person is given and
            // Person_Target_Weight_Exist is true; otherwise it stays 0. Example: picker "kg",
            // weight 82.4 and target 75 give 7.4.
            if (Person_List_Data != null) {
                if (Person_List_Data.Person_Target_Weight_Exist)
                {
                    if (Person_List_Data.Person_Target_WeightPicker == "lb")
                    {
                        // This entry's pound value is compared with the pound target, whatever
                        // unit the entry itself was saved with.
                        Person_Target_Weight_Diff = Math.Round(Weight_History_UserWeightLB - Person_List_Data.Person_Target_WeightLB, 1);
                    }
                    else
                    {
                        Person_Target_Weight_Diff = Math.Round(Weight_History_UserWeightKg - Person_List_Data.Person_Target_WeightKg, 1);
                    }
                }
            }
            Weight_History_BMI_State = Weight_History_Data_In.Weight_History_BMI_State;
            Weight_History_Insert_DateTime = Weight_History_Data_In.Weight_History_Insert_DateTime;
            // The display strings use the local clock format, while the stat key below is built
            // from the stored value as it is.
            Weight_History_Insert_DateTime_Local = CoreClock.getDateTimeShort(Weight_History_Insert_DateTime,CoreClock.Clock_Format_Local);
            Weight_History_Insert_Date_Local = CoreClock.getDate(Weight_History_Insert_DateTime, CoreClock.Clock_Format_Local);
            // Invariant culture keeps the key in a fixed year_month_day form with underscores,
            // whatever the device locale.
            Weight_History_Stat_Date = Weight_History_Insert_DateTime.ToString("yyyy_MM_dd", CultureInfo.InvariantCulture);
            Weight_Before = Weight_Before_In;
            double weight_Diff_In = 0;
            Weight_Before_Diff = 0;
            // A previous weight of 0 counts as none and leaves the difference at 0. Any other
            // value leads to reading Person_List_Data, so a person must be given in that case.
            if (Weight_Before != 0)
            {
                // The previous weight comes in the person's unit, so this entry's weight is taken
                // in that unit too, whatever unit was picked for it.
                if (Person_List_Data.Person_Target_WeightPicker == "lb")
                {
                    weight_Diff_In = Weight_History_UserWeightLB - Weight_Before;
                } else
                {
                    weight_Diff_In = Weight_History_UserWeightKg - Weight_Before;
                }
                // Example: a previous weight of 80.0 and this entry's 81.2 kg give
                // 1.2000000000000028 before rounding and 1.2 after.
                Weight_Before_Diff = Math.Round(weight_Diff_In, 1);
            }
        }
    }
}
