/*
 * Lets the user enter a new weight for the person held in a shared page model, shows the resulting
 * BMI and the distance to a target weight while typing, and saves the entry as a weight history
 * row. The view binds directly to Pagemodel_Holder.Pagemodel_Layer_Add_Weight_Instance, and every
 * handler reads and writes that same object instead of keeping local state. Calculate_BMI runs on
 * each text change and whenever Person_Now changes, while WeightToTable runs only from the save
 * button. Both build a classWeightPlain from the same page model fields and act only when it
 * reports Can_Calculate, so the preview and the saved row come from identical inputs.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;   //Basic namspace and xaml namspaces
using System.ComponentModel;
using  System.Runtime.CompilerServices;
using Xamarin.Essentials;
using ELRITO.ic_helper;
using ELRITO.ic_pagemodel;
using PrivaLix;
using PrivaLix.debug;
using PrivaLix.helper;
using ELRITO.ic_class;


namespace ELRITO.ic_layer
{
    public partial class layerAddWeight : LayerPage
    {
        public layerAddWeight()
        {
            InitializeComponent();

            // The XAML bindings and the handlers below share this one holder instance, so values
            // typed into the entries are the values Calculate_BMI and WeightToTable read.
            BindingContext = Pagemodel_Holder.Pagemodel_Layer_Add_Weight_Instance;
        }

        /// <summary>
        /// The handler on the shared page model is attached while the layer is shown and detached
        /// when it goes, so a closed layer no longer reacts to its changes.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            Pagemodel_Holder.Pagemodel_Layer_Add_Weight_Instance.PropertyChanged += Pagemodel_Instance_PropertyChanged;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            Pagemodel_Holder.Pagemodel_Layer_Add_Weight_Instance.PropertyChanged -= Pagemodel_Instance_PropertyChanged;
        }


        /// <summary>
        /// Only a change of Person_Now triggers a recalculation; every other property change is
        /// logged and ignored. Any exception is reported through CoreExceptionHandler rather than
        /// escaping the event.
        /// </summary>
        async private void Pagemodel_Instance_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                CoreLog.debug("layerAddWeight Pagemodel_Instance_PropertyChanged " + e.PropertyName, false);
           
                if (e.PropertyName == "Person_Now")
                {
                    Calculate_BMI();
                }
            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryException(ex);
            }

        }






        /// <summary>
        /// The handler does not check which entry changed: any edit reruns the full calculation
        /// from the page model's current values.
        /// </summary>
        private void Entry_TextChanged(object sender, TextChangedEventArgs e)
        {

            Calculate_BMI();
        }

        /// <summary>
        /// Does nothing when Person_Now is null, so the BMI entry and target text keep whatever
        /// they showed before. Otherwise it writes Person_BMI_Entry and, if the person has a target
        /// weight, Weight_Target_Text and its visibility back into the page model for the bindings
        /// to display.
        /// </summary>
        public void Calculate_BMI()
        {
            CoreLog.debug("layerAddWeight Calculate_BMI", false);
            if (
                Pagemodel_Holder.Pagemodel_Layer_Add_Weight_Instance.Person_Now != null
            )
            {

                // Age and height come from the stored person as strings, while the weight unit key
                // and both weight entries come from the layer's own input; parsing and validation
                // are left to classWeightPlain.
                classWeightPlain user_data_for_weight = new classWeightPlain(
                    Pagemodel_Holder.Pagemodel_Layer_Add_Weight_Instance.Person_Now.Person_Age.ToString(),
                    Pagemodel_Holder.Pagemodel_Layer_Add_Weight_Instance.Person_Now.Person_HeightPicker,
                    Pagemodel_Holder.Pagemodel_Layer_Add_Weight_Instance.Person_Now.Person_HeightCM.ToString(),
                    Pagemodel_Holder.Pagemodel_Layer_Add_Weight_Instance.Person_Now.Person_HeightFT.ToString(),
                    Pagemodel_Holder.Pagemodel_Layer_Add_Weight_Instance.Person_Now.Person_HeightIN.ToString(),
                    Pagemodel_Holder.Pagemodel_Layer_Add_Weight_Instance.Person_WeightPicker_Selected.Key,
                    Pagemodel_Holder.Pagemodel_Layer_Add_Weight_Instance.Person_WeightKG_Entry,
                    Pagemodel_Holder.Pagemodel_Layer_Add_Weight_Instance.Person_WeightLB_Entry
                );

                // Nicht löschen das sind DEbug LKogs
                CoreLog.debug(
                    "layerAddWeight Calculate_BMI start UserHeightInCMDouble " + user_data_for_weight.UserHeightInCMDouble.ToString() +
                    " UserWeightInKGDouble " + user_data_for_weight.UserWeightInKGDouble.ToString()
                    , false);


                // When the input cannot be calculated, neither the BMI entry nor the target text
                // is touched, so the previous result stays on screen.
                if (user_data_for_weight.Can_Calculate == true)
                {
                    classBMI PersonBMIObject = new classBMI(
                        Pagemodel_Holder.Pagemodel_Layer_Add_Weight_Instance.Person_Now.Person_Sex,
                        user_data_for_weight.UserAgeInt,
                        user_data_for_weight.UserWeightInKGDouble,
                        user_data_for_weight.UserWeightPicker,
                        user_data_for_weight.UserHeightInCMDouble
                    );

                    // The BMI is stored as text because it fills an entry field bound to this
                    // property.
                    Pagemodel_Holder.Pagemodel_Layer_Add_Weight_Instance.Person_BMI_Entry = PersonBMIObject.BMI_Calculated.ToString();



                    // The target is rounded to one decimal in its own unit; it is computed here
                    // even when no target exists, but only read inside the next block.
                    double currentTargetWeight = 0;
                    if (Pagemodel_Holder.Pagemodel_Layer_Add_Weight_Instance.Person_Now.Person_Target_WeightPicker == "kg")
                    {
                        currentTargetWeight = Math.Round(Pagemodel_Holder.Pagemodel_Layer_Add_Weight_Instance.Person_Now.Person_Target_WeightKg, 1);
                    }
                    else
                    {
                        currentTargetWeight = Math.Round(Pagemodel_Holder.Pagemodel_Layer_Add_Weight_Instance.Person_Now.Person_Target_WeightLB, 1);
                    }

                    // Without a target weight the hint line is simply hidden.
                    if (Pagemodel_Holder.Pagemodel_Layer_Add_Weight_Instance.Person_Now.Person_Target_Weight_Exist == true)
                    {

                        // The current weight is taken in the target's unit, kg or lb, so both
                        // sides of the subtraction match. A positive result means the target is
                        // above the current weight, a negative one means it is below.
                        if (Pagemodel_Holder.Pagemodel_Layer_Add_Weight_Instance.Person_Now.Person_Target_WeightPicker == "kg")
                        {
                            currentTargetWeight = currentTargetWeight - Math.Round(user_data_for_weight.UserWeightInKGDouble, 1);
                        }
                        else
                        {
                            currentTargetWeight = currentTargetWeight - Math.Round(user_data_for_weight.UserWeightLBDouble, 1);
                        }



                        // Rounding again removes floating point noise from the subtraction: 70.1 -
                        // 69.8 gives 0.29999999999999716, which after this line displays as 0.3.
                        currentTargetWeight = Math.Round(currentTargetWeight, 1);

                        

                        CoreLog.debug("layerAddWeight Person_Target_WeightKg " +
                            Pagemodel_Holder.Pagemodel_Layer_Add_Weight_Instance.Person_Now.Person_Target_WeightKg.ToString()
                            +
                            " Weight_Target_Missed " + currentTargetWeight.ToString(),
                            false
                        );

                        // The goal direction and the sign of the difference pick one of four
                        // translated messages, each formatted with the amount followed by the unit
                        // text. Example: goal "DOWN", target 70 kg, current 72.34 kg gives 70 -
                        // 72.3 = -2.3, so the last branch shows "2.3kg".
                        if (Pagemodel_Holder.Pagemodel_Layer_Add_Weight_Instance.Person_Now.Person_Want_To == "UP" && currentTargetWeight > 0)
                        {
                            Pagemodel_Holder.Pagemodel_Layer_Add_Weight_Instance.Weight_Target_Text =
                            string.Format(Translator.Instance["Target_Weight_Gain_Weight_To_Low_Weight"],
                            currentTargetWeight.ToString() + Pagemodel_Holder.Pagemodel_Layer_Add_Weight_Instance.Person_Now.Person_Target_WeightPicker);
                        }
                        else if (Pagemodel_Holder.Pagemodel_Layer_Add_Weight_Instance.Person_Now.Person_Want_To == "UP" && currentTargetWeight < 0)
                        {
                            // Multiplying by -1 makes the shown amount positive; the message key
                            // already carries the direction.
                            Pagemodel_Holder.Pagemodel_Layer_Add_Weight_Instance.Weight_Target_Text =
                            string.Format(Translator.Instance["Target_Weight_Gain_Weight_To_Height_Weight"],
                            ((currentTargetWeight * -1).ToString() ) + Pagemodel_Holder.Pagemodel_Layer_Add_Weight_Instance.Person_Now.Person_Target_WeightPicker);
                        }
                        else if (Pagemodel_Holder.Pagemodel_Layer_Add_Weight_Instance.Person_Now.Person_Want_To == "DOWN" && currentTargetWeight > 0)
                        {
                            Pagemodel_Holder.Pagemodel_Layer_Add_Weight_Instance.Weight_Target_Text =
                            string.Format(Translator.Instance["Target_Weight_Lose_Weight_To_Low_Weight"],
                            currentTargetWeight.ToString() + Pagemodel_Holder.Pagemodel_Layer_Add_Weight_Instance.Person_Now.Person_Target_WeightPicker);
                        }
                        else if (Pagemodel_Holder.Pagemodel_Layer_Add_Weight_Instance.Person_Now.Person_Want_To == "DOWN" && currentTargetWeight < 0)
                        {
                            Pagemodel_Holder.Pagemodel_Layer_Add_Weight_Instance.Weight_Target_Text =
                            string.Format(
                                Translator.Instance["Target_Weight_Lose_Weight_To_Height_Weight"],
                                ((currentTargetWeight * -1).ToString() ) + Pagemodel_Holder.Pagemodel_Layer_Add_Weight_Instance.Person_Now.Person_Target_WeightPicker);
                        }
                        else
                        {
                            // Reached when the difference is exactly 0, or when Person_Want_To is
                            // neither "UP" nor "DOWN".
                            Pagemodel_Holder.Pagemodel_Layer_Add_Weight_Instance.Weight_Target_Text = Translator.Instance["Goal_BMI_Perfect"];

                        }
                        Pagemodel_Holder.Pagemodel_Layer_Add_Weight_Instance.Weight_Target_Text_Visible = true;
                    }
                    else
                    {
                        Pagemodel_Holder.Pagemodel_Layer_Add_Weight_Instance.Weight_Target_Text_Visible = false;
                    }




                }
                else
                {
                    // Since this runs on every text change, a non-empty Error_Text raises a dialog
                    // on each edit that fails; an empty one fails silently.
                    if (user_data_for_weight.Error_Text != "")
                    {
                        CoreAlert.Dialog(user_data_for_weight.Error_Text);
                    }
                }

            }

        }

        /// <summary>
        /// Closing here saves nothing and leaves the entered values in the shared page model,
        /// unlike a successful save which clears them first.
        /// </summary>
        private void OnTapped(object sender, EventArgs e)
        {
            PrivaLix.CoreViewmodel.CoreLayerNavigation_Instance.Close(this);
        }

        /// <summary>
        /// Any ButtonWithBusyIndicator can route here, but only WeightSaveButton leads to a save;
        /// other buttons are only logged.
        /// </summary>
        async private void ButtonWithBusyIndicator_Clicked(object sender, EventArgs e)
        {

            ButtonWithBusyIndicator custombtn = sender as ButtonWithBusyIndicator;
            PrivaLix.debug.CoreLog.debug("layerAddWeight ButtonWithBusyIndicator_Clicked start " + custombtn.Id.ToString(), false);
            if (sender == WeightSaveButton)
            {
                

                WeightToTable();
            }


            PrivaLix.debug.CoreLog.debug("layerAddWeight ButtonWithBusyIndicator_Clicked end " + custombtn.Id.ToString(), false);
        }

        /// <summary>
        /// Saves the current input as a new table_weight_history row, refreshes the app's views and
        /// closes the layer. If Person_Now is null or the input cannot be calculated, nothing is
        /// stored, no message is shown and the layer stays open.
        /// </summary>
        private void WeightToTable()
        {
            try
            {

                if (
                   Pagemodel_Holder.Pagemodel_Layer_Add_Weight_Instance.Person_Now != null
                )
                {

                    classWeightPlain user_data_for_weight = new classWeightPlain(
                        Pagemodel_Holder.Pagemodel_Layer_Add_Weight_Instance.Person_Now.Person_Age.ToString(),
                        Pagemodel_Holder.Pagemodel_Layer_Add_Weight_Instance.Person_Now.Person_HeightPicker,
                        Pagemodel_Holder.Pagemodel_Layer_Add_Weight_Instance.Person_Now.Person_HeightCM.ToString(),
                        Pagemodel_Holder.Pagemodel_Layer_Add_Weight_Instance.Person_Now.Person_HeightFT.ToString(),
                        Pagemodel_Holder.Pagemodel_Layer_Add_Weight_Instance.Person_Now.Person_HeightIN.ToString(),
                        Pagemodel_Holder.Pagemodel_Layer_Add_Weight_Instance.Person_WeightPicker_Selected.Key,
                        Pagemodel_Holder.Pagemodel_Layer_Add_Weight_Instance.Person_WeightKG_Entry,
                        Pagemodel_Holder.Pagemodel_Layer_Add_Weight_Instance.Person_WeightLB_Entry
                    );

                    if (user_data_for_weight.Can_Calculate == true)
                    {
                        DateTime history_insert_datetime = CoreClock.DateTimeNow(CoreClock.Clock_Format_UTC);
                        // The date chosen in the picker always replaces the current UTC time read
                        // on the line above; the stored entry carries the picker's date with the
                        // local time of this save, so each save gets its own moment.
                        history_insert_datetime = Pagemodel_Holder.Pagemodel_Layer_Add_Weight_Instance.Weight_History_Insert_Date.Date.Add(CoreClock.DateTimeNow(CoreClock.Clock_Format_Local).TimeOfDay);


                        // The BMI is recomputed from the same values rather than read from
                        // Person_BMI_Entry, so the stored number never depends on the text in the
                        // bound entry.
                        classBMI PersonBMIObject = new classBMI(
                            Pagemodel_Holder.Pagemodel_Layer_Add_Weight_Instance.Person_Now.Person_Sex,
                            user_data_for_weight.UserAgeInt,
                            user_data_for_weight.UserWeightInKGDouble,
                            user_data_for_weight.UserWeightPicker,
                            user_data_for_weight.UserHeightInCMDouble
                        );

                        // The row keeps the raw height parts and weight entries next to the
                        // combined height in cm and weight in kg, plus the unit pickers, so the
                        // entry can be shown again in the units it was typed in. Each row gets a
                        // fresh SyncHash and starts with the server status "Active".
                        CoreDB.Insert(
                            new ELRITO.ic_db.table_weight_history
                            {
                                Weight_History_Hash_For_Server = CoreMaster.SyncHash(),
                                Person_ID = Pagemodel_Holder.Pagemodel_Layer_Add_Weight_Instance.Person_Now.Person_ID,
                                Weight_History_UserSex = Pagemodel_Holder.Pagemodel_Layer_Add_Weight_Instance.Person_Now.Person_Sex,
                                Weight_History_UserAge = user_data_for_weight.UserAgeInt,
                                Weight_History_UserBMI = PersonBMIObject.BMI_Calculated,
                                Weight_History_UserHeightCM = user_data_for_weight.UserHeightCMDouble,
                                Weight_History_UserHeightFT = user_data_for_weight.UserHeightFTDouble,
                                Weight_History_UserHeightIN = user_data_for_weight.UserHeightINDouble,
                                Weight_History_UserHeightPicker = user_data_for_weight.UserHeightPicker,
                                Weight_History_UserHeightInCM = user_data_for_weight.UserHeightInCMDouble,
                                Weight_History_UserWeightKg = user_data_for_weight.UserWeightKgDouble,
                                Weight_History_UserWeightLB = user_data_for_weight.UserWeightLBDouble,
                                Weight_History_UserWeightPicker = user_data_for_weight.UserWeightPicker,
                                Weight_History_UserWeightInKG = user_data_for_weight.UserWeightInKGDouble,
                                Weight_History_BMI_State = PersonBMIObject.BMI_State,
                                Weight_History_Insert_DateTime = history_insert_datetime,
                                Weight_History_Status_For_Server = "Active"
                            }
                        );

                        // Called after the insert so the person's details are recomputed once the
                        // new row is in the table; the two refresh calls then follow.
                        classWeight_History.Calculate_Person_Details(Pagemodel_Holder.Pagemodel_Layer_Add_Weight_Instance.Person_Now);

                        App.Refresh_User_Content();
                        App.Refresh_Person_List();

                        


                        // The inputs are reset before closing, so the next time this layer opens
                        // it starts with empty entries and the first unit in the picker list.
                        Pagemodel_Holder.Pagemodel_Layer_Add_Weight_Instance.Person_WeightKG_Entry = "";
                        Pagemodel_Holder.Pagemodel_Layer_Add_Weight_Instance.Person_WeightLB_Entry = "";
                        Pagemodel_Holder.Pagemodel_Layer_Add_Weight_Instance.Person_WeightPicker_Selected = Pagemodel_Holder.Pagemodel_Layer_Add_Weight_Instance.Person_WeightPicker_Items[0];
                        PrivaLix.CoreViewmodel.CoreLayerNavigation_Instance.Close(this);
                    }
                }

            }
            catch (Exception e)
            {
                // A failure anywhere in the save is reported and the layer stays open with its
                // input intact.
                CoreExceptionHandler.SentryException(e);
            }
        }

        /// <summary>
        /// Focusing one of these entries never leaves it in edit mode: it is unfocused at once, its
        /// text goes to the clipboard and a translated snackbar confirms it, with 2000 passed as
        /// its duration.
        /// </summary>
        void CopyValue_Focused(System.Object sender, Xamarin.Forms.FocusEventArgs e)
        {
            ((Entry)sender).Unfocus();


            Clipboard.SetTextAsync(((Entry)sender).Text);
            
            CoreAlert.Snackbar(Translator.Instance["Amount_To_Clipboard"], 2000);
            
        }


    }
}
