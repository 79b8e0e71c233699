/*
 * Provides a BMI calculator page that reads age, sex, height and weight from entries and unit
 * pickers, and shows the BMI, its category and a banded range table. The constructor fills the
 * pickers, wires their change handlers and the sex icon taps, restores saved input with
 * Prefilled_View, then calls Refresh_View to show the matching unit rows and Calculate_BMI for a
 * first result. Calculate_BMI is the single path that turns input into output: it parses through
 * classWeightPlain, saves the input back to preferences when parsing succeeds, and fills the
 * labels from classBMI. PrefillRunning is shared state that silences Calculate_BMI while values
 * are being restored. Ads are either hidden at once or a banner is added when the ad layer reports
 * it has finished initializing.
 */
namespace ELRITO.ic_page {
    using System;
    using Xamarin.Forms;
    using Plugin.Iconize;
    using Xamarin.Forms.Xaml;
    using PrivaLix;
    using PrivaLix.debug;
    using PrivaLix.interfaces;
    using PrivaLix.helper;
    using ELRITO.ic_viewmodel;
    using ELRITO.ic_class;
    using Xamarin.Essentials;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Threading.Tasks;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageBMI_Calculator : ContentPage {
        #region - set properties -
        /// <summary>
        /// Holds the selected sex as "m" or "w". Every check compares against "w", so any other
        /// restored value is treated like "m" when icons are coloured.
        /// </summary>
        private string UserSexGlobal = "m";

        /// <summary>
        /// True while Prefilled_View restores the entries, so Calculate_BMI stores no half-restored values.
        /// </summary>
        private bool PrefillRunning = false;
        
        /// <summary>
        /// This is static, so the last table computed is shared by every instance of this page.
        /// Static, so every instance of this page shares this one dictionary and its entries
        /// outlive each page. A duplicate key passed to Add throws.
        /// </summary>
        private static Dictionary<string, viewmodelBMI_Table> bmi_List_Prepare = new Dictionary<string, viewmodelBMI_Table>();
        /// <summary>
        /// The setter swaps the whole shared dictionary rather than editing it; Calculate_BMI
        /// relies on this by assigning each new classBMI table here.
        /// </summary>
        internal static Dictionary<string, viewmodelBMI_Table> BMI_Table_List_Prepare { get => bmi_List_Prepare; set => bmi_List_Prepare = value; }
        #endregion

        /// <summary>
        /// Errors anywhere in setup are caught and reported below, so the page can still be created
        /// with only part of its wiring done.
        /// </summary>
        public pageBMI_Calculator() {
            try {
                //---------------
                CoreLog.debug("pageBMI_Calculator onCreate start");
                //---------------
                InitializeComponent();
                //---------------
                this.UserHeightPicker.Items.Add("cm");
                this.UserHeightPicker.Items.Add("ft + in");
                // Index 0 is selected before the handler is attached, so this first selection runs
                // no Refresh_View or Calculate_BMI.
                this.UserHeightPicker.SelectedIndex = 0;
                // A unit change shows the other entry row and recalculates from the values already
                // in that row's entries.
                this.UserHeightPicker.SelectedIndexChanged += (object sender, EventArgs args) => {
                    this.Refresh_View();
                    this.Calculate_BMI();
                };
                //---------------
                this.UserWeightPicker.Items.Add("kg");
                this.UserWeightPicker.Items.Add("lb");
                this.UserWeightPicker.SelectedIndex = 0;
                this.UserWeightPicker.SelectedIndexChanged += (object sender, EventArgs args) => {
                    this.Refresh_View();
                    this.Calculate_BMI();
                };
                //---------------
                TapGestureRecognizer UserSexWomanTap = new TapGestureRecognizer();
                // The tap only acts when the sex actually changes, so repeated taps on the active
                // icon do not recalculate or save again.
                UserSexWomanTap.Tapped += (s, e) => {
                    if(this.UserSexGlobal != "w") {
                        this.UserSexGlobal = "w";
                        this.Calculate_BMI();
                    }
                };
                UserSexWoman.GestureRecognizers.Add(UserSexWomanTap);
                //---------------
                TapGestureRecognizer UserSexManTap = new TapGestureRecognizer();
                UserSexManTap.Tapped += (s, e) => {
                    if(this.UserSexGlobal != "m") {
                        this.UserSexGlobal = "m";
                        this.Calculate_BMI();
                    }
                };
                UserSexMan.GestureRecognizers.Add(UserSexManTap);
                //---------------
                this.Prefilled_View();
                // Runs after Prefilled_View because restoring the picker selections can change
                // which unit rows should show. The picker handlers also refresh the view when a
                // restored selection differs from index 0.
                this.Refresh_View();
                //---------------
                this.Calculate_BMI();
                //---------------
                if(NoAdsView.HideAds()) {
                    // With ads hidden, the banner check below is skipped entirely, so no ad
                    // handler is subscribed for this page.
                    DependencyService.Get<IPage_Manager>().Hide_All_Ads(false);
                }
                //---------------
                if(!NoAdsView.HideAds()) {
                    // May add the banner now or subscribe and wait until the ad layer finishes
                    // initializing.
                    this.CoreAds_Check();
                }
                //---------------
            }catch(Exception ex) {
                // Passes the exception to CoreExceptionHandler.SentryException instead of letting
                // page construction fail.
                CoreExceptionHandler.SentryException(ex);
            }
        }

        #region - Methods - 
        /// <summary>
        /// prefilled_view shows prefilled saved data
        /// </summary>
        public void Prefilled_View() {
            //---------------
            CoreLog.debug("pageBMI_Calculator Prefilled_View start");
            // Setting entry text and picker indexes here raises their change events; the flag
            // makes each resulting Calculate_BMI call return at once, so partly restored input is
            // neither validated nor saved over the stored values.
            this.PrefillRunning = true;
            //---------------
            //get value from preferences
            if(CorePreferences.ContainsKey("UserAgePrefilled")) {
                // Age is stored as an int and turned back into text for the entry.
                UserAgeEntry.Text = CoreRun.Get<int>("UserAgePrefilled").ToString();
            }

            //---------------
            //get value from preferences
            if(CorePreferences.ContainsKey("UserHeightCMPrefilled")) {
                UserHeightCMEntry.Text = CoreRun.Get<string>("UserHeightCMPrefilled");
            }

            //get value from preferences
            if(CorePreferences.ContainsKey("UserHeightFTPrefilled")) {
                UserHeightFTEntry.Text = CoreRun.Get<string>("UserHeightFTPrefilled");
            }

            //get value from preferences
            if(CorePreferences.ContainsKey("UserHeightINPrefilled")) {
                UserHeightINEntry.Text = CoreRun.Get<string>("UserHeightINPrefilled");
            }

            //---------------
            //get value from preferences
            if(CorePreferences.ContainsKey("UserHeightPickerPrefilled")) {
                // IndexOf returns -1 when the stored text matches no picker item; the check then
                // keeps the current selection instead of throwing.
                int WeightIndex = this.UserHeightPicker.Items.IndexOf(CoreRun.Get<string>("UserHeightPickerPrefilled"));
                if(WeightIndex >= 0) { this.UserHeightPicker.SelectedIndex = WeightIndex; }
            }
            //---------------
            //get value from preferences
            if(CorePreferences.ContainsKey("UserSexPrefilled")) {
                // Without a stored value the field keeps its default of "m".
                this.UserSexGlobal = CoreRun.Get<string>("UserSexPrefilled");
            }
            // Colours the icons here because Calculate_BMI returns early while PrefillRunning is
            // set and cannot do it during restore.
            if(this.UserSexGlobal == "w") {
                UserSexWoman.IconColor = Color.FromHex("364756");
                UserSexMan.IconColor = Color.Gray;
            }
            else {
                UserSexWoman.IconColor = Color.Gray;
                UserSexMan.IconColor = Color.FromHex("364756");
            }
            //---------------
            //get value from preferences
            if(CorePreferences.ContainsKey("UserWeightKGPrefilled")) {
                UserWeightKGEntry.Text = CoreRun.Get<string>("UserWeightKGPrefilled");
            }
            
            //---------------
            //get value from preferences
            if(CorePreferences.ContainsKey("UserWeightLBPrefilled")) {
                UserWeightLBEntry.Text = CoreRun.Get<string>("UserWeightLBPrefilled");
            }

            //---------------
            //get value from preferences
            if(CorePreferences.ContainsKey("UserWeightPrefilled")) {
                UserWeightKGEntry.Text = CoreRun.Get<string>("UserWeightPrefilled");
            }
            //---------------
            //get value from preferences
            if(CorePreferences.ContainsKey("UserWeightPickerPrefilled")) {
                int WeightIndex = this.UserWeightPicker.Items.IndexOf(CoreRun.Get<string>("UserWeightPickerPrefilled"));
                if(WeightIndex >= 0) { this.UserWeightPicker.SelectedIndex = WeightIndex; }
            }
            // Cleared before the constructor's own Calculate_BMI call, so that call computes and
            // saves normally.
            this.PrefillRunning = false;
            //---------------
        }

        /// <summary>
        /// refresh_view make pickers visible as entrys
        /// </summary>
        public void Refresh_View() {
            //---------------
            CoreLog.debug("pageBMI_Calculator Refresh_View start");
            //---------------
            //measure system
            UserHeightPickerIsCM.IsVisible = false;
            UserHeightPickerIsFTIN.IsVisible = false;

            //---------------
            //height picker
            if((String)this.UserHeightPicker.SelectedItem == "cm") {
                // Both rows were hidden above, so exactly one row is visible for "cm" or "ft +
                // in"; with no selected item both stay hidden.
                UserHeightPickerIsCM.IsVisible = true;
            }
            //---------------
            if((String)this.UserHeightPicker.SelectedItem == "ft + in") {
                UserHeightPickerIsFTIN.IsVisible = true;
            }

            //---------------
            //measure system
            UserWeightPickerIsKG.IsVisible = false;
            UserWeightPickerIsLB.IsVisible = false;

            //---------------
            //weight picker
            if((String)this.UserWeightPicker.SelectedItem == "kg") {
                // Same pattern as height: both weight rows were hidden first, and only the row for
                // the selected unit is shown.
                UserWeightPickerIsKG.IsVisible = true;
            }
            //---------------
            if((String)this.UserWeightPicker.SelectedItem == "lb") {
                UserWeightPickerIsLB.IsVisible = true;
            }
            //---------------
            _ = BMI_Table_List_Prepare.Count;
        }

        /// <summary>
        /// calculate_BMI calculate the values from user input like visual
        /// </summary>
        public void Calculate_BMI() {
            // Returns while Prefilled_View is restoring values, which also blocks the picker and
            // text handlers it triggers.
            if(this.PrefillRunning) { return; }
            //---------------
            CoreLog.debug("pageBMI_Calculator Calculate_BMI UserSexGlobal " + UserSexGlobal);

            //---------------
            //convert to double
            classWeightPlain CWC = new classWeightPlain(UserAgeEntry.Text, (String)this.UserHeightPicker.SelectedItem, this.UserHeightCMEntry.Text, this.UserHeightFTEntry.Text, this.UserHeightINEntry.Text, (String)this.UserWeightPicker.SelectedItem, this.UserWeightKGEntry.Text, this.UserWeightLBEntry.Text);

            //---------------
            //set color global for change
            if(UserSexGlobal == "w") {
                // Icon colours are set before the input check, so a sex tap updates the icons even
                // when the input cannot yet be calculated.
                UserSexWoman.IconColor = (Color)Application.Current.Resources["colorSexActive"];
                UserSexMan.IconColor = Color.Gray;
            }
            else {
                UserSexWoman.IconColor = Color.Gray;
                UserSexMan.IconColor = (Color)Application.Current.Resources["colorSexActive"];
            }

            CoreLog.debug("pageBMI_Calculator Calculate_BMI start UserHeightInCMDouble " + CWC.UserHeightInCMDouble.ToString() + " UserWeightInKGDouble " + CWC.UserWeightInKGDouble.ToString());
            //---------------
            //calculate only if all information is set
            if(CWC.Can_Calculate) {
                //---------------
                CoreLog.debug("pageBMI_Calculator Calculate_BMI UserHeightInCMDouble " + CWC.UserHeightInCMDouble.ToString() + " UserWeightInKGDouble " + CWC.UserWeightInKGDouble.ToString());

                //---------------
                //save for prefill
                CoreRun.Save<int>("UserAgePrefilled", CWC.UserAgeInt);
                // Saving happens only inside the Can_Calculate branch, so invalid or incomplete
                // input never overwrites the last good values Prefilled_View restores.
                CoreRun.Save<string>("UserSexPrefilled", UserSexGlobal);
                CoreRun.Save<string>("UserHeightCMPrefilled", UserHeightCMEntry.Text);
                CoreRun.Save<string>("UserHeightFTPrefilled", UserHeightFTEntry.Text);
                CoreRun.Save<string>("UserHeightINPrefilled", UserHeightINEntry.Text);
                CoreRun.Save<string>("UserHeightPickerPrefilled", (String)UserHeightPicker.SelectedItem);
                CoreRun.Save<string>("UserWeightKGPrefilled", UserWeightKGEntry.Text);
                CoreRun.Save<string>("UserWeightLBPrefilled", UserWeightLBEntry.Text);
                CoreRun.Save<string>("UserWeightPickerPrefilled", CWC.UserWeightPicker);

                //---------------
                //calculate bmi
                classBMI CBMI = new classBMI(UserSexGlobal, CWC.UserAgeInt, CWC.UserWeightInKGDouble, CWC.UserWeightPicker, CWC.UserHeightInCMDouble);

                //---------------
                CoreLog.debug("pageBMI_Calculator Calculate_BMI UserSexGlobal " + UserSexGlobal + " UserHeightInCMDouble " + CWC.UserHeightInCMDouble.ToString() + " UserWeightInKGDouble " + CWC.UserWeightInKGDouble.ToString() + " BMI_Calculated " + CBMI.BMI_Calculated.ToString());

                //---------------
                //set data
                BMIEntry.Text = CBMI.BMI_Calculated.ToString();
                // Category text and the difference text take the same colour from classBMI.
                BMI_State_Text.Text = CBMI.BMI_State_Text;
                BMI_State_Text.TextColor = CBMI.BMI_State_Color;
                BMI_State_Differece.Text = CBMI.BMI_State_Difference_Text;
                BMI_State_Differece.TextColor = CBMI.BMI_State_Color;
                // Replaces the shared table, so another instance of this page reading
                // BMI_Table_List_Prepare sees this latest result.
                pageBMI_Calculator.BMI_Table_List_Prepare = CBMI.BMI_Calc_Table;

                // Made visible with the first successful result; no shown code hides it again, so
                // it stays visible when later input is invalid.
                if(BMI_State_List_Frame.IsVisible == false) {
                    BMI_State_List_Frame.IsVisible = true;
                }

                //---------------
                //fill data in table
                if(BMI_Table_List_Prepare.ContainsKey("U3")) {
                    // Each band U3 to O4 is handled the same way: a key present in the table sets
                    // and shows its label, a missing key hides it, and the IsVisible checks avoid
                    // setting a value the label already has.
                    U3_Label.Text = BMI_Table_List_Prepare["U3"].BMIStartEndText;
                    if(U3_Label.IsVisible == false) {
                        U3_Label.IsVisible = true;
                    }
                }
                else if(U3_Label.IsVisible == true) {
                    U3_Label.IsVisible = false;
                }

                if(BMI_Table_List_Prepare.ContainsKey("U2")) {
                    U2_Label.Text = BMI_Table_List_Prepare["U2"].BMIStartEndText;
                    if(U2_Label.IsVisible == false) {
                        U2_Label.IsVisible = true;
                    }
                }
                else if(U2_Label.IsVisible == true) {
                    U2_Label.IsVisible = false;
                }

                if(BMI_Table_List_Prepare.ContainsKey("U1")) {
                    U1_Label.Text = BMI_Table_List_Prepare["U1"].BMIStartEndText;
                    if(U1_Label.IsVisible == false) {
                        U1_Label.IsVisible = true;
                    }
                }
                else if(U1_Label.IsVisible == true) {
                    U1_Label.IsVisible = false;
                }

                if(BMI_Table_List_Prepare.ContainsKey("N")) {
                    N_Label.Text = BMI_Table_List_Prepare["N"].BMIStartEndText;
                    if(N_Label.IsVisible == false) {
                        N_Label.IsVisible = true;
                    }
                }
                else if(N_Label.IsVisible == true) {
                    N_Label.IsVisible = false;
                }

                if(BMI_Table_List_Prepare.ContainsKey("O1")) {
                    O1_Label.Text = BMI_Table_List_Prepare["O1"].BMIStartEndText;
                    if(O1_Label.IsVisible == false) {
                        O1_Label.IsVisible = true;
                    }
                }
                else if(O1_Label.IsVisible == true) {
                    O1_Label.IsVisible = false;
                }

                if(BMI_Table_List_Prepare.ContainsKey("O2")) {
                    O2_Label.Text = BMI_Table_List_Prepare["O2"].BMIStartEndText;
                    if(O2_Label.IsVisible == false) {
                        O2_Label.IsVisible = true;
                    }
                }
                else if(O2_Label.IsVisible == true) {
                    O2_Label.IsVisible = false;
                }

                if(BMI_Table_List_Prepare.ContainsKey("O3")) {
                    O3_Label.Text = BMI_Table_List_Prepare["O3"].BMIStartEndText;
                    if(O3_Label.IsVisible == false) {
                        O3_Label.IsVisible = true;
                    }
                }
                else if(O3_Label.IsVisible == true) {
                    O3_Label.IsVisible = false;
                }

                if(BMI_Table_List_Prepare.ContainsKey("O4")) {
                    O4_Label.Text = BMI_Table_List_Prepare["O4"].BMIStartEndText;
                    if(O4_Label.IsVisible == false) {
                        O4_Label.IsVisible = true;
                    }
                }
                else if(O4_Label.IsVisible == true) {
                    O4_Label.IsVisible = false;
                }
            }
            else if(CWC.Error_Text != "") {
                // Reached only when Can_Calculate is false; an empty Error_Text leaves the page
                // silent, while any other text opens a dialog on this call.
                CoreAlert.Dialog(CWC.Error_Text);
            }
        }
        #endregion

        #region - events - 
        /// <summary>
        /// Every change in a wired entry recalculates and, when the input is valid, saves it, so
        /// results and stored values follow each keystroke.
        /// </summary>
        private void Entry_TextChanged(object sender, Xamarin.Forms.TextChangedEventArgs e) {
            //---------------
            //calculate_bmi
            this.Calculate_BMI();
            //---------------
        }

        /// <summary>
        /// Focus is used as a tap on a read-only style entry to copy its text.
        /// </summary>
        private void CopyValue_Focused(object sender, Xamarin.Forms.FocusEventArgs e) {
            //---------------
            Entry CVF = (Entry)sender;
            // Dropping focus at once makes the entry act like a button: a later tap focuses it
            // again and repeats the copy.
            CVF.Unfocus();
            // The copy task is started without waiting, so the snackbar below may appear before
            // the clipboard write completes.
            Clipboard.SetTextAsync(CVF.Text);
            //---------------
            CoreAlert.Snackbar(Translator.Instance["Amount_To_Clipboard"], 2000);
            //---------------
        }
        #endregion

        #region - used methods -
        /// <summary>
        /// When the ad layer has finished initializing, this removes the page's change handler and
        /// adds a banner on the main thread; otherwise it subscribes and waits for
        /// CoreAds_PropertyChanged to call it again.
        /// </summary>
        private void CoreAds_Check() {
            //---------------
            CoreLog.debug("pageMain CoreAds_Check");

            //---------------        
            if(CoreAds.CoreAds_Property.Initialize_Finish == true) {

                //---------------        
                CoreAds.CoreAds_Property.PropertyChanged -= new PropertyChangedEventHandler(this.CoreAds_PropertyChanged);

                //---------------        
                CoreLog.debug("pageMain CoreAds_Check Initialize_Finish is true");

                //---------------        
                Device.BeginInvokeOnMainThread(() => {
                    //---------------
                    CorePerformance.Track("pageMain CoreAds_Check Admob Banner Background");

                    //---------------        
                    AdBanner AdMob_Ads_Banner = new AdBanner();
                    AdMob_Ads_Banner.VerticalOptions = LayoutOptions.StartAndExpand;
                    // The banner asks for a fixed height of 75 and uses the standard banner size
                    // on a transparent background.
                    AdMob_Ads_Banner.HeightRequest = 75;
                    AdMob_Ads_Banner.BackgroundColor = Color.Transparent;
                    AdMob_Ads_Banner.Size = AdBanner.Sizes.Banner;

                    // Adds the banner to the layout on the main thread, because the layout is a UI
                    // element.
                    AdBannerLayout.Children.Add(AdMob_Ads_Banner);

                    //---------------
                    CorePerformance.Track("pageMain CoreAds_Check Admob Banner Background", false);

                });
            }
            else {
                //---------------
                CoreAds.CoreAds_Property.PropertyChanged += new PropertyChangedEventHandler(this.CoreAds_PropertyChanged);
                
                //---------------
                CoreLog.debug("pageMain CoreAds_Check Initialize_Finish is false");

            }
            //---------------
        }

        /// <summary>
        /// Runs for every property change on the shared ad property object, but reacts only to
        /// Initialize_Finish.
        /// </summary>
        void CoreAds_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
            //---------------
            try {
                //---------------
                CoreLog.debug("pageMain PropertyChanged " +  e.PropertyName);

                // Calling CoreAds_Check again adds the banner once initialization is done and
                // removes this handler, so later property changes no longer reach this page.
                if(e.PropertyName == "Initialize_Finish") {
                    //---------------        
                    this.CoreAds_Check();
                }
                //---------------
            }
            catch(Exception ex) {
                CoreExceptionHandler.SentryException(ex);
            }
            //---------------
        }
        #endregion
        
    }
}
