/*
 * Shows a line chart of a person's weight or BMI history, with an optional target-weight line, on
 * a page whose binding context is the weight-stats page model. The constructor subscribes to
 * change events from the core settings view model and from that page model, then builds the chart
 * once. Each later event, and the target-weight checkbox, calls the static Refresh_Stats again.
 * Refresh_Stats reads its series and labels from the global page model and puts the finished axis
 * and chart data on the weight-stats page model.
 */
using PrivaLix;
using PrivaLix.debug;
using ELRITO.ic_helper;
using ELRITO.ic_pagemodel;
using ELRITO.ic_viewmodel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using UltimateXF.Core;
using UltimateXF.Widget.Charts.Models.LineChart;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ELRITO.ic_page {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageWeight_Stats : ContentPage {

        /// <summary>
        /// Refresh_Stats runs before BindingContext is set, so the page model already holds chart
        /// data and axis settings when the page binds to it.
        /// </summary>
        public pageWeight_Stats() {
            CoreLog.debug("pageWeight_Stats start");
            InitializeComponent();
            CoreViewmodel.CoreRun_Instance.PropertyChanged += Edit_Settings_PropertyChanged;
            Pagemodel_Holder.Pagemodel_Weight_Stats_Instance.PropertyChanged += Pagemodel_Instance_PropertyChanged;
            Refresh_Stats();
            this.BindingContext = Pagemodel_Holder.Pagemodel_Weight_Stats_Instance;
        }

        protected override void OnDisappearing() {
            base.OnDisappearing();
        }

        /// <summary>
        /// Only a change to Person_Show_Target_Weight matters here. It rebuilds the chart so the
        /// target line is added or dropped, then notifies the main page model. Errors are sent to
        /// SentryException rather than left to escape the async void handler.
        /// </summary>
        private async void Edit_Settings_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            try {
                CoreLog.debug("pageWeight_Stats Edit_Settings_PropertyChanged " + e.PropertyName);
                if (e.PropertyName == "Person_Show_Target_Weight") {
                    Refresh_Stats();
                    Pagemodel_Holder.Pagemodel_Main_Instance.Target_Weight_Changed();
                }
            } catch (Exception err) {
                CoreExceptionHandler.SentryException(err);
            }
        }

        /// <summary>
        /// A new Person_Now only calls App.Refresh_Stat_List and does not redraw. A Weight_Charts
        /// change rebuilds the chart from the current lists.
        /// </summary>
        private async void Pagemodel_Instance_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            try {
                CoreLog.debug("pageWeight_Stats Main_Instance_PropertyChanged " + e.PropertyName);
                switch (e.PropertyName) {
                    case "Person_Now":
                        App.Refresh_Stat_List();
                        break;
                    case "Weight_Charts":
                        Refresh_Stats();
                        break;
                }
            } catch (Exception err) {
                CoreExceptionHandler.SentryException(err);
            }
        }

        /// <summary>
        /// Does nothing when no person is selected or the weight list is empty, so any earlier
        /// chart data on the page model stays. The empty check and the sizing rules below use the
        /// weight list's count even when the BMI list is plotted.
        /// </summary>
        private static void Refresh_Stats() {
            try {
                CoreLog.debug("pageWeight_Stats Refresh_Stats start");
                if (Pagemodel_Holder.Pagemodel_Weight_Stats_Instance.Person_Now != null) {
                    viewmodelPerson_List_Row vm_person = Pagemodel_Holder.Pagemodel_Weight_Stats_Instance.Person_Now;
                    if (Pagemodel_Holder.Pagemodel_Global_Instance.Weight_Stats_Weight_List.Count > 0) {
                        CoreLog.debug("pageWeight_Stats Refresh_Stats end while 2");
                        List<UltimateXF.Widget.Charts.Models.LineChart.ILineDataSetXF> IDataSet_List = new List<UltimateXF.Widget.Charts.Models.LineChart.ILineDataSetXF>();

                        LineDataSetXF chartDataSet = null;
                        // Weight
                        if (CoreRun.Get<string>("WeightStatsSelectedField", null) == "UserWeightInKG") {
                            chartDataSet = new LineDataSetXF(Pagemodel_Holder.Pagemodel_Global_Instance.Weight_Stats_Weight_List, "") {
                                DrawCircleHole = false, //Full
                                DrawValues = false,
                                DrawCircles = false, // Circles
                                CircleRadius = 1.5f,
                                CircleColors = new List<Color> { (Color)Application.Current.Resources["colorRed"] },
                                FillAlpha = 0.2f, // Fill Alpha
                                LineWidth = 2f, // Line Width
                                Colors = new List<Color> { (Color)Application.Current.Resources["colorRed"] }, //Color
                                CubicIntensity = 10, // Cubic Level
                            };
                            // BMI
                        } else {
                            chartDataSet = new LineDataSetXF(Pagemodel_Holder.Pagemodel_Global_Instance.Weight_Stats_BMI_List, "") {
                                DrawCircleHole = false, //Full
                                DrawValues = false,
                                DrawCircles = false, // Circles
                                CircleRadius = 1.5f,
                                CircleColors = new List<Color> { (Color)Application.Current.Resources["colorRed"] },
                                FillAlpha = 0.2f, // Fill Alpha
                                LineWidth = 2f, // Line Width
                                Colors = new List<Color> { (Color)Application.Current.Resources["colorRed"] }, //Color
                                CubicIntensity = 10, // Cubic Level
                            };
                        }
                        // Line width depends on the number of weight points. For example, 60
                        // points give width 3 and radius 4, 120 points give width 2 and radius 2,
                        // and 200 points give width 2. DrawCircles starts false and is only turned
                        // on below, so a radius only shows when there is a single point.
                        if (Pagemodel_Holder.Pagemodel_Global_Instance.Weight_Stats_Weight_List.Count <= 180) {
                            if (Pagemodel_Holder.Pagemodel_Global_Instance.Weight_Stats_Weight_List.Count <= 90) {
                                chartDataSet.LineWidth = 3f; // Line Width
                                chartDataSet.CircleRadius = 4f;
                            } else {
                                chartDataSet.LineWidth = 2f; // Line Width
                                chartDataSet.CircleRadius = 2f;
                            }
                        } else {
                            chartDataSet.LineWidth = 2f; // Line Width
                            chartDataSet.DrawCircles = false;
                        }
                        // A series with one point has no segment to draw, so a circle is the only
                        // visible mark. With one point and the 90-point branch above, that circle
                        // has radius 4.
                        if(Pagemodel_Holder.Pagemodel_Global_Instance.Weight_Stats_Weight_List.Count == 1) {
                            chartDataSet.DrawCircles = true;
                        }
                        IDataSet_List.Add(chartDataSet);
                        // 目標体重
                        if (CoreRun.Get<bool>("Person_Show_Target_Weight") && vm_person.Person_Target_Weight_Exist && CoreRun.Get<string>("WeightStatsSelectedField") != "UserBMI") {
                            LineDataSetXF chartDataSet2 = new LineDataSetXF(Pagemodel_Holder.Pagemodel_Global_Instance.Weight_Stats_Target_Weight_List, "") {
                                DrawCircles = false,
                                DrawValues = false,
                                CircleRadius = 1.5f,
                                CircleColors = new List<Color> { (Color)Application.Current.Resources["AppHighlight"] },
                                FillAlpha = 0.2f, // Fill Alpha
                                LineWidth = 1f, // Line Width
                                Colors = new List<Color> { (Color)Application.Current.Resources["AppHighlight"] }, //Color
                                CubicIntensity = 10, // Cubic Level
                                Mode = UltimateXF.Widget.Charts.Models.LineDataSetMode.HORIZONTAL_BEZIER,
                            };
                            IDataSet_List.Add(chartDataSet2);
                        }
                        // Places the x-axis labels at the top and forces four labels. Its
                        // formatter is built from Weight_Stats_Label_List, which supplies the
                        // label text for that axis.
                        Pagemodel_Holder.Pagemodel_Weight_Stats_Instance.ChartView_XAxis = new UltimateXF.Widget.Charts.Models.Component.XAxisConfig() {
                            XAXISPosition = UltimateXF.Widget.Charts.Models.XAXISPosition.TOP,
                            LabelCount = 4,
                            ForceLabels = true,
                            AxisValueFormatter = new CustomXAxisValueFormatter(Pagemodel_Holder.Pagemodel_Global_Instance.Weight_Stats_Label_List)
                        };
                        // The chart data lists the main series first and the target line, when
                        // present, second.
                        Pagemodel_Holder.Pagemodel_Weight_Stats_Instance.ChartView_LineChartData = new LineChartData(IDataSet_List);
                    }
                }
            } catch (Exception err) {
                CoreExceptionHandler.SentryException(err);
            }
        }
        #region Check
        /// <summary>
        /// Stores the checkbox state on the core settings view model, then rebuilds the chart
        /// directly so the target line follows the box.
        /// </summary>
        private void Target_Weight_Box_Check_CheckedChanged(object sender, CheckedChangedEventArgs e) {
            if (e.Value) {
                CoreViewmodel.CoreRun_Instance.App_Cache_Data_Person_Show_Target_Weight = true;
            } else {
                CoreViewmodel.CoreRun_Instance.App_Cache_Data_Person_Show_Target_Weight = false;
            }
            Refresh_Stats();
        }
        #endregion
    }
}
