/*
 * Builds the main page's weight chart and controls its ad banner and toolbar. The constructor sets
 * up the layout and ads, then calls Refresh_Stats, which turns the global pagemodel's weight,
 * target-weight and label lists into line datasets and an X-axis setup stored on the main
 * pagemodel the page binds to. Property changes on CoreRun_Instance and on the main pagemodel
 * rebuild the chart through the same method. On each appearance the page opens either a
 * height-check layer or the general layer manager, never both. The static fields expose the most
 * recently built page and its layouts.
 */
using PrivaLix;
using PrivaLix.debug;
using PrivaLix.helper;
using ELRITO.ic_helper;
using ELRITO.ic_layer;
using ELRITO.ic_pagemodel;
using Plugin.Iconize;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using UltimateXF.Widget.Charts.Models;
using UltimateXF.Widget.Charts.Models.Component;
using UltimateXF.Widget.Charts.Models.LineChart;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ELRITO.ic_page
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageMain : ContentPage
    {
        /// <summary>
        /// Each construction of the page overwrites these static references, so they point at the
        /// latest instance.
        /// </summary>
        public static pageMain thisMain;
        public static Grid Grid_Layout;
        public static StackLayout Banner_Layout;

        public pageMain()
        {
            CorePerformance.Track("pageMain", true);

            try
            {
                CoreLog.debug("pageMain onCreate start");

                InitializeComponent();

                // Removing the first row definition moves the following rows up by one, and the
                // banner is then set explicitly to row 1.
                if (Device.RuntimePlatform != Device.Android && Device.RuntimePlatform != Device.iOS)
                {
                    Main_Grid.RowDefinitions.RemoveAt(0);
                    Grid.SetRow(AdBannerLayout, 1);
                }

                thisMain = this;

                // Runs before BindingContext is assigned; it writes its chart data straight onto
                // Pagemodel_Main_Instance, so the bindings find it once the context is set.
                Refresh_Stats();

                Grid_Layout = Main_Grid;

                Banner_Layout = AdBannerLayout;

                // The HideAds result decides between hiding all ads here and building the banner
                // through CoreAds_Check below.
                if (NoAdsView.HideAds())
                {
                    DependencyService.Get<PrivaLix.interfaces.IPage_Manager>().Hide_All_Ads(false);
                }

                if (NoAdsView.HideToolbarAndMenu())
                {
                    thisMain.ToolbarItems.Clear();
                }

                if (!NoAdsView.HideAds())
                {
                    CoreAds_Check();
                }

                BindingContext = Pagemodel_Holder.Pagemodel_Main_Instance;

                // From here on, the handlers below rebuild the chart when these two objects report
                // property changes.
                CoreViewmodel.CoreRun_Instance.PropertyChanged += Edit_Settings_PropertyChanged;

                Pagemodel_Holder.Pagemodel_Main_Instance.PropertyChanged += Pagemodel_Instance_PropertyChanged;
            }
            catch (Exception ex)
            {
                PrivaLix.debug.CoreExceptionHandler.SentryException(ex);
            }

            // Sits outside the try block, so the performance track opened at the start is closed
            // even when construction throws.
            CorePerformance.Track("pageMain", false);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            bool Layer_Check = false;

            // The check needs at least one person and 90 or more days since the last stored check
            // time. For example, a check 100 days ago with two people listed opens the layer; 30
            // days ago does not.
            if (Pagemodel_Holder.Pagemodel_Global_Instance.Person_List_OC.Count > 0 && CoreClock.getDaysDiffs(CoreRun.Get<DateTime>("Layer_Height_Check_Last_DateTime", null, false), CoreClock.Clock_Format_UTC) >= 90)
            {
                Layer_Check = true;

                MainThread.BeginInvokeOnMainThread(() =>
                {
                    layerHeight_Check layerHeight_Check = new layerHeight_Check();

                    CoreViewmodel.CoreLayerNavigation_Instance.Open(layerHeight_Check);
                });
            }

            // Layer_Check keeps the layer manager from starting on an appearance that already
            // queued the height-check layer.
            if (!Layer_Check)
            {
                new PrivaLix.manager.CoreLayer_Manager()
                {
                    Layer_Rating_Show = true,
                    Layer_User_Reg_Show = true,
                    Layer_Facebook_Show = true,
                    Layer_App_Recommendations_Show = true,
                    Layer_No_Ads_Show = true,
                    Layer_Interstitial_Show = true

                }.Init();
            }
        }

        private async void Pagemodel_Instance_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                CoreLog.debug("pageMain Pagemodel_Global PropertyChanged " + e.PropertyName);

                // Only "Weight_Charts" rebuilds the chart; any other property name is just logged.
                switch (e.PropertyName)
                {
                    case "Weight_Charts":
                        Refresh_Stats();
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryException(ex);
            }
        }

        private async void Edit_Settings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                CoreLog.debug("pageMain App_Cache_Data PropertyChanged " + e.PropertyName);

                // Each of these setting changes alters what the chart shows, so each one rebuilds
                // it.
                switch (e.PropertyName)
                {
                    // The chart is rebuilt after a weight edit has finished.
                    case "App_Cache_Data_Edit_Weight_Done":
                        Refresh_Stats();
                        break;
                    // The chart is rebuilt first, then the main pagemodel is told the
                    // target-weight display has changed.
                    case "Person_Show_Target_Weight":
                        Refresh_Stats();
                        Pagemodel_Holder.Pagemodel_Main_Instance.Target_Weight_Changed();
                        break;
                    case "Person_ID_Selected":
                        Refresh_Stats();
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryException(ex);
            }
        }

        /// <summary>
        /// Does nothing when there is no current person or the weight list is empty, so the
        /// previously bound chart data stays in place. Exceptions are reported and not rethrown, so
        /// callers such as event handlers and the constructor carry on.
        /// </summary>
        private static void Refresh_Stats()
        {
            CoreLog.debug("pageMain Refresh_Stats start");

            try
            {
                if (Pagemodel_Holder.Pagemodel_Main_Instance.Person_Now != null)
                {
                    ic_viewmodel.viewmodelPerson_List_Row person = Pagemodel_Holder.Pagemodel_Main_Instance.Person_Now;

                    if (Pagemodel_Holder.Pagemodel_Global_Instance.Weight_Stats_Weight_List.Count > 0)
                    {
                        CoreLog.debug("pageMain Refresh_Stats end while 2");

                        List<ILineDataSetXF> iLineData = new List<ILineDataSetXF>();

                        CoreLog.debug("pageMain Refresh_Stats end while 3");

                        // The main series takes its points from Weight_Stats_Weight_List and its
                        // line and circle colours from the "colorRed" app resource; some of these
                        // defaults are replaced below depending on the point count.
                        LineDataSetXF lineDataSet = new LineDataSetXF(Pagemodel_Holder.Pagemodel_Global_Instance.Weight_Stats_Weight_List, "")
                        {
                            DrawCircleHole = false,
                            DrawValues = false,
                            DrawCircles = false,
                            CircleRadius = 1.5f,
                            CircleColors = new List<Color>() { (Color)Application.Current.Resources["colorRed"] },
                            FillAlpha = 0.2f,
                            LineWidth = 2f,
                            Colors = new List<Color>() { (Color)Application.Current.Resources["colorRed"] },
                            CubicIntensity = 10f,
                        };

                        CoreLog.debug("pageMain Refresh_Stats end while 4");

                        // Line width and circle size drop as the point count grows. Up to 90
                        // points gives width 3 and radius 4, 91 to 180 gives width 2 and radius 2,
                        // and above 180 gives width 2 with circles off. For example, 120 points
                        // gives width 2 and radius 2.
                        if (Pagemodel_Holder.Pagemodel_Global_Instance.Weight_Stats_Weight_List.Count <= 180)
                        {
                            if (Pagemodel_Holder.Pagemodel_Global_Instance.Weight_Stats_Weight_List.Count <= 90)
                            {
                                lineDataSet.LineWidth = 3f;
                                lineDataSet.CircleRadius = 4f;
                            }
                            else
                            {
                                lineDataSet.LineWidth = 2f;
                                lineDataSet.CircleRadius = 2f;
                            }
                        }
                        else
                        {
                            lineDataSet.LineWidth = 2f;
                            lineDataSet.DrawCircles = false;
                        }

                        CoreLog.debug("pageMain Refresh_Stats end while 5");

                        // A single point forms no line segment, so circles are switched on to make
                        // it visible.
                        if (Pagemodel_Holder.Pagemodel_Global_Instance.Weight_Stats_Weight_List.Count == 1)
                        {
                            lineDataSet.DrawCircles = true;
                        }

                        iLineData.Add(lineDataSet);

                        // The target series is added only when the stored setting is on and the
                        // current person has a target weight. It is a thinner highlight-coloured
                        // line drawn in horizontal bezier mode.
                        if (CoreRun.Get<bool>("Person_Show_Target_Weight", null, false) && person.Person_Target_Weight_Exist == true)
                        {
                            LineDataSetXF lineDataSet2 = new LineDataSetXF(Pagemodel_Holder.Pagemodel_Global_Instance.Weight_Stats_Target_Weight_List, "")
                            {
                                DrawCircles = false,
                                DrawValues = false,
                                CircleRadius = 1.5f,
                                CircleColors = new List<Color>() { (Color)Application.Current.Resources["AppHighlight"] },
                                FillAlpha = 0.2f,
                                LineWidth = 1f,
                                Colors = new List<Color>() { (Color)Application.Current.Resources["AppHighlight"] },
                                CubicIntensity = 10f,
                                Mode = LineDataSetMode.HORIZONTAL_BEZIER,
                            };

                            iLineData.Add(lineDataSet2);
                        }
                        
                        CoreLog.debug("pageMain Refresh_Stats end while 6");

                        LineChartData lineChartDataTest = new LineChartData(iLineData);

                        CoreLog.debug("pageMain Refresh_Stats end while 7");

                        // Places the X-axis at the top with four forced labels, and formats them
                        // from Weight_Stats_Label_List.
                        Pagemodel_Holder.Pagemodel_Main_Instance.ChartView_XAxis = new XAxisConfig()
                        {
                            XAXISPosition = XAXISPosition.TOP,
                            LabelCount = 4,
                            ForceLabels = true,
                            AxisValueFormatter = new CustomXAxisValueFormatter(Pagemodel_Holder.Pagemodel_Global_Instance.Weight_Stats_Label_List),
                        };

                        Pagemodel_Holder.Pagemodel_Main_Instance.ChartView_LineChartData = lineChartDataTest;
                    }
                }
            }
            catch (Exception ex)
            {
                PrivaLix.debug.CoreExceptionHandler.SentryException(ex);
            }
        }

        private void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            // Only logs the current no-ads purchase state.
            CoreLog.debug("Purchase_No_Ads_State " + CoreBilling.Purchase_No_Ads());
        }

        private void ButtonWithBusyIndicator_Clicked(object sender, EventArgs e)
        {
            // Only the AddNewWeight button opens a layer; any other sender is ignored.
            if (sender == AddNewWeight)
            {
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    CoreViewmodel.CoreLayerNavigation_Instance.Open(new layerAddWeight());
                });
            }
        }

        private void Target_Weight_Box_Check_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            if (e.Value)
            {
                // Stores the checkbox state in the app cache, then rebuilds the chart directly
                // below.
                CoreViewmodel.CoreRun_Instance.App_Cache_Data_Person_Show_Target_Weight = true;
            }
            else
            {
                CoreViewmodel.CoreRun_Instance.App_Cache_Data_Person_Show_Target_Weight = false;
            }

            Refresh_Stats();
        }

        /// <summary>
        /// Builds the banner as soon as the ads system reports Initialize_Finish. If it has not
        /// finished yet, this method subscribes to its property changes and runs again from
        /// CoreAds_PropertyChanged once the flag changes.
        /// </summary>
        private void CoreAds_Check()
        {
            CoreLog.debug("pageMain CoreAds_Check");

            if (CoreAds.CoreAds_Property.Initialize_Finish)
            {
                // Removing a handler that is not subscribed has no effect, so this unsubscribes
                // safely whether or not an earlier call subscribed.
                CoreAds.CoreAds_Property.PropertyChanged -= CoreAds_PropertyChanged;

                CoreLog.debug("pageMain CoreAds_Check Initialize_Finish is true");

                // The banner is built and added to AdBannerLayout on the main thread, as every
                // change of the shown layout must be.
                Device.BeginInvokeOnMainThread(() =>
                {
                    CorePerformance.Track("pageMain CoreAds_Check Admob Banner Background", true);

                    // An IAB-sized banner with a 75-unit height request and a transparent
                    // background, aligned to the top of AdBannerLayout.
                    AdBanner AdMob_Ads_Banner = new AdBanner()
                    {
                        VerticalOptions = LayoutOptions.StartAndExpand,
                        HeightRequest = 75d,
                        BackgroundColor = Color.Transparent,
                        Size = AdBanner.Sizes.IabBanner,
                    };
                    AdBannerLayout.Children.Add(AdMob_Ads_Banner);

                    CorePerformance.Track("pageMain CoreAds_Check Admob Banner Background", false);
                });
            }
            else
            {
                CoreAds.CoreAds_Property.PropertyChanged += CoreAds_PropertyChanged;

                CoreLog.debug("pageMain CoreAds_Check Initialize_Finish is false");
            }
        }

        private void CoreAds_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                CoreLog.debug("pageMain PropertyChanged " + e.PropertyName);

                // CoreAds_Check reads the flag again, so it decides whether to build the banner or
                // keep waiting.
                if (e.PropertyName == "Initialize_Finish")
                {
                    CoreAds_Check();
                }
            }
            catch (Exception ex)
            {
                PrivaLix.debug.CoreExceptionHandler.SentryException(ex);
            }
        }
    }
}
