/*
 * Exposes the app's stored settings as bindable properties, and each getter reads its key from
 * CoreRun every time it is called. Most setters pass through Set_Value. It reads the old value
 * back with the new value's runtime type, compares the two as strings, and saves only on a
 * difference. It then raises PropertyChanged for both the raw key and the "App_Cache_Data_"
 * property name, and starts a device sync for three particular keys. Interval pickers show
 * translated labels, which are mapped back to interval codes through Translator before saving. The
 * two language properties also switch the app language and resync reminders in the background.
 * Values arriving from a sync enter through Set_Value_From_Sync, which converts them to the
 * requested type and saves them without marking a user change.
 */
using PrivaLix.config;
using PrivaLix.debug;
using PrivaLix.helper;
using PrivaLix.manager;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace PrivaLix.viewmodel
{
    /// <summary>
    /// Binding model over the stored app settings. Each property reads its stored key on every get,
    /// so there is no local copy to keep in step with storage.
    /// </summary>
    public class viewmodelCoreRun : INotifyPropertyChanged
    {
        /// <summary>
        /// Raised synchronously on whichever thread runs the setter, so a call through
        /// Set_Value_From_Sync from a background thread also notifies from that thread.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Takes the raw name, so subscribers receive both storage key names and property names
        /// through this one event and must filter on the name they care about.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            // With no subscribers attached, the null-conditional call does nothing.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }


        #region Setup Neu
        /// <summary>
        /// Two properties share the Language_Selected key. This one changes the language before
        /// saving, while the other saves first. Either way, reminders are resynced in the
        /// background.
        /// </summary>
        public string App_Cache_Data_Language_Selected_Selected
        {
            // A get can write storage. If the stored code is "xx", "en" is saved and the display
            // name for "en" is returned, so Language_Possible must contain "en" or the lookup
            // below throws.
            get
            {
                // If key dont exit
                if (!CoreConfig.Language_Possible.ContainsKey(CoreRun.Get<string>("Language_Selected"))) { CoreRun.Save<string>("Language_Selected","en"); }

                // The key is read again rather than reused, so a code just reset to "en" is the
                // one looked up.
                return CoreConfig.Language_Possible[CoreRun.Get<string>("Language_Selected")];
            }
            // Receives the display name chosen in the picker, not a language code.
            set
            {
                // Logs the stored code before any change, so the line shows old code and new
                // display name.
                CoreLog.debug("viewmodel_SRun change App_Cache_Data_Language_Selected " + CoreRun.Get<string>("Language_Selected") + " to " + value, false);

                // The display name is mapped back to a code. If nothing matches, Key stays empty
                // and differs from the stored code, so the empty key is passed on. With duplicate
                // names the last match wins.
                string Key = "";
                // Every entry is scanned with no early exit, which is why a later duplicate name
                // overrides an earlier one.
                foreach(KeyValuePair<string,string> Single_Lang in CoreConfig.Language_Possible)
                {
                    // value is already a string, so a null value throws a NullReferenceException
                    // at ToString before anything is saved or changed.
                    if (Single_Lang.Value == value.ToString()) { Key = Single_Lang.Key; }
                }

                // When the mapped code equals the stored one, nothing runs: no language change, no
                // resync and no event.
                if (CoreRun.Get<string>("Language_Selected") != Key)
                {
                    // Change Language
                    CoreRun.Language_Change(Key);

                    // Sync Notification
                    Task.Run(async () =>
                    {
                        // Runs on a thread-pool thread and is not awaited. The setter returns at
                        // once, and nothing orders this resync against the save that follows.
                        CoreNotification_Manager.Resync_All_Notification();
                    });

                    // Save 
                    CoreRun.Save<string>("Language_Selected", Key);

                    // Raises the storage key name for the settings handlers, then this property
                    // for its bindings.
                    OnPropertyChanged("Language_Selected");
                    // Only this property's own name is raised here. Bindings to
                    // App_Cache_Data_Language_Selected receive no event from this setter.
                    OnPropertyChanged("App_Cache_Data_Language_Selected_Selected");
                }                  
            }
        }

        /// <summary>
        /// Same display-name mapping as the property above. Its setter saves the new code before
        /// calling Language_Change, so that call can already read the new code from storage.
        /// </summary>
        public string App_Cache_Data_Language_Selected
        {
            get
            {
                // If key dont exit
                if (!CoreConfig.Language_Possible.ContainsKey(CoreRun.Get<string>("Language_Selected"))) { CoreRun.Save<string>("Language_Selected", "en"); }

                // Reads the possibly reset key again before translating it to a display name.
                return CoreConfig.Language_Possible[CoreRun.Get<string>("Language_Selected")];
            }
            set
            {
                CoreLog.debug("viewmodel_SRun change App_Cache_Data_Language_Selected " + CoreRun.Get<string>("Language_Selected") + " to " + value, false);

                // Empty until a display name matches, in which case the empty code is what gets
                // saved below.
                string Key = "";
                foreach (KeyValuePair<string, string> Single_Lang in CoreConfig.Language_Possible)
                {
                    // Case-sensitive ordinal comparison of the display name, so "English" and
                    // "english" do not match.
                    if (Single_Lang.Value == value.ToString()) { Key = Single_Lang.Key; }
                }

                // An unchanged selection skips the save, the language change and both events.
                if (CoreRun.Get<string>("Language_Selected") != Key)
                {
                   // Save Setting 
                   CoreRun.Save<string>("Language_Selected", Key);

                   // Change Language
                   CoreRun.Language_Change(Key);
                  

                    // Sync Notification
                    Task.Run(async () =>
                    {
                        // Started in the background and not awaited, so it may still be running
                        // when the setter returns.
                        CoreNotification_Manager.Resync_All_Notification();
                    });

                    // Call View Update
                    OnPropertyChanged("Language_Selected");
                    // Raised after Language_Change, so bindings reading this property see the
                    // newly selected language.
                    OnPropertyChanged("App_Cache_Data_Language_Selected");
                }

            }
        }

        /// <summary>
        /// Bools reach Set_Value boxed, and their strings "True" and "False" are compared, so
        /// setting the same value again saves nothing.
        /// </summary>
        public bool App_Cache_Data_First_Setup_Finish
        {
            get { return CoreRun.Get<bool>("First_Setup_Finish"); }
            set { Set_Value("First_Setup_Finish", value); }
        }

        /// <summary>
        /// Selected IDs are stored as int. Reassigning the current ID raises no change event.
        /// </summary>
        public int App_Cache_Data_Try_ID_Selected
        {
            get { return CoreRun.Get<int>("Try_ID_Selected"); }
            set { Set_Value("Try_ID_Selected", value); }
        }

        public int App_Cache_Data_Person_ID_Selected
        {
            get { return CoreRun.Get<int>("Person_ID_Selected"); }
            set { Set_Value("Person_ID_Selected", value); }
        }

        /// <summary>
        /// One of the three keys that start CoreAPP_API.Sync_Mobile_Device when Set_Value actually
        /// saves a new value.
        /// </summary>
        public string App_Cache_Data_Child_Benefit_End_Number
        {
            get { return CoreRun.Get<string>("Child_Benefit_End_Number"); }
            set { Set_Value("Child_Benefit_End_Number",value); }
        }

        public string App_Cache_Data_Month_Bonus_1
        {
            get { return CoreRun.Get<string>("Month_Bonus_1"); }
            set { Set_Value("Month_Bonus_1", value); }
        }

        /// <summary>
        /// Also one of the three keys that start a device sync after a saved change.
        /// </summary>
        public string App_Cache_Data_User_State
        {
            get { return CoreRun.Get<string>("User_State"); }
            set { Set_Value("User_State", value); }
        }


        /// <summary>
        /// The four tip percentages are plain int keys. No range check happens here, so any int,
        /// negative or above 100, is saved as given.
        /// </summary>
        public int App_Cache_Data_TipPercentStart
        {
            get { return CoreRun.Get<int>("TipPercentStart"); }
            set { Set_Value("TipPercentStart", value); }
        }

        public int App_Cache_Data_TipPercentBad
        {
            get { return CoreRun.Get<int>("TipPercentBad"); }
            set { Set_Value("TipPercentBad", value); }
        }

        public int App_Cache_Data_TipPercentOK
        {
            get { return CoreRun.Get<int>("TipPercentOK"); }
            set { Set_Value("TipPercentOK", value); }
        }

        public int App_Cache_Data_TipPercentGood
        {
            get { return CoreRun.Get<int>("TipPercentGood"); }
            set { Set_Value("TipPercentGood", value); }
        }

        /// <summary>
        /// Stored as a string, so a PIN with leading zeros keeps them. "0042" and "42" compare as
        /// different strings and both save.
        /// </summary>
        public string App_Cache_Data_Mobile_Device_Pin
        {
            get { return CoreRun.Get<string>("Mobile_Device_Pin"); }
            set { Set_Value("Mobile_Device_Pin", value); }
        }

        /// <summary>
        /// DateTime values are read back with GetReflection&lt;DateTime&gt; in Set_Value, because
        /// the boxed value's runtime type is DateTime.
        /// </summary>
        public DateTime App_Cache_Data_Mobile_Device_Pin_Valid_DateTime
        {
            get { return CoreRun.Get<DateTime>("Mobile_Device_Pin_Valid_DateTime"); }
            set { Set_Value("Mobile_Device_Pin_Valid_DateTime", value); }
        }

        /// <summary>
        /// A string key, compared and saved like the others through Set_Value.
        /// </summary>
        public string App_Cache_Data_Mobile_Device_Valid
        {
            get { return CoreRun.Get<string>("Mobile_Device_Valid"); }
            set { Set_Value("Mobile_Device_Valid", value); }
        }


        /// <summary>
        /// Plain bool toggle. A change raises "Person_Show_Target_Weight" and then
        /// "App_Cache_Data_Person_Show_Target_Weight".
        /// </summary>
        public bool App_Cache_Data_Person_Show_Target_Weight
        {
            get { return CoreRun.Get<bool>("Person_Show_Target_Weight"); }
            set { Set_Value("Person_Show_Target_Weight", value); }
        }

        /// <summary>
        /// The year calendar marking flags here and below are independent bool keys that share no
        /// logic beyond Set_Value.
        /// </summary>
        public bool App_Cache_Data_Mark_Year_Calendar_Element_Today
        {
            get { return CoreRun.Get<bool>("Mark_Year_Calendar_Element_Today"); }
            set { Set_Value("Mark_Year_Calendar_Element_Today", value); }
        }

        public bool App_Cache_Data_Mark_Year_Calendar_Element_Public_Holiday
        {
            get { return CoreRun.Get<bool>("Mark_Year_Calendar_Element_Public_Holiday"); }
            set { Set_Value("Mark_Year_Calendar_Element_Public_Holiday", value); }
        }


        public bool App_Cache_Data_Mark_Year_Calendar_Element_Bridge_Day
        {
            get { return CoreRun.Get<bool>("Mark_Year_Calendar_Element_Bridge_Day"); }
            set { Set_Value("Mark_Year_Calendar_Element_Bridge_Day", value); }
        }

        public bool App_Cache_Data_Mark_Year_Calendar_Element_School_Holiday
        {
            get { return CoreRun.Get<bool>("Mark_Year_Calendar_Element_School_Holiday"); }
            set { Set_Value("Mark_Year_Calendar_Element_School_Holiday", value); }
        }

        public bool App_Cache_Data_Mark_Year_Calendar_Element_Birthday
        {
            get { return CoreRun.Get<bool>("Mark_Year_Calendar_Element_Birthday"); }
            set { Set_Value("Mark_Year_Calendar_Element_Birthday", value); }
        }

        /// <summary>
        /// No range check happens here, so any int year is saved as given.
        /// </summary>
        public int App_Cache_Data_Selected_Year
        {
            get { return CoreRun.Get<int>("Selected_Year"); }
            set { Set_Value("Selected_Year", value); }
        }

        /// <summary>
        /// None of the notification on/off setters resync reminders. Set_Value only saves, notifies
        /// and, for three other keys, syncs the device.
        /// </summary>
        public bool App_Cache_Data_Notification_Show_General
        {
            get { return CoreRun.Get<bool>("Notification_Show_General"); }
            set { Set_Value("Notification_Show_General", value); }
        }

        public bool App_Cache_Data_Notification_Child_Benefit
        {
            get { return CoreRun.Get<bool>("Notification_Child_Benefit"); }
            set { Set_Value("Notification_Child_Benefit", value); }
        }

        public TimeSpan App_Cache_Data_Notification_Hour_Child_Benefit
        {
            // Stored as "HH:mm". Appending ":00" gives "HH:mm:ss" for parsing, so "07:30" becomes
            // 07:30:00. Stored text in any other form throws here.
            get { return TimeSpan.Parse(CoreRun.Get<string>("Notification_Hour_Child_Benefit") + ":00"); }
            // The span is added to today's date to format it as "HH:mm". Seconds are dropped, and
            // a span of a day or more wraps, so 25:15 is saved as "01:15".
            set { Set_Value("Notification_Hour_Child_Benefit", DateTime.Today.Add(value).ToString("HH:mm")); }
        }

        public bool App_Cache_Data_Notification_Child_Birthday
        {
            get { return CoreRun.Get<bool>("Notification_Child_Birthday"); }
            set { Set_Value("Notification_Child_Birthday", value); }
        }

        public string App_Cache_Data_Notification_Interval_Before_Child_Birthday
        {
            get
            {
                // A missing or unknown interval code is replaced with the default "2W" before it
                // is translated.
                if (!CoreConfig.Notification_Interval_Before_List.Contains(CoreRun.Get<string>("Notification_Interval_Before_Child_Birthday")))
                {
                    // Save Default
                    CoreRun.Save<string>("Notification_Interval_Before_Child_Birthday", "2W");
                }

                // The shown text is the translation of "Notification_Interval_Before_" plus the
                // code. The setter reverses this by comparing labels.
                return Translator.Instance["Notification_Interval_Before_"+ CoreRun.Get<string>("Notification_Interval_Before_Child_Birthday")];
            }
            set { Set_Interval_Before_Selection("Notification_Interval_Before_Child_Birthday", value); }
        }

        /// <summary>
        /// Same "HH:mm" round trip as the child benefit hour. A span such as 18:00:45 is saved as
        /// "18:00".
        /// </summary>
        public TimeSpan App_Cache_Data_Notification_Hour_Child_Birthday
        {
            get { return TimeSpan.Parse(CoreRun.Get<string>("Notification_Hour_Child_Birthday") + ":00"); }
            // Because the formatted text is compared, picking a time that differs only in seconds
            // from the stored one saves nothing.
            set { Set_Value("Notification_Hour_Child_Birthday", DateTime.Today.Add(value).ToString("HH:mm")); }
        }


        /// <summary>
        /// Public holiday reminders follow the same toggle, "before" interval and hour pattern as
        /// the child birthday reminders.
        /// </summary>
        public bool App_Cache_Data_Notification_Public_Holiday
        {
            get { return CoreRun.Get<bool>("Notification_Public_Holiday"); }
            set { Set_Value("Notification_Public_Holiday", value); }
        }

        public string App_Cache_Data_Notification_Interval_Before_Public_Holiday
        {
            get
            {
                // A stored code that is missing from Notification_Interval_Before_List is
                // overwritten with "2W" on read, so this getter can write storage.
                if (!CoreConfig.Notification_Interval_Before_List.Contains(CoreRun.Get<string>("Notification_Interval_Before_Public_Holiday")))
                {
                    // Save Default
                    CoreRun.Save<string>("Notification_Interval_Before_Public_Holiday", "2W");
                }

                return Translator.Instance["Notification_Interval_Before_" + CoreRun.Get<string>("Notification_Interval_Before_Public_Holiday")];
            }
            // The translated label is turned back into its interval code, and that code is what
            // gets stored.
            set { Set_Interval_Before_Selection("Notification_Interval_Before_Public_Holiday", value); }
        }

        public TimeSpan App_Cache_Data_Notification_Hour_Public_Holiday
        {
            get { return TimeSpan.Parse(CoreRun.Get<string>("Notification_Hour_Public_Holiday") + ":00"); }
            set { Set_Value("Notification_Hour_Public_Holiday", DateTime.Today.Add(value).ToString("HH:mm")); }
        }

        /// <summary>
        /// School holiday reminders use the same toggle, interval and hour pattern, with "2W" as
        /// the default.
        /// </summary>
        public bool App_Cache_Data_Notification_School_Holiday
        {
            get { return CoreRun.Get<bool>("Notification_School_Holiday"); }
            set { Set_Value("Notification_School_Holiday", value); }
        }

        public string App_Cache_Data_Notification_Interval_Before_School_Holiday
        {
            get
            {
                // Self-healing check: a missing or unknown code is saved as "2W" before the
                // translation lookup.
                if (!CoreConfig.Notification_Interval_Before_List.Contains(CoreRun.Get<string>("Notification_Interval_Before_School_Holiday")))
                {
                    // Save Default
                    CoreRun.Save<string>("Notification_Interval_Before_School_Holiday", "2W");
                }

                return Translator.Instance["Notification_Interval_Before_" + CoreRun.Get<string>("Notification_Interval_Before_School_Holiday")];
            }
            set { Set_Interval_Before_Selection("Notification_Interval_Before_School_Holiday", value); }
        }

        public TimeSpan App_Cache_Data_Notification_Hour_School_Holiday
        {
            get { return TimeSpan.Parse(CoreRun.Get<string>("Notification_Hour_School_Holiday") + ":00"); }
            set { Set_Value("Notification_Hour_School_Holiday", DateTime.Today.Add(value).ToString("HH:mm")); }
        }

        public bool App_Cache_Data_Notification_Vacation
        {
            get { return CoreRun.Get<bool>("Notification_Vacation"); }
            set { Set_Value("Notification_Vacation", value); }
        }

        /// <summary>
        /// Vacation reminders repeat the same pattern with their own keys.
        /// </summary>
        public string App_Cache_Data_Notification_Interval_Before_Vacation
        {
            get
            {
                if (!CoreConfig.Notification_Interval_Before_List.Contains(CoreRun.Get<string>("Notification_Interval_Before_Vacation")))
                {
                    // Save Default
                    CoreRun.Save<string>("Notification_Interval_Before_Vacation", "2W");
                }

                return Translator.Instance["Notification_Interval_Before_" + CoreRun.Get<string>("Notification_Interval_Before_Vacation")];
            }
            // Stores the interval code, not the label, so stored values stay the same when the app
            // language changes.
            set { Set_Interval_Before_Selection("Notification_Interval_Before_Vacation", value); }
        }

        public TimeSpan App_Cache_Data_Notification_Hour_Vacation
        {
            get { return TimeSpan.Parse(CoreRun.Get<string>("Notification_Hour_Vacation") + ":00"); }
            set { Set_Value("Notification_Hour_Vacation", DateTime.Today.Add(value).ToString("HH:mm")); }
        }


        /// <summary>
        /// Birthday reminders repeat the "before" pattern with their own keys and a "2W" default.
        /// </summary>
        public bool App_Cache_Data_Notification_Birthday
        {
            get { return CoreRun.Get<bool>("Notification_Birthday"); }
            set { Set_Value("Notification_Birthday", value); }
        }

        public string App_Cache_Data_Notification_Interval_Before_Birthday
        {
            get
            {
                if (!CoreConfig.Notification_Interval_Before_List.Contains(CoreRun.Get<string>("Notification_Interval_Before_Birthday")))
                {
                    // Save Default
                    CoreRun.Save<string>("Notification_Interval_Before_Birthday", "2W");
                }

                return Translator.Instance["Notification_Interval_Before_" + CoreRun.Get<string>("Notification_Interval_Before_Birthday")];
            }
            // An unmatched label saves the empty code, which the getter then replaces with "2W" on
            // its next read.
            set { Set_Interval_Before_Selection("Notification_Interval_Before_Birthday", value); }
        }

        public TimeSpan App_Cache_Data_Notification_Hour_Birthday
        {
            get { return TimeSpan.Parse(CoreRun.Get<string>("Notification_Hour_Birthday") + ":00"); }
            set { Set_Value("Notification_Hour_Birthday", DateTime.Today.Add(value).ToString("HH:mm")); }
        }

        /// <summary>
        /// Fortune cookie reminders use the plain interval list, not the "before" list.
        /// </summary>
        public bool App_Cache_Data_Notification_Fortune_Cookie
        {
            get { return CoreRun.Get<bool>("Notification_Fortune_Cookie"); }
            set { Set_Value("Notification_Fortune_Cookie", value); }
        }

        public string App_Cache_Data_Notification_Interval_Fortune_Cookie
        {
            get
            {
                // Plain intervals use a different list and prefix from the "before" ones. The
                // default for this key is "1W".
                if (!CoreConfig.Notification_Interval_List.Contains(CoreRun.Get<string>("Notification_Interval_Fortune_Cookie")))
                {
                    // Save Default
                    CoreRun.Save<string>("Notification_Interval_Fortune_Cookie", "1W");
                }
                return Translator.Instance["Notification_Interval_" + CoreRun.Get<string>("Notification_Interval_Fortune_Cookie")];
            }
            // Maps the label through Notification_Interval_List and the "Notification_Interval_"
            // prefix.
            set { Set_Interval_Selection("Notification_Interval_Fortune_Cookie", value); }
        }

        public TimeSpan App_Cache_Data_Notification_Hour_Fortune_Cookie
        {
            get { return TimeSpan.Parse(CoreRun.Get<string>("Notification_Hour_Fortune_Cookie") + ":00"); }
            set { Set_Value("Notification_Hour_Fortune_Cookie", DateTime.Today.Add(value).ToString("HH:mm")); }
        }

        /// <summary>
        /// Same plain-interval pattern as the fortune cookie, with the default "1W".
        /// </summary>
        public bool App_Cache_Data_Notification_Meme
        {
            get { return CoreRun.Get<bool>("Notification_Meme"); }
            set { Set_Value("Notification_Meme", value); }
        }

        public string App_Cache_Data_Notification_Interval_Meme
        {
            get
            {
                if (!CoreConfig.Notification_Interval_List.Contains(CoreRun.Get<string>("Notification_Interval_Meme")))
                {
                    // Save Default
                    CoreRun.Save<string>("Notification_Interval_Meme", "1W");
                }

                return Translator.Instance["Notification_Interval_" + CoreRun.Get<string>("Notification_Interval_Meme")];
            }
            set { Set_Interval_Selection("Notification_Interval_Meme", value); }
        }

        public TimeSpan App_Cache_Data_Notification_Hour_Meme
        {
            get { return TimeSpan.Parse(CoreRun.Get<string>("Notification_Hour_Meme") + ":00"); }
            set { Set_Value("Notification_Hour_Meme", DateTime.Today.Add(value).ToString("HH:mm")); }
        }

        /// <summary>
        /// Weighing reminders use the plain interval list with the default "1D".
        /// </summary>
        public bool App_Cache_Data_Notification_Weigh
        {
            get { return CoreRun.Get<bool>("Notification_Weigh"); }
            set { Set_Value("Notification_Weigh", value); }
        }

        public string App_Cache_Data_Notification_Interval_Weigh
        {
            get
            {
                if (!CoreConfig.Notification_Interval_List.Contains(CoreRun.Get<string>("Notification_Interval_Weigh")))
                {
                    // Save Default
                    CoreRun.Save<string>("Notification_Interval_Weigh", "1D");
                }

                return Translator.Instance["Notification_Interval_" + CoreRun.Get<string>("Notification_Interval_Weigh")];
            }
            set { Set_Interval_Selection("Notification_Interval_Weigh", value); }
        }

        public TimeSpan App_Cache_Data_Notification_Hour_Weigh
        {
            get { return TimeSpan.Parse(CoreRun.Get<string>("Notification_Hour_Weigh") + ":00"); }
            set { Set_Value("Notification_Hour_Weigh", DateTime.Today.Add(value).ToString("HH:mm")); }
        }

        /// <summary>
        /// Motivation reminders use the plain interval list with the default "1D".
        /// </summary>
        public bool App_Cache_Data_Notification_Motivation
        {
            get { return CoreRun.Get<bool>("Notification_Motivation"); }
            set { Set_Value("Notification_Motivation", value); }
        }

        public string App_Cache_Data_Notification_Interval_Motivation
        {
            get
            {
                if (!CoreConfig.Notification_Interval_List.Contains(CoreRun.Get<string>("Notification_Interval_Motivation")))
                {
                    // Save Default
                    CoreRun.Save<string>("Notification_Interval_Motivation", "1D");
                }

                return Translator.Instance["Notification_Interval_" + CoreRun.Get<string>("Notification_Interval_Motivation")];
            }
            set { Set_Interval_Selection("Notification_Interval_Motivation", value); }
        }

        public TimeSpan App_Cache_Data_Notification_Hour_Motivation
        {
            get { return TimeSpan.Parse(CoreRun.Get<string>("Notification_Hour_Motivation") + ":00"); }
            set { Set_Value("Notification_Hour_Motivation", DateTime.Today.Add(value).ToString("HH:mm")); }
        }

        /// <summary>
        /// Anniversary reminders use the plain interval list.
        /// </summary>
        public bool App_Cache_Data_Notification_Anniversary
        {
            get { return CoreRun.Get<bool>("Notification_Anniversary"); }
            set { Set_Value("Notification_Anniversary", value); }
        }

        public string App_Cache_Data_Notification_Interval_Anniversary
        {
            get
            {
                // Unlike its plain-list neighbours, this key defaults to "2W". The saved default
                // is not checked against the list again before it is translated.
                if (!CoreConfig.Notification_Interval_List.Contains(CoreRun.Get<string>("Notification_Interval_Anniversary")))
                {
                    // Save Default
                    CoreRun.Save<string>("Notification_Interval_Anniversary", "2W");
                }

                return Translator.Instance["Notification_Interval_" + CoreRun.Get<string>("Notification_Interval_Anniversary")];
            }
            set { Set_Interval_Selection("Notification_Interval_Anniversary", value); }
        }

        public TimeSpan App_Cache_Data_Notification_Hour_Anniversary
        {
            get { return TimeSpan.Parse(CoreRun.Get<string>("Notification_Hour_Anniversary") + ":00"); }
            set { Set_Value("Notification_Hour_Anniversary", DateTime.Today.Add(value).ToString("HH:mm")); }
        }

        /// <summary>
        /// A DateTime key. Changes that show up only below a second may be skipped by Set_Value's
        /// string comparison.
        /// </summary>
        public DateTime App_Cache_Data_Pair_When_The_Love_Began_Local
        {
            get { return CoreRun.Get<DateTime>("Pair_When_The_Love_Began_Local"); }
            set { Set_Value("Pair_When_The_Love_Began_Local", value); }
        }

        /// <summary>
        /// The property name and the stored key differ. This one is stored under Question_Box_Hide.
        /// </summary>
        public bool App_Cache_Data_Pair_When_The_Love_Began_Dont_Save
        {
            get { return CoreRun.Get<bool>("Pair_When_The_Love_Began_Question_Box_Hide"); }
            set { Set_Value("Pair_When_The_Love_Began_Question_Box_Hide", value); }
        }

        /// <summary>
        /// Person 1 and Person 2 use parallel key sets. Each setter raises only its own key and
        /// property name, never the other person's.
        /// </summary>
        public string App_Cache_Data_Person_1_Name
        {
            get { return CoreRun.Get<string>("Person_1_Name"); }
            set { Set_Value("Person_1_Name", value); }
        }

        public string App_Cache_Data_Person_1_Gender
        {
            get { return CoreRun.Get<string>("Person_1_Gender"); }
            set { Set_Value("Person_1_Gender", value); }
        }

        /// <summary>
        /// Read back as DateTime in Set_Value because the new value's runtime type is DateTime.
        /// </summary>
        public DateTime App_Cache_Data_Person_1_Birthday_Local
        {
            get { return CoreRun.Get<DateTime>("Person_1_Birthday_Local"); }
            set { Set_Value("Person_1_Birthday_Local", value); }
        }

        /// <summary>
        /// Stored as a plain string. Nothing here checks the text.
        /// </summary>
        public string App_Cache_Data_Person_1_Picture
        {
            get { return CoreRun.Get<string>("Person_1_Picture"); }
            set { Set_Value("Person_1_Picture", value); }
        }
        public bool App_Cache_Data_Person_1_Question_Box_Hide
        {
            get { return CoreRun.Get<bool>("Person_1_Question_Box_Hide"); }
            set { Set_Value("Person_1_Question_Box_Hide", value); }
        }

        public string App_Cache_Data_Person_2_Name
        {
            get { return CoreRun.Get<string>("Person_2_Name"); }
            set { Set_Value("Person_2_Name", value); }
        }

        public string App_Cache_Data_Person_2_Gender
        {
            get { return CoreRun.Get<string>("Person_2_Gender"); }
            set { Set_Value("Person_2_Gender", value); }
        }

        public DateTime App_Cache_Data_Person_2_Birthday_Local
        {
            get { return CoreRun.Get<DateTime>("Person_2_Birthday_Local"); }
            set { Set_Value("Person_2_Birthday_Local", value); }
        }

        public string App_Cache_Data_Person_2_Picture
        {
            get { return CoreRun.Get<string>("Person_2_Picture"); }
            set { Set_Value("Person_2_Picture", value); }
        }
        public bool App_Cache_Data_Person_2_Question_Box_Hide
        {
            get { return CoreRun.Get<bool>("Person_2_Question_Box_Hide"); }
            set { Set_Value("Person_2_Question_Box_Hide", value); }
        }

        /// <summary>
        /// A separate key from Language_Selected, so setting it neither changes the app language
        /// nor resyncs reminders.
        /// </summary>
        public string App_Cache_Data_Mobile_Device_Language
        {
            get { return CoreRun.Get<string>("Mobile_Device_Language"); }
            set { Set_Value("Mobile_Device_Language", value); }
        }

        /// <summary>
        /// The ringtone, silence, vibrate and LED settings below are plain keys with no side
        /// effects beyond Set_Value.
        /// </summary>
        public string App_Cache_Data_Notification_Ringtone
        {
            get { return CoreRun.Get<string>("Notification_Ringtone"); }
            set { Set_Value("Notification_Ringtone", value); }
        }

        public bool App_Cache_Data_Notification_Silence
        {
            get { return CoreRun.Get<bool>("Notification_Silence"); }
            set { Set_Value("Notification_Silence", value); }
        }

        public bool App_Cache_Data_Notification_Vibrate
        {
            get { return CoreRun.Get<bool>("Notification_Vibrate"); }
            set { Set_Value("Notification_Vibrate", value); }
        }

        public bool App_Cache_Data_Notification_LED
        {
            get { return CoreRun.Get<bool>("Notification_LED"); }
            set { Set_Value("Notification_LED", value); }
        }


        /// <summary>
        /// Also one of the three keys that start a device sync after a saved change.
        /// </summary>
        public bool App_Cache_Data_Mobile_Device_Allowed_Commercial
        {
            get { return CoreRun.Get<bool>("Mobile_Device_Allowed_Commercial"); }
            set { Set_Value("Mobile_Device_Allowed_Commercial", value); }
        }

        public bool App_Cache_Data_Diagnostic_Data_Send
        {
            get
            {
                // This is checked at the preference layer so a true first run is stored as false
                // before being read.
                if (!CorePreferences.ContainsKey("Diagnostic_Data_Send")) { 
                    CoreRun.Save<bool>("Diagnostic_Data_Send",false);
                }
                return CoreRun.Get<bool>("Diagnostic_Data_Send"); 
            }
            // The missing-key check is repeated here, so a set that comes before any get still
            // compares against a stored false.
            set
            {
                if (!CorePreferences.ContainsKey("Diagnostic_Data_Send"))
                {
                    CoreRun.Save<bool>("Diagnostic_Data_Send", false);
                }

                // Saves and notifies only when the new flag differs from the stored one, compared
                // as "True" or "False".
                Set_Value("Diagnostic_Data_Send", value);
                // The flag is passed on even when Set_Value saved nothing, or failed.
                PrivaLix.debug.CorePerformance.Performance_File(value);
            }
        }
        #endregion


        /// <summary>
        /// Entry for values that come from a sync. The value is first converted to the type T given
        /// by the caller, so a stored int stays an int even when it arrives as another type. It
        /// passes false so the save is not marked as a user change.
        /// </summary>
        public async void Set_Value_From_Sync(string Property_Name, object Property_Value, Type T)
        {           
            // Convert.ChangeType runs outside Set_Value's try block. An unconvertible value, such
            // as "abc" to int, throws here instead of reaching Set_Value's handler, and a null
            // converted to a value type throws InvalidCastException.
            Set_Value(Property_Name, Convert.ChangeType(Property_Value, T),false);
        }
       

        /// <summary>
        /// Shared setter for the stored keys. The old value is read back with the runtime type of
        /// the new value, and the two are compared as strings. The save and the change event only
        /// happen when the strings differ. Any exception is reported and swallowed, so a failed set
        /// leaves the screen showing the old value without an error. A null value throws at GetType
        /// and ends up in that catch.
        /// </summary>
        private async void Set_Value(string Property_Name, object Property_Value, bool User_Sync_Change =true)
        {
            // True only for keys whose saved change must also start a device sync.
            Boolean Change_By_Property = false;
            // Set only after a save, and it gates both the events and the device sync.
            Boolean Call_Notify_Property_Has_Changed = false;
            try
            {
                // Set Cases if Value is changed, that we must start a Sync to api
                if (Property_Name == "Mobile_Device_Allowed_Commercial" || Property_Name == "Child_Benefit_End_Number" || Property_Name == "User_State" )
                {
                    Change_By_Property = true;
                }

                // GetReflection is generic, so it is bound at run time to the new value's type. A
                // DateTime key read as a string would therefore compare differently.
                object Old_Value = typeof(CoreRun).GetMethod("GetReflection").MakeGenericMethod(new Type[] { Property_Value.GetType() }).Invoke(null, new object[] { Property_Name });
                // If the old value comes back null, ToString throws here. The catch swallows it,
                // so the new value is not saved.
                CoreLog.debug("viewmodel_SRun change " + Property_Name + " " + Old_Value.ToString() + " to " + Property_Value.ToString(), false);

                // The string compare means 1 and "1" count as equal. DateTime values differing
                // only below a second may also compare equal and be skipped.
                if (Old_Value.ToString() != Property_Value.ToString())
                {
                    // Saved under the runtime type of the new value, and User_Sync_Change is
                    // passed through unchanged, so sync-originated values carry false.
                    CoreRun.SaveType(Property_Name, Property_Value, Property_Value.GetType(), User_Sync_Change);
                    Call_Notify_Property_Has_Changed = true;
                }

                // The key name is for the settings handlers, the property name for bindings.
                if (Call_Notify_Property_Has_Changed)
                {
                    // Example: changing Try_ID_Selected raises "Try_ID_Selected" and then
                    // "App_Cache_Data_Try_ID_Selected".
                    OnPropertyChanged(Property_Name);
                    OnPropertyChanged("App_Cache_Data_" + Property_Name);
                }

                // Start Direct an Sync
                if (Call_Notify_Property_Has_Changed & Change_By_Property)
                {
                    // Example: setting User_State from "A" to "B" saves, notifies and syncs, while
                    // setting "A" to "A" does none of these. The non-short-circuit & gives the
                    // same result here as &&.
                    CoreAPP_API.Sync_Mobile_Device();
                }
            }
            catch (Exception Ex)
            {
                // Reports the exception and ends the set quietly, so callers never see an error.
                PrivaLix.debug.CoreExceptionHandler.SentryCoreB7Exception(Ex);
            }
            
        }




        /// <summary>
        /// Maps the translated label the picker shows back to its interval key. If no label
        /// matches, the empty key is saved, and the getter later resets it to its default. With
        /// duplicate labels the last match wins.
        /// </summary>
        private void Set_Interval_Selection(string Property_Name,string Property_Value)
        {
            // Stays empty if no translated label matches the given text.
            string Key = "";
            foreach (string Single_Interval_Name in CoreConfig.Notification_Interval_List)
            {
                // Compares against labels in the current language, so a label that was shown
                // before a language change matches nothing and maps to the empty key.
                if (Translator.Instance["Notification_Interval_" + Single_Interval_Name] == Property_Value) { Key = Single_Interval_Name; }
            }
            // Saves the interval code as a string, so Set_Value compares it with the stored code
            // as text.
            Set_Value(Property_Name, Key);
        }

        /// <summary>
        /// Same mapping as above, but over the "before" list and its own translation prefix.
        /// </summary>
        private void Set_Interval_Before_Selection(string Property_Name, string Property_Value)
        {
            // Same empty default as in Set_Interval_Selection, with the same reset-on-read result.
            string Key = "";
            foreach (string Single_Interval_Before_Name in CoreConfig.Notification_Interval_Before_List)
            {
                // Every entry is translated on each call and there is no early exit, so the last
                // matching label wins.
                if (Translator.Instance["Notification_Interval_Before_" + Single_Interval_Before_Name] == Property_Value) { Key = Single_Interval_Before_Name; }
            }
            // Goes through Set_Value, so an unchanged code saves nothing and raises no event.
            Set_Value(Property_Name, Key);
        }


    }
}
