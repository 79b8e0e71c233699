/*
 * Backs the main page of a weight tracker: the selected person's latest weight, BMI, target
 * weight, and a weight chart with a selectable date range. The person list, selected person and
 * chart entries live in a shared global page model reached through Pagemodel_Holder. This class
 * forwards to those values and listens to the global PropertyChanged to re-raise names and
 * recompute its own flags. Person_Check copies the selected person's values into local bindable
 * properties and picks text colors from application resources. Person_List_OC_Check and
 * Weight_Charts_Check switch visibility flags on list counts. The chosen stats range is stored
 * under "WeightStatsSelectedRange" through CoreRun, and every range button's background getter
 * reads that key back.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Xamarin.Forms;
using PrivaLix.debug;
using PrivaLix.helper;
using ELRITO.ic_viewmodel;
using PrivaLix;
using System.Windows.Input;

namespace ELRITO.ic_pagemodel
{
    public class Pagemodel_Main : INotifyPropertyChanged
    {
        // STUFF

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises only when a view has subscribed, and logs each name first. Names are plain
        /// strings, so a name that does not exactly match a property's name updates no binding.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            { CoreLog.debug("Pagemodel_Main OnPropertyChanged " + propertyName); PropertyChanged(this, new PropertyChangedEventArgs(propertyName)); }
        }

        // INIT

        public Pagemodel_Main()
        {
            // The global instance is subscribed before anything else, so later changes to the
            // selected person, the list or the stats reach this page. The chart configuration
            // objects below are created once and handed to the view through their properties.
            CoreLog.debug("Pagemodel_Main init");

            // Global event listen
            Pagemodel_Holder.Pagemodel_Global_Instance.PropertyChanged += Global_PropertyChanged;

            // INIT CHART
            ChartView_XAxis = new UltimateXF.Widget.Charts.Models.Component.XAxisConfig()
            {
                XAXISPosition = UltimateXF.Widget.Charts.Models.XAXISPosition.TOP,
                LabelCount = 4,
                ForceLabels = true, // show all
            };

            // The left Y axis is the only enabled one and draws its grid lines behind the plotted
            // data.
            ChartView_AxisLeft = new UltimateXF.Widget.Charts.Models.Component.YAxisConfig()
            {
                GridColor = Color.DarkGray,
                DrawGridLinesBehindData = true,
                Enabled = true,
            };

            // The right Y axis is disabled, so values are labelled on the left side only.
            ChartView_AxisRight = new UltimateXF.Widget.Charts.Models.Component.YAxisConfig()
            {
                DrawGridLinesBehindData = false,
                Enabled = false,
            };

            // An empty description text, so the chart has no description string to draw.
            ChartView_DescriptionChart = new UltimateXF.Widget.Charts.Models.Component.ChartDescription()
            {
                Text = string.Empty
            };

            // The legend is turned off; the chart is read without a series key.
            ChartView_Legend = new UltimateXF.Widget.Charts.Models.Legend.LegendXF()
            {
                Enabled = false,
            };

            // Running the three checks here makes the flags and copied values match the global
            // state at construction. Until then the backing fields hold their initializers, such
            // as All_Details_Box_Visible and Person_Target_Weight_Visible being true.
            Person_Check();
            Person_List_OC_Check();
            Weight_Charts_Check();
        }

        // GLOBAL EVENTS

        private async void Global_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any exception inside the handler is passed to CoreExceptionHandler.SentryException
            // and swallowed, so it does not escape back into the global model's raise.
            try
            {
                CoreLog.debug("Pagemodel_Main Global_PropertyChanged " + e.PropertyName);
                // Only three names are acted on; every other global change is ignored. The first
                // two re-raise the same name, so bindings to the forwarding properties re-read the
                // global value, and then the dependent flags are recomputed.
                switch (e.PropertyName)
                {
                    case "Person_List_OC":
                        OnPropertyChanged("Person_List_OC");
                        Person_List_OC_Check();
                        break;
                    case "Person_Now":
                        OnPropertyChanged("Person_Now");
                        Person_Check();
                        break;
                    case "Weight_Stats_Label_List":
                        // The chart check reads Weight_Stats_Weight_List, so a new label list is
                        // taken as the signal to re-evaluate the chart's visibility.
                        Weight_Charts_Check();
                        break;
                }
            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryException(ex);
            }
        }

        // FUNCTIONS

        //v16.60
        public void Person_List_OC_Check()
        {
            // Exactly one of the empty-state frame and the person picker is visible. With 0
            // persons the frame shows and the picker hides; with 1 or more it is the reverse.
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
        }

        //v16.60
        public void Person_Check()
        {
            // When no person is selected nothing is touched, so the previously copied texts,
            // colors and flags stay as they were.
            if (Person_Now != null)
            {
                // The first-weight block shows when the person has no last weight at all, meaning
                // a null or empty string.
                if (string.IsNullOrEmpty(Person_Now.Person_Weight_Last))
                { First_Weight_Block_Visible = true; }
                else
                { First_Weight_Block_Visible = false; }

                // Each assignment goes through a setter that raises PropertyChanged only if the
                // string actually differs.
                Person_Weight_Last = Person_Now.Person_Weight_Last;
                Person_BMI_Last = Person_Now.Person_BMI_Last;
                Person_Weight_Last_Diff = Person_Now.Person_Weight_Last_Diff;
                Person_Weight_Last_Diff_Date_Nice = Person_Now.Person_Weight_Last_DateTime_Nice;


                // Weight Diff
                if (Person_Now.Person_Weight_Last_Diff_Color == "Red")
                {
                    // Only the exact string "Red" selects colorRed. Any other value, including
                    // null or "red" in lower case, falls to the else branch and gives colorGreen.
                    Person_Weight_Last_Diff_TextColor = (Color)Xamarin.Forms.Application.Current.Resources["colorRed"];
                }
                else
                {
                    Person_Weight_Last_Diff_TextColor = (Color)Xamarin.Forms.Application.Current.Resources["colorGreen"];
                }

                // This tests the local copy assigned just above, not Person_Now directly. A diff
                // of "" or "  " counts as missing and hides the last-weight line.
                if (!string.IsNullOrWhiteSpace(Person_Weight_Last_Diff))
                {
                    Person_Weight_Last_Visible = true;
                }
                else
                {
                    Person_Weight_Last_Visible = false;
                }

                // Person_Target_Weight
                if (Person_Now.Person_Target_Weight_Exist)
                {
                    // Visibility follows Person_Target_Weight_Exist only; the target values below
                    // are copied either way.
                    Person_Target_Weight_Visible = true;
                }
                else
                {
                    Person_Target_Weight_Visible = false;
                }

                // Copied even when no target exists, so the hidden labels still carry whatever the
                // row holds.
                Person_Target_Weight = Person_Now.Person_Target_Weight;
                Person_Target = Person_Now.Person_Want_To_Text;

                // Target Diff
                Person_Target_Weight_Diff = Person_Now.Person_Target_Weight_Diff;

                if (Person_Now.Person_Target_Weight_Diff_Color == "Red")
                {
                    // The same exact-"Red" rule as the last-weight diff decides this color.
                    Person_Target_Weight_Diff_TextColor = (Color)Xamarin.Forms.Application.Current.Resources["colorRed"];
                }
                else
                {
                    Person_Target_Weight_Diff_TextColor = (Color)Xamarin.Forms.Application.Current.Resources["colorGreen"];
                }
            }
        }

        // -> also related & called when loading main menu new
        public void Weight_Charts_Check()
        {
            // The four flags move together. With at least one chart entry the chart, details box
            // and stat block show and the no-stats label hides; with none it is the reverse.
            if (Weight_Stats_Weight_List.Count > 0)
            {
                No_Stats_For_Date_Visible = false;
                ChartView_Visible = true;
                All_Details_Box_Visible = true;

                Stat_Block_Visible = true;
            }
            else
            {
                No_Stats_For_Date_Visible = true;
                ChartView_Visible = false;
                All_Details_Box_Visible = false;

                Stat_Block_Visible = false;
            }

            // "Weight_Charts" is raised on every call, even when no flag changed, so a listener on
            // that name is told to redraw each time.
            OnPropertyChanged("Weight_Charts");
        }

        /// <summary>
        /// Target_Weight_Box_Check reads the store directly and raises nothing itself. Whoever
        /// changes the stored "Person_Show_Target_Weight" value must call this so the bound view
        /// re-reads it.
        /// </summary>
        public void Target_Weight_Changed()
        {
            OnPropertyChanged("Target_Weight_Box_Check");
        }

        // ===========
        // AREA v16.60
        // ===========

        // Person -> Get by Global

        public viewmodelPerson_List_Row Person_Now
        {
            // No local copy is kept; every read goes to the global instance.
            get
            {
                return Pagemodel_Holder.Pagemodel_Global_Instance.Person_Now;
            }

            set
            {
                // Null is ignored, so a binding cannot clear the global selection. If the global
                // instance then raises "Person_Now", Global_PropertyChanged runs Person_Check for
                // the new row.
                if (value != null)
                {
                    Pagemodel_Holder.Pagemodel_Global_Instance.Person_Now = value;
                }
            }
        }

        // First Person or starting out

        bool frame_No_Person_Added_Is_Visible;
        public bool Frame_No_Person_Added_Is_Visible
        {
            get
            { return frame_No_Person_Added_Is_Visible; }
            set
            {
                // The setters here and below all share this pattern: assign and notify only on a
                // real change, so repeating a check with the same state raises nothing.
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
            { return person_Picker_Is_Visible; }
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
        /// A new Command is built on every get; running it navigates to the "menu_person" menu.
        /// </summary>
        public ICommand Person_Add_Command
        {
            get
            {
                return new Command(() =>
                {
                    CoreMenu.Navigate_To("menu_person");
                });
            }
        }

        public ObservableCollection<viewmodelPerson_List_Row> Person_List_OC
        {
            get
            {
                // Returns the global collection itself. Adds and removes reach the picker through
                // the collection's own change events. The visibility flags, however, are
                // recomputed only when the global raises PropertyChanged with this name.
                return Pagemodel_Holder.Pagemodel_Global_Instance.Person_List_OC;
            }
        }

        // =======
        // Target
        // =======

        public bool Target_Weight_Box_Check
        {
            // Read from the store on every get; nothing is cached here.
            get
            {
                // PrivaLix - v16.610
                return CoreRun.Get<bool>("Person_Show_Target_Weight");
            }
        }

        // STATS

        private void Change_Stats_To_Button_Command(string Value)
        {
            // A click on the already selected range does nothing. Otherwise the new code is saved
            // and two names are raised. For example, going from "2W" to "3M" raises
            // Change_Stats_To_Button_2W_Background and Change_Stats_To_Button_3M_Background, so
            // only those two buttons re-read their color.
            string stats_Saved = CoreRun.Get<string>("WeightStatsSelectedRange");

            if (stats_Saved != Value)
            {
                CoreRun.Save("WeightStatsSelectedRange", Value);
                OnPropertyChanged("Change_Stats_To_Button_" + stats_Saved + "_Background");
                OnPropertyChanged("Change_Stats_To_Button_" + Value + "_Background");

                // The list refresh is requested only after the new range has been saved.
                App.Refresh_Stat_List();
            }
        }

        // -----
        // 2W
        // -----

        public Color Change_Stats_To_Button_2W_Background
        {
            get
            {
                // Highlighted only when the stored code equals "2W". Across the five range
                // buttons, exactly one is highlighted when the stored value is one of their codes,
                // and none when it is anything else.
                string stats_Saved = CoreRun.Get<string>("WeightStatsSelectedRange");
                if (stats_Saved == "2W")
                {
                    return (Color)Application.Current.Resources["AppHighlight"];
                }
                else
                {
                    return (Color)Application.Current.Resources["ButtonBackground"];
                }
            }
        }

        /// <summary>
        /// Each range command passes its fixed code to Change_Stats_To_Button_Command, which does
        /// all saving and notifying.
        /// </summary>
        public ICommand Change_Stats_To_Button_2W_Command
        {
            get
            {
                return new Command(() =>
                {
                    Change_Stats_To_Button_Command("2W");
                });
            }
        }

        // -----
        // 4W
        // -----

        public Color Change_Stats_To_Button_4W_Background
        {
            get
            {
                // Same rule as the 2W button, keyed on "4W".
                string stats_Saved = CoreRun.Get<string>("WeightStatsSelectedRange");
                if (stats_Saved == "4W")
                {
                    return (Color)Application.Current.Resources["AppHighlight"];
                }
                else
                {
                    return (Color)Application.Current.Resources["ButtonBackground"];
                }
            }
        }

        public ICommand Change_Stats_To_Button_4W_Command
        {
            get
            {
                return new Command(() =>
                {
                    Change_Stats_To_Button_Command("4W");
                });
            }
        }

        // -----
        // 3M
        // -----

        public Color Change_Stats_To_Button_3M_Background
        {
            get
            {
                // Same rule, keyed on "3M".
                string stats_Saved = CoreRun.Get<string>("WeightStatsSelectedRange");
                if (stats_Saved == "3M")
                {
                    return (Color)Application.Current.Resources["AppHighlight"];
                }
                else
                {
                    return (Color)Application.Current.Resources["ButtonBackground"];
                }
            }
        }

        public ICommand Change_Stats_To_Button_3M_Command
        {
            get
            {
                return new Command(() =>
                {
                    Change_Stats_To_Button_Command("3M");
                });
            }
        }

        // -----
        // 12M
        // -----

        public Color Change_Stats_To_Button_12M_Background
        {
            get
            {
                // Same rule, keyed on "12M".
                string stats_Saved = CoreRun.Get<string>("WeightStatsSelectedRange");
                if (stats_Saved == "12M")
                {
                    return (Color)Application.Current.Resources["AppHighlight"];
                }
                else
                {
                    return (Color)Application.Current.Resources["ButtonBackground"];
                }
            }
        }

        public ICommand Change_Stats_To_Button_12M_Command
        {
            get
            {
                return new Command(() =>
                {
                    Change_Stats_To_Button_Command("12M");
                });
            }
        }

        // -----
        // All
        // -----

        public Color Change_Stats_To_Button_All_Background
        {
            get
            {
                // Same rule, keyed on "All"; the code is compared with its exact case.
                string stats_Saved = CoreRun.Get<string>("WeightStatsSelectedRange");
                if (stats_Saved == "All")
                {
                    return (Color)Application.Current.Resources["AppHighlight"];
                }
                else
                {
                    return (Color)Application.Current.Resources["ButtonBackground"];
                }
            }
        }

        public ICommand Change_Stats_To_Button_All_Command
        {
            get
            {
                return new Command(() =>
                {
                    Change_Stats_To_Button_Command("All");
                });
            }
        }

        // Weight_Stats_Weight_List -> List<EntryChart>
        public List<UltimateXF.Widget.Charts.Models.EntryChart> Weight_Stats_Weight_List
        {
            get
            {
                // Forwards the global chart entries; Weight_Charts_Check uses their count to
                // choose between the chart and the no-stats label.
                return Pagemodel_Holder.Pagemodel_Global_Instance.Weight_Stats_Weight_List;
            }
        }

        // Boxes

        bool first_Weight_Block_Visible;
        /// <summary>
        /// Set by Person_Check from whether the selected person has any last weight.
        /// </summary>
        public bool First_Weight_Block_Visible
        {
            get
            { return first_Weight_Block_Visible; }
            set
            {
                if (first_Weight_Block_Visible != value)
                {
                    first_Weight_Block_Visible = value;
                    OnPropertyChanged("First_Weight_Block_Visible");
                }
            }
        }

        bool no_Stats_For_Date_Visible;
        /// <summary>
        /// Always the opposite of ChartView_Visible after Weight_Charts_Check runs.
        /// </summary>
        public bool No_Stats_For_Date_Visible
        {
            get
            { return no_Stats_For_Date_Visible; }
            set
            {
                if (no_Stats_For_Date_Visible != value)
                {
                    no_Stats_For_Date_Visible = value;
                    OnPropertyChanged("No_Stats_For_Date_Visible");
                }
            }
        }

        bool chartView_Visible;
        public bool ChartView_Visible
        {
            get
            { return chartView_Visible; }
            set
            {
                if (chartView_Visible != value)
                {
                    chartView_Visible = value;
                    OnPropertyChanged("ChartView_Visible");
                }
            }
        }

        /// <summary>
        /// The chart configuration properties are filled once in the constructor. The setters allow
        /// swapping in a new object and notify the view when it is a different reference.
        /// </summary>
        UltimateXF.Widget.Charts.Models.Component.XAxisConfig chartView_XAxis;
        public UltimateXF.Widget.Charts.Models.Component.XAxisConfig ChartView_XAxis
        {
            get
            { return chartView_XAxis; }
            set
            {
                if (chartView_XAxis != value)
                {
                    chartView_XAxis = value;
                    OnPropertyChanged("ChartView_XAxis");
                }
            }
        }

        UltimateXF.Widget.Charts.Models.Component.YAxisConfig chartView_AxisLeft;
        public UltimateXF.Widget.Charts.Models.Component.YAxisConfig ChartView_AxisLeft
        {
            get
            { return chartView_AxisLeft; }
            set
            {
                if (chartView_AxisLeft != value)
                {
                    chartView_AxisLeft = value;
                    OnPropertyChanged("ChartView_AxisLeft");
                }
            }
        }

        UltimateXF.Widget.Charts.Models.Component.YAxisConfig chartView_AxisRight;
        public UltimateXF.Widget.Charts.Models.Component.YAxisConfig ChartView_AxisRight
        {
            get
            { return chartView_AxisRight; }
            set
            {
                if (chartView_AxisRight != value)
                {
                    chartView_AxisRight = value;
                    OnPropertyChanged("ChartView_AxisRight");
                }
            }
        }

        UltimateXF.Widget.Charts.Models.Component.ChartDescription chartView_DescriptionChart;
        public UltimateXF.Widget.Charts.Models.Component.ChartDescription ChartView_DescriptionChart
        {
            get
            { return chartView_DescriptionChart; }
            set
            {
                if (chartView_DescriptionChart != value)
                {
                    chartView_DescriptionChart = value;
                    OnPropertyChanged("ChartView_DescriptionChart");
                }
            }
        }

        UltimateXF.Widget.Charts.Models.Legend.LegendXF chartView_Legend;
        public UltimateXF.Widget.Charts.Models.Legend.LegendXF ChartView_Legend
        {
            get
            { return chartView_Legend; }
            set
            {
                if (chartView_Legend != value)
                {
                    chartView_Legend = value;
                    OnPropertyChanged("ChartView_Legend");
                }
            }
        }

        UltimateXF.Widget.Charts.Models.LineChart.LineChartData chartView_LineChartData;
        /// <summary>
        /// This class never assigns the line data itself, so it is set from outside. Besides its
        /// own name, the setter raises "No_Stats_For_Date_Visible" so views bound to that flag
        /// re-read it at the same time.
        /// </summary>
        public UltimateXF.Widget.Charts.Models.LineChart.LineChartData ChartView_LineChartData
        {
            get
            { return chartView_LineChartData; }
            set
            {
                if (chartView_LineChartData != value)
                {
                    chartView_LineChartData = value;
                    OnPropertyChanged("ChartView_LineChartData");
                    OnPropertyChanged("No_Stats_For_Date_Visible");
                    OnPropertyChanged("ChartView_LineChartData");
                }
            }
        }

        // Main_Weight_Block
        bool all_Details_Box_Visible = true;
        /// <summary>
        /// Starts true. The constructor's Weight_Charts_Check sets it false when the chart list is
        /// empty, which raises a change.
        /// </summary>
        public bool All_Details_Box_Visible
        {
            get
            { return all_Details_Box_Visible; }
            set
            {
                if (all_Details_Box_Visible != value)
                {
                    all_Details_Box_Visible = value;
                    OnPropertyChanged("All_Details_Box_Visible");
                }
            }
        }

        // Stats_Block
        bool stat_Block_Visible;
        public bool Stat_Block_Visible
        {
            get
            { return stat_Block_Visible; }
            set
            {
                if (stat_Block_Visible != value)
                {
                    stat_Block_Visible = value;
                    OnPropertyChanged("Stat_Block_Visible");
                }
            }
        }

        // =====
        //STATS
        // =====

        string person_Weight_Last = "";
        /// <summary>
        /// The string fields start as "" rather than null, so bound labels show empty text until
        /// Person_Check copies real values.
        /// </summary>
        public string Person_Weight_Last
        {
            get
            { return person_Weight_Last; }
            set
            {
                if (person_Weight_Last != value)
                {
                    person_Weight_Last = value;
                    OnPropertyChanged("Person_Weight_Last");
                }
            }
        }

        string person_BMI_Last = "";
        public string Person_BMI_Last
        {
            get
            { return person_BMI_Last; }
            set
            {
                if (person_BMI_Last != value)
                {
                    person_BMI_Last = value;
                    OnPropertyChanged("Person_BMI_Last");
                }
            }
        }

        /// <summary>
        /// Computed on every read, with no backing field, and no change is raised for it in this
        /// class. The stored first-start time is compared with the current time by CoreClock in UTC
        /// format. The day count is then placed into the translated format string, so a difference
        /// of 12 becomes "12" at its {0} placeholder.
        /// </summary>
        public string Days_Till_Start
        {
            get
            {
                DateTime first_Start_DateTime = CoreRun.Get<DateTime>("First_Start_DateTime");
                int days_Diffs = CoreClock.getDaysDiffs(first_Start_DateTime, CoreClock.Clock_Format_UTC);

                var days_String = Translator.Instance["Days_Till_Start"];
                return string.Format(days_String, days_Diffs.ToString());
            }

        }

        /// <summary>
        /// Driven by whether the copied last-weight diff has any non-whitespace text.
        /// </summary>
        bool person_Weight_Last_Visible;
        public bool Person_Weight_Last_Visible
        {
            get
            { return person_Weight_Last_Visible; }
            set
            {
                if (person_Weight_Last_Visible != value)
                {
                    person_Weight_Last_Visible = value;
                    OnPropertyChanged("Person_Weight_Last_Visible");
                }
            }
        }

        string person_Weight_Last_Diff_Date_Nice = "";
        public string Person_Weight_Last_Diff_Date_Nice
        {
            get
            { return person_Weight_Last_Diff_Date_Nice; }
            set
            {
                if (person_Weight_Last_Diff_Date_Nice != value)
                {
                    person_Weight_Last_Diff_Date_Nice = value;
                    OnPropertyChanged("Person_Weight_Last_Diff_Date_Nice");
                }
            }
        }

        string person_Weight_Last_Diff = "";
        public string Person_Weight_Last_Diff
        {
            get
            { return person_Weight_Last_Diff; }
            set
            {
                if (person_Weight_Last_Diff != value)
                {
                    person_Weight_Last_Diff = value;
                    OnPropertyChanged("Person_Weight_Last_Diff");
                }
            }
        }

        /// <summary>
        /// This initializer reads Application.Current.Resources, so an instance can only be created
        /// once the application exists and has a "colorGreen" resource; otherwise construction
        /// throws.
        /// </summary>
        Color person_Weight_Last_Diff_TextColor = (Color)Xamarin.Forms.Application.Current.Resources["colorGreen"];
        public Color Person_Weight_Last_Diff_TextColor
        {
            get
            { return person_Weight_Last_Diff_TextColor; }
            set
            {
                if (person_Weight_Last_Diff_TextColor != value)
                {
                    person_Weight_Last_Diff_TextColor = value;
                    OnPropertyChanged("Person_Weight_Last_Diff_TextColor");
                }
            }
        }

        // ==================================
        // TARGET WEIGHT
        // ==================================

        bool person_Target_Weight_Visible = true; // default
        /// <summary>
        /// Defaults to true. With no selected person Person_Check returns early, so it stays true.
        /// </summary>
        public bool Person_Target_Weight_Visible
        {
            get
            { return person_Target_Weight_Visible; }
            set
            {
                if (person_Target_Weight_Visible != value)
                {
                    person_Target_Weight_Visible = value;
                    OnPropertyChanged("Person_Target_Weight_Visible");
                }
            }
        }

        string person_Target_Weight = "";
        public string Person_Target_Weight
        {
            get
            { return person_Target_Weight; }
            set
            {
                if (person_Target_Weight != value)
                {
                    person_Target_Weight = value;
                    OnPropertyChanged("Person_Target_Weight");
                }
            }
        }

        string person_Target = "";
        public string Person_Target
        {
            get
            { return person_Target; }
            set
            {
                if (person_Target != value)
                {
                    person_Target = value;
                    OnPropertyChanged("Person_Target");
                }
            }
        }

        string person_Target_Weight_Diff = "";
        public string Person_Target_Weight_Diff
        {
            get
            { return person_Target_Weight_Diff; }
            set
            {
                if (person_Target_Weight_Diff != value)
                {
                    person_Target_Weight_Diff = value;
                    OnPropertyChanged("Person_Target_Weight_Diff");
                }
            }
        }

        /// <summary>
        /// Starts green, like the last-weight diff color, until Person_Check applies the
        /// exact-"Red" rule.
        /// </summary>
        Color person_Target_Weight_Diff_TextColor = (Color)Xamarin.Forms.Application.Current.Resources["colorGreen"];
        public Color Person_Target_Weight_Diff_TextColor
        {
            get
            { return person_Target_Weight_Diff_TextColor; }
            set
            {
                if (person_Target_Weight_Diff_TextColor != value)
                {
                    person_Target_Weight_Diff_TextColor = value;
                    OnPropertyChanged("Person_Target_Weight_Diff_TextColor");
                }
            }
        }
    }
}
