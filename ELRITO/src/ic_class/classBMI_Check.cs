using System;
using System.Globalization;

namespace ELRITO.ic_class
{
    /// <summary>
    /// Turns the height and weight entry texts of a person form into numbers in both units. The
    /// unit picked decides which entries are read; the other unit is converted from it. Empty or
    /// unparsable text counts as 0.
    /// </summary>
    public class classBMI_Check
    {
        /// <summary>
        /// 1 in = 2.54 cm, 1 lb = 0.45359237 kg.
        /// </summary>
        internal const double CM_Per_Inch = 2.54;
        internal const double KG_Per_LB = 0.45359237;

        /// <summary>
        /// True when the height converts to more than 0 cm. The weight is optional.
        /// </summary>
        public bool Can_Calculate { get; private set; }

        /// <summary>
        /// Whether the entries of the picked unit are empty or numbers; hidden entries are not judged.
        /// </summary>
        public bool Height_Is_Numeric { get; private set; }
        public bool Weight_Is_Numeric { get; private set; }

        public double UserHeightCMDouble { get; private set; }
        public double UserHeightFTDouble { get; private set; }
        public double UserHeightINDouble { get; private set; }
        public double UserHeightInCMDouble { get; private set; }
        public double UserWeightInKGDouble { get; private set; }
        public double UserWeightLBDouble { get; private set; }

        /// <summary>
        /// Only "cm" reads the cm entry; any other height picker value reads ft + in. Only "lb"
        /// reads the lb entry; any other weight picker value reads kg. Values in the picked unit
        /// are kept as typed; converted values are rounded to one decimal, and a cm height is
        /// split into whole feet and whole inches.
        /// </summary>
        public classBMI_Check(string HeightPicker, string HeightCM, string HeightFT, string HeightIN, string WeightPicker, string WeightKG, string WeightLB)
        {
            bool height_CM_Ok = Try_Parse(HeightCM, out double height_CM);
            bool height_FT_Ok = Try_Parse(HeightFT, out double height_FT);
            bool height_IN_Ok = Try_Parse(HeightIN, out double height_IN);
            bool weight_KG_Ok = Try_Parse(WeightKG, out double weight_KG);
            bool weight_LB_Ok = Try_Parse(WeightLB, out double weight_LB);

            if (HeightPicker == "cm")
            {
                Height_Is_Numeric = height_CM_Ok;
                UserHeightCMDouble = height_CM;
                // e.g. 180 cm = 70.87 in, rounded to 71 in = 5 ft 11 in.
                double total_Inch = Math.Round(height_CM / CM_Per_Inch);
                UserHeightFTDouble = Math.Floor(total_Inch / 12);
                UserHeightINDouble = total_Inch - UserHeightFTDouble * 12;
            }
            else
            {
                Height_Is_Numeric = height_FT_Ok && height_IN_Ok;
                UserHeightFTDouble = height_FT;
                UserHeightINDouble = height_IN;
                UserHeightCMDouble = Math.Round((height_FT * 12 + height_IN) * CM_Per_Inch, 1);
            }
            UserHeightInCMDouble = UserHeightCMDouble;

            if (WeightPicker == "lb")
            {
                Weight_Is_Numeric = weight_LB_Ok;
                UserWeightLBDouble = weight_LB;
                UserWeightInKGDouble = Math.Round(weight_LB * KG_Per_LB, 1);
            }
            else
            {
                Weight_Is_Numeric = weight_KG_Ok;
                UserWeightInKGDouble = weight_KG;
                UserWeightLBDouble = Math.Round(weight_KG / KG_Per_LB, 1);
            }

            Can_Calculate = UserHeightInCMDouble > 0;
        }

        /// <summary>
        /// Accepts both "." and "," as the decimal mark, so typed text and text made by
        /// double.ToString() in any culture parse the same. Empty text gives 0 and counts as
        /// parsed; unparsable text gives 0 and returns false.
        /// </summary>
        internal static bool Try_Parse(string Text_In, out double Value_Out)
        {
            Value_Out = 0;
            if (string.IsNullOrWhiteSpace(Text_In))
            {
                return true;
            }
            return double.TryParse(Text_In.Trim().Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out Value_Out);
        }
    }
}
