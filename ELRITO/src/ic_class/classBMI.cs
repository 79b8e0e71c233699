using System;
using System.Collections.Generic;
using ELRITO.ic_viewmodel;
using PrivaLix.helper;
using Xamarin.Forms;

namespace ELRITO.ic_class
{
    /// <summary>
    /// BMI = weight in kg / (height in m)², rounded to one decimal, and its WHO adult class.
    /// The state keys are U3, U2, U1 (under), N (normal) and O1 to O4 (over); the state text is
    /// the resource "&lt;key&gt;_Text".
    /// </summary>
    public class classBMI
    {
        public double BMI_Calculated { get; private set; }
        public string BMI_State { get; private set; }
        public string BMI_State_Text { get; private set; }
        public Color BMI_State_Color { get; private set; }
        /// <summary>
        /// The weight to gain (+) or lose (-) to reach the normal range, in the picked weight
        /// unit, or "Perfect" inside it.
        /// </summary>
        public string BMI_State_Difference_Text { get; private set; }
        public Dictionary<string, viewmodelBMI_Table> BMI_Calc_Table { get; private set; }

        /// <summary>
        /// Sex and age are taken for the call, but the WHO adult classes are the same for all.
        /// </summary>
        public classBMI(string UserSex, int UserAge, double UserWeightInKG, string UserWeightPicker, double UserHeightInCM)
        {
            // A start of 0 is the open lower end and an end of 100 the open upper end, see
            // viewmodelBMI_Table.BMIStartEndText.
            BMI_Calc_Table = new Dictionary<string, viewmodelBMI_Table>
            {
                { "U3", new viewmodelBMI_Table(1, 0, 16) },
                { "U2", new viewmodelBMI_Table(2, 16, 17) },
                { "U1", new viewmodelBMI_Table(3, 17, 18.5) },
                { "N", new viewmodelBMI_Table(4, 18.5, 25) },
                { "O1", new viewmodelBMI_Table(5, 25, 30) },
                { "O2", new viewmodelBMI_Table(6, 30, 35) },
                { "O3", new viewmodelBMI_Table(7, 35, 40) },
                { "O4", new viewmodelBMI_Table(8, 40, 100) }
            };

            double height_M = UserHeightInCM / 100;
            BMI_Calculated = Math.Round(UserWeightInKG / (height_M * height_M), 1);

            // The rounded value decides the class, so the class matches the BMI shown.
            BMI_State = "U3";
            foreach (KeyValuePair<string, viewmodelBMI_Table> BMI_Row in BMI_Calc_Table)
            {
                if (BMI_Calculated >= BMI_Row.Value.BMIStart)
                {
                    BMI_State = BMI_Row.Key;
                }
            }

            BMI_State_Text = Translator.Instance[BMI_State + "_Text"];

            if (BMI_State == "N")
            {
                BMI_State_Color = (Color)Application.Current.Resources["colorGreen"];
                BMI_State_Difference_Text = Translator.Instance["Perfect"];
            }
            else
            {
                if (BMI_State == "U1" || BMI_State == "O1")
                {
                    BMI_State_Color = (Color)Application.Current.Resources["colorYellow"];
                }
                else
                {
                    BMI_State_Color = (Color)Application.Current.Resources["colorRed"];
                }

                // Under the range the gap is to its lower bound (positive), over it to its upper
                // bound (negative).
                double normal_Bound = BMI_State.StartsWith("U") ? BMI_Calc_Table["N"].BMIStart : BMI_Calc_Table["N"].BMIEnd;
                double diff = normal_Bound * height_M * height_M - UserWeightInKG;
                string unit = "kg";
                if (UserWeightPicker == "lb")
                {
                    diff = diff / classBMI_Check.KG_Per_LB;
                    unit = "lb";
                }
                diff = Math.Round(diff, 1);

                string diff_Text = diff > 0 ? "+" + diff : diff.ToString();
                BMI_State_Difference_Text = Translator.Instance["Difference_To_Normal_Weight"] + ": " + diff_Text + " " + unit;
            }
        }
    }
}
