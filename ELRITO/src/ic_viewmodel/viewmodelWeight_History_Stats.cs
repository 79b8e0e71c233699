/*
 * Turns a weight entry's insert date into grouping labels: the month number, month name and year
 * as strings, plus a display date. The BMI, weight and state properties are not set by the
 * constructor and keep their defaults until a caller assigns them.
 */
using PrivaLix;
using PrivaLix.config;
using PrivaLix.debug;
using PrivaLix.helper;
using System;

namespace ELRITO.ic_viewmodel
{
    /// <summary>
    /// A view model that holds the statistic date data of a weight history entry
    /// </summary>
    public class viewmodelWeight_History_Stats
    {
        public double Weight_History_UserBMI { get; set; }
        public double Weight_History_UserWeightInKG { get; set; }
        public string Weight_History_BMI_State { get; set; }
        public DateTime Weight_History_Insert_DateTime { get; set; }
        public string BMI_History_Stat_Month { get; set; }
        public string BMI_History_Stat_Month_Name { get; set; }
        public string BMI_History_Stat_Year { get; set; }
        public string BMI_History_Stat_Date { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="viewmodelWeight_History_Stats"/> class.
        /// </summary>
        /// <param name="Weight_History_Insert_DateTime_In">The insert date of the weight history entry.</param>
        public viewmodelWeight_History_Stats(DateTime Weight_History_Insert_DateTime_In)
        {
            CoreLog.debug("viewmodelBMI_History_Stats add", false);
            Weight_History_Insert_DateTime = Weight_History_Insert_DateTime_In;
            // The month number is not zero-padded, so a March entry gives "3".
            BMI_History_Stat_Month = Weight_History_Insert_DateTime_In.Month.ToString();
            BMI_History_Stat_Month_Name = CoreClock.getMonthName(Weight_History_Insert_DateTime_In.Month);
            BMI_History_Stat_Year = Weight_History_Insert_DateTime_In.Year.ToString();
            // The year is compared with DateTime.Now rather than CoreClock. An entry from an
            // earlier year gets CoreClock.getDate, and one from the current year gets
            // CoreClock.getDateShort.
            if (Weight_History_Insert_DateTime_In.Year != DateTime.Now.Year) { BMI_History_Stat_Date = CoreClock.getDate(Weight_History_Insert_DateTime_In,CoreClock.Clock_Format_Local); } else { BMI_History_Stat_Date = CoreClock.getDateShort(Weight_History_Insert_DateTime_In, CoreClock.Clock_Format_Local); }

            CoreLog.debug("viewmodelBMI_History_Stats added " + BMI_History_Stat_Year + " " + BMI_History_Stat_Month_Name, false);
        }
    }
}
