/*
 * Backs a weight-statistics page that shows a line chart of the shared weight entries. It lets the
 * user choose the plotted field ("UserWeightInKG" or "UserBMI") and a date range, and it exposes
 * target-weight visibility for the current person. The person list, current person and weight
 * entries are read live from the global page model in Pagemodel_Holder, and Global_PropertyChanged
 * turns that model's notifications into this model's own notifications and checks. Field and range
 * choices are persisted through CoreRun under "WeightStatsSelectedField" and
 * "WeightStatsSelectedRange". Switching either one raises the background properties of the old and
 * new buttons and calls App.Refresh_Stat_List. The constructor fills the chart axis, description
 * and legend settings before it subscribes and runs the initial checks.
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

using UltimateXF.Widget.Charts.Models.Component;
using UltimateXF.Widget.Charts.Models.Legend;
using UltimateXF.Widget.Charts.Models.Data;
using UltimateXF.Widget.Charts.Models.BarChart;
using UltimateXF.Widget.Charts.Models.LineChart;
using UltimateXF.Widget.Charts.Models;

namespace ELRITO.ic_pagemodel
{
    public class Pagemodel_Weight_Stats
        : INotifyPropertyChanged
    {
        /// <summary>
        /// Raises PropertyChanged only when a handler is attached, after logging the name. Setters
        /// call it only on a real change, while the helper methods call it directly to force
        /// bindings to re-read computed properties.
        /// </summary>
        void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                CoreLog.debug("Pagemodel_Weight_Stats OnPropertyChanged " + propertyName,false);
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Dispatches on the global model's property name. A new person list re-raises
        /// Person_List_OC and recomputes the frame and picker flags. A new current person re-raises
        /// Person_Now and Person_Target_Weight_Visible, which depends on it. A new
        /// Weight_Stats_Label_List re-evaluates the chart flags. Other names are ignored, and
        /// exceptions go to CoreExceptionHandler.SentryException rather than escaping the event
        /// handler.
        /// </summary>
        async void Global_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                CoreLog.debug("Pagemodel_Weight_Stats Global_PropertyChanged " + e.PropertyName,false);

                if (e.PropertyName == "Person_List_OC")
                {
                    OnPropertyChanged("Person_List_OC");

                    Person_List_OC_Check();
                }
                else if (e.PropertyName == "Person_Now")
                {
                    OnPropertyChanged("Person_Now");
                    OnPropertyChanged("Person_Target_Weight_Visible");
                }
                else if (e.PropertyName == "Weight_Stats_Label_List")
                {
                    Weight_Charts_Check();
                }
            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryException(ex);
            }
        }
        public Pagemodel_Weight_Stats()
        {
            // The X axis is placed at the top with LabelCount 4 and ForceLabels set.
            chartView_XAxis = new XAxisConfig
            {
                XAXISPosition = XAXISPosition.TOP,
                LabelCount = 4,
                ForceLabels = true
            };

            // Only the left Y axis is enabled, drawing dark-gray grid lines behind the data; the
            // right axis is disabled, so values are labelled on one side.
            chartView_AxisLeft =
                new YAxisConfig
                {
                    GridColor = Color.DarkGray,
                    DrawGridLinesBehindData = true,
                    Enabled = true
                };

            chartView_AxisRight =
                new YAxisConfig
                {
                    DrawGridLinesBehindData = false,
                    Enabled = false 
                };

            // An empty description text and a disabled legend leave the single line chart without
            // extra captions.
            chartView_DescriptionChart = new ChartDescription
            {
                Text = string.Empty
            };

            chartView_Legend = new LegendXF
            {
                Enabled = false
            };

            // The chart settings above are written to fields directly, so no notifications fire
            // during construction. The subscription and the two checks then set the initial
            // visibility from the current global state.
            ELRITO.ic_pagemodel.Pagemodel_Holder.Pagemodel_Global_Instance.PropertyChanged += Global_PropertyChanged;

            Person_List_OC_Check();
            Weight_Charts_Check();
        }

        /// <summary>
        /// Keeps the "no person added" frame and the person picker as opposites: a Count of 0 shows
        /// the frame, and any positive count shows the picker.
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
        /// An empty weight list shows the "no stats" hint and hides the chart; the range buttons
        /// stay. Weight_Charts is raised every time, even when no flag changed, so any binding on
        /// it re-reads.
        /// </summary>
        public void Weight_Charts_Check()
        {
            // Chart and stat block always share one state, and the hint takes the opposite; for
            // example, 12 entries show chart and stats, 0 entries show only the hint.
            if (Weight_Stats_Weight_List.Count > 0)
            {
                No_Stats_For_Date_Visible = false;
                ChartView_Visible = true;
                Stat_Block_Visible = true;
            }
            else
            {
                No_Stats_For_Date_Visible = true;
                ChartView_Visible = false;
                Stat_Block_Visible = false;
            }
            //propertychange
            OnPropertyChanged("Weight_Charts");
        }
        /// <summary>
        /// Forces bindings to re-read Target_Weight_Box_Check, which has no backing field and reads
        /// the saved setting on each access.
        /// </summary>
        public void Target_Weight_Changed()
        {
            //propertychange
            OnPropertyChanged("Target_Weight_Box_Check");
        }
        /// <summary>
        /// Reads and writes go to the global model, and a null value is dropped so the shared
        /// selection stays unchanged. Bindings learn of a change through Global_PropertyChanged,
        /// not from this setter.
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
        public ObservableCollection<viewmodelPerson_List_Row> Person_List_OC
        {
            get
            {
                return ELRITO.ic_pagemodel.Pagemodel_Holder.Pagemodel_Global_Instance.Person_List_OC;
            }
        }
        /// <summary>
        /// Derived on each read: false when there is no current person or when the stored field is
        /// "UserBMI"; otherwise it follows Person_Target_Weight_Exist. For example, the field
        /// "UserWeightInKG" with a person whose target exists gives true, while switching to
        /// "UserBMI" gives false for the same person. Changes of the field or the person re-raise
        /// this name explicitly.
        /// </summary>
        public bool Person_Target_Weight_Visible
        {
            get
            {
                if (Person_Now == null )
                {
                    return false;
                }
                string Target_Field = CoreRun.Get<string>("WeightStatsSelectedField");
                if ( Target_Field == "UserBMI")
                {
                    return false;
                }
                else
                {
                    if (Person_Now.Person_Target_Weight_Exist == true)
                    {
                        return true;
                    }
                }
                return false;
            }
        }
        /// <summary>
        /// Reads the saved "Person_Show_Target_Weight" flag on each access; Target_Weight_Changed
        /// raises its notification.
        /// </summary>
        public bool Target_Weight_Box_Check
        {
            get
            {
                return CoreRun.Get<bool>("Person_Show_Target_Weight");
            }
        }
        /// <summary>
        /// Persists the chosen plotted field and refreshes the buttons by building property names
        /// from the old and new values. For example, going from "UserWeightInKG" to "UserBMI"
        /// raises Change_Stats_To_Button_UserWeightInKG_Background and
        /// Change_Stats_To_Button_UserBMI_Background. It then raises Person_Target_Weight_Visible,
        /// because BMI hides the target, and calls App.Refresh_Stat_List. Choosing the
        /// already-selected field does nothing, so no refresh runs.
        /// </summary>
        private void Change_Stats_Field_To_Button_Command(string Value)
        {
            string Previous_Value = CoreRun.Get<string>("WeightStatsSelectedField");
            if ( Previous_Value != Value )
            {
                CoreRun.Save<string>("WeightStatsSelectedField", Value);
                OnPropertyChanged("Change_Stats_To_Button_" + Previous_Value + "_Background");
                OnPropertyChanged("Change_Stats_To_Button_" + Value + "_Background");
                OnPropertyChanged("Person_Target_Weight_Visible");
                App.Refresh_Stat_List();
            }
        }

        /// <summary>
        /// Uses the "AppHighlight" resource while "UserWeightInKG" is the stored field and
        /// "ButtonBackground" otherwise; both resources must hold Color values for the casts. The
        /// property name must match the string built in Change_Stats_Field_To_Button_Command.
        /// </summary>
        public Color Change_Stats_To_Button_UserWeightInKG_Background
        {
            get
            {
                if (CoreRun.Get<string>("WeightStatsSelectedField") == "UserWeightInKG")
                {
                    return (Color)Xamarin.Forms.Application.Current.Resources["AppHighlight"];
                }
                return (Color)Application.Current.Resources["ButtonBackground"];
            }
        }
        /// <summary>
        /// Each read returns a new Command bound to the fixed field value.
        /// </summary>
        public ICommand Change_Stats_To_Button_UserWeightInKG_Command
        {
            get
            {
                return new Command(() =>
                {
                    Change_Stats_Field_To_Button_Command("UserWeightInKG");
                }
                );
            }
        }
        /// <summary>
        /// Same highlight rule as the kg button, keyed on "UserBMI".
        /// </summary>
        public Color Change_Stats_To_Button_UserBMI_Background
        {
            get
            {
                if (CoreRun.Get<string>("WeightStatsSelectedField") == "UserBMI")
                {
                    return (Color)Xamarin.Forms.Application.Current.Resources["AppHighlight"];
                }
                return (Color)Application.Current.Resources["ButtonBackground"];
            }
        }
        public ICommand Change_Stats_To_Button_UserBMI_Command
        {
            get
            {
                return new Command(() =>
                {
                    Change_Stats_Field_To_Button_Command("UserBMI");
                }
                );
            }
        }

        /// <summary>
        /// Handles the range switch, following the same pattern as Change_Stats_Field_To_Button_Command
        /// but with "WeightStatsSelectedRange". The range values "2W", "4W", "3M", "12M" and "All"
        /// must match the names of the background properties below.
        /// </summary>
        private void Change_Stats_To_Button_Command(string Value)
        {
            string Previous_Value = CoreRun.Get<string>("WeightStatsSelectedRange");
            if ( Previous_Value != Value )
            {
                CoreRun.Save<string>("WeightStatsSelectedRange", Value);
                // When no range was stored yet, the null previous value concatenates as an empty
                // string. The first name raised is then "Change_Stats_To_Button__Background",
                // which matches no property, so only the new button refreshes.
                OnPropertyChanged("Change_Stats_To_Button_" + Previous_Value + "_Background");
                OnPropertyChanged("Change_Stats_To_Button_" + Value + "_Background");
                App.Refresh_Stat_List();
            }
        }
        /// <summary>
        /// Highlighted while the stored range is "2W". The other range buttons use the same rule
        /// with their own values, so at most one range button shows "AppHighlight" at a time.
        /// </summary>
        public Color Change_Stats_To_Button_2W_Background
        {
            get
            {
                if (CoreRun.Get<string>("WeightStatsSelectedRange") == "2W")
                {
                    return (Color)Xamarin.Forms.Application.Current.Resources["AppHighlight"];
                }
                return (Color)Application.Current.Resources["ButtonBackground"];
            }
        }
        public ICommand Change_Stats_To_Button_2W_Command
        {
            get
            {
                return new Command(() =>
                {
                    Change_Stats_To_Button_Command("2W");
                }
                );
            }
        }
        public Color Change_Stats_To_Button_4W_Background
        {
            get
            {
                if (CoreRun.Get<string>("WeightStatsSelectedRange") == "4W")
                {
                    return (Color)Xamarin.Forms.Application.Current.Resources["AppHighlight"];
                }
                return (Color)Application.Current.Resources["ButtonBackground"];
            }
        }
        public ICommand Change_Stats_To_Button_4W_Command
        {
            get
            {
                return new Command(() =>
                {
                    Change_Stats_To_Button_Command("4W");
                }
                );
            }
        }
        public Color Change_Stats_To_Button_3M_Background
        {
            get
            {
                if (CoreRun.Get<string>("WeightStatsSelectedRange") == "3M")
                {
                    return (Color)Xamarin.Forms.Application.Current.Resources["AppHighlight"];
                }
                return (Color)Application.Current.Resources["ButtonBackground"];
            }
        }
        public ICommand Change_Stats_To_Button_3M_Command
        {
            get
            {
                return new Command(() =>
                {
                    Change_Stats_To_Button_Command("3M");
                }
                );
            }
        }
        public Color Change_Stats_To_Button_12M_Background
        {
            get
            {
                if (CoreRun.Get<string>("WeightStatsSelectedRange") == "12M")
                {
                    return (Color)Xamarin.Forms.Application.Current.Resources["AppHighlight"];
                }
                return (Color)Application.Current.Resources["ButtonBackground"];
            }
        }
        public ICommand Change_Stats_To_Button_12M_Command
        {
            get
            {
                return new Command(() =>
                {
                    Change_Stats_To_Button_Command("12M");
                }
                );
            }
        }
        public Color Change_Stats_To_Button_All_Background
        {
            get
            {
                if (CoreRun.Get<string>("WeightStatsSelectedRange") == "All")
                {
                    return (Color)Xamarin.Forms.Application.Current.Resources["AppHighlight"];
                }
                return (Color)Application.Current.Resources["ButtonBackground"];
            }
        }
        public ICommand Change_Stats_To_Button_All_Command
        {
            get
            {
                return new Command(() =>
                {
                    Change_Stats_To_Button_Command("All");
                }
                );
            }
        }

        /// <summary>
        /// Live view of the global model's entry list. This class never raises a notification under
        /// this name; bindings on the chart refresh through the "Weight_Charts" notification raised
        /// by Weight_Charts_Check.
        /// </summary>
        public List<EntryChart> Weight_Stats_Weight_List
        {
            get
            {
                return Pagemodel_Holder.Pagemodel_Global_Instance.Weight_Stats_Weight_List;
            }
        }


        /// <summary>
        /// Within this class it is set only by Weight_Charts_Check, always as the opposite of
        /// ChartView_Visible.
        /// </summary>
        private bool no_Stats_For_Date_Visible = false;
        public bool No_Stats_For_Date_Visible
        {
            get
            {
                return this.no_Stats_For_Date_Visible;
            }
            set
            {
                if (this.no_Stats_For_Date_Visible != value)
                {
                    this.no_Stats_For_Date_Visible = value;
                    OnPropertyChanged("No_Stats_For_Date_Visible");
                }
            }
        }
        private bool chartView_Visible = false;
        public bool ChartView_Visible
        {
            get
            {
                return this.chartView_Visible;
            }
            set
            {
                if (this.chartView_Visible != value)
                {
                    this.chartView_Visible = value;
                    OnPropertyChanged("ChartView_Visible");
                }
            }
        }
        /// <summary>
        /// The axis, description and legend setters compare references, so editing a member of the
        /// existing config object raises nothing; only assigning a new object notifies bindings.
        /// </summary>
        private XAxisConfig chartView_XAxis;
        public XAxisConfig ChartView_XAxis
        {
            get
            {
                return this.chartView_XAxis;
            }
            set
            {
                if (this.chartView_XAxis != value)
                {
                    this.chartView_XAxis = value;
                    OnPropertyChanged("ChartView_XAxis");
                }
            }
        }
        private YAxisConfig chartView_AxisLeft;
        public YAxisConfig ChartView_AxisLeft
        {
            get
            {
                return this.chartView_AxisLeft;
            }
            set
            {
                if (this.chartView_AxisLeft != value)
                {
                    this.chartView_AxisLeft = value;
                    OnPropertyChanged("ChartView_AxisLeft");
                }
            }
        }

        private YAxisConfig chartView_AxisRight;
        public YAxisConfig ChartView_AxisRight
        {
            get
            {
                return chartView_AxisRight;
            }
            set
            {
                if (chartView_AxisRight != value)
                {
                    chartView_AxisRight = value;
                    OnPropertyChanged("ChartView_AxisRight");
                }
            }
        }
        private ChartDescription chartView_DescriptionChart;
        public ChartDescription ChartView_DescriptionChart
        {
            get
            {
                return this.chartView_DescriptionChart;
            }
            set
            {
                if (this.chartView_DescriptionChart != value)
                {
                    this.chartView_DescriptionChart = value;
                    OnPropertyChanged("ChartView_DescriptionChart");
                }
            }
        }
        private LegendXF chartView_Legend;
        public LegendXF ChartView_Legend
        {
            get
            {
                return this.chartView_Legend;
            }
            set
            {
                if (this.chartView_Legend != value)
                {
                    this.chartView_Legend = value;
                    OnPropertyChanged("ChartView_Legend");
                }
            }
        }

        /// <summary>
        /// Replacing the chart data also raises No_Stats_For_Date_Visible, so bindings on the hint
        /// re-read together with the new data.
        /// </summary>
        private LineChartData chartView_LineChartData;
        public LineChartData ChartView_LineChartData
        {
            get
            {
                return this.chartView_LineChartData;
            }

            set
            {                
                if(this.chartView_LineChartData != value)
                {
                    this.chartView_LineChartData=value;
                    OnPropertyChanged("ChartView_LineChartData");
                    OnPropertyChanged("No_Stats_For_Date_Visible");
                    OnPropertyChanged("ChartView_LineChartData");
                }
            }
        }

        /// <summary>
        /// Toggled together with ChartView_Visible in Weight_Charts_Check, so there the stat block
        /// is never shown without the chart.
        /// </summary>
        private bool stat_Block_Visible = false;
        public bool Stat_Block_Visible
        {
            get
            {
                return this.stat_Block_Visible;
            }
            set
            {
                if (this.stat_Block_Visible != value)
                {
                    this.stat_Block_Visible = value;
                    OnPropertyChanged("Stat_Block_Visible");
                }
            }
        }
    }
}
