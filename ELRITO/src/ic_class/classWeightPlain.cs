using System;
using PrivaLix.helper;

namespace ELRITO.ic_class
{
    /// <summary>
    /// The age, height and weight entries of a weight form as numbers. Unit conversion follows
    /// classBMI_Check. Text that is not a number gives an Error_Text; empty entries only mean the
    /// input is not complete yet, so they give no error.
    /// </summary>
    public class classWeightPlain
    {
        /// <summary>
        /// Heights above this are rejected with Error_UserHeight_To_Height.
        /// </summary>
        private const double Height_CM_Max = 300;

        /// <summary>
        /// True when there is no error and both the height and the weight are above 0. The age
        /// is not needed for the BMI, so an empty age still calculates.
        /// </summary>
        public bool Can_Calculate { get; private set; }
        public string Error_Text { get; private set; } = "";

        public int UserAgeInt { get; private set; }
        public string UserHeightPicker { get; private set; }
        public string UserWeightPicker { get; private set; }

        public double UserHeightCMDouble { get; private set; }
        public double UserHeightFTDouble { get; private set; }
        public double UserHeightINDouble { get; private set; }
        public double UserHeightInCMDouble { get; private set; }
        public double UserWeightKgDouble { get; private set; }
        public double UserWeightLBDouble { get; private set; }
        public double UserWeightInKGDouble { get; private set; }

        public classWeightPlain(string UserAge, string HeightPicker, string HeightCM, string HeightFT, string HeightIN, string WeightPicker, string WeightKG, string WeightLB)
        {
            UserHeightPicker = HeightPicker;
            UserWeightPicker = WeightPicker;

            string errmsg = "";

            if (!string.IsNullOrWhiteSpace(UserAge))
            {
                if (int.TryParse(UserAge.Trim(), out int age))
                {
                    UserAgeInt = age;
                }
                else
                {
                    errmsg += "\n" + Translator.Instance["Error_UserAge_Not_Numeric"];
                }
            }

            classBMI_Check converted = new classBMI_Check(HeightPicker, HeightCM, HeightFT, HeightIN, WeightPicker, WeightKG, WeightLB);

            UserHeightCMDouble = converted.UserHeightCMDouble;
            UserHeightFTDouble = converted.UserHeightFTDouble;
            UserHeightINDouble = converted.UserHeightINDouble;
            UserHeightInCMDouble = converted.UserHeightInCMDouble;
            UserWeightKgDouble = converted.UserWeightInKGDouble;
            UserWeightLBDouble = converted.UserWeightLBDouble;
            UserWeightInKGDouble = converted.UserWeightInKGDouble;

            if (!converted.Height_Is_Numeric)
            {
                errmsg += "\n" + Translator.Instance["Error_UserHeight_Not_Numeric"];
            }
            else if (UserHeightInCMDouble > Height_CM_Max)
            {
                errmsg += "\n" + Translator.Instance["Error_UserHeight_To_Height"];
            }

            if (!converted.Weight_Is_Numeric)
            {
                errmsg += "\n" + Translator.Instance["Error_UserWeight_Not_Numeric"];
            }

            if (errmsg != "")
            {
                Error_Text = errmsg.Substring(1);
            }

            Can_Calculate = Error_Text == "" && UserHeightInCMDouble > 0 && UserWeightInKGDouble > 0;
        }
    }
}
