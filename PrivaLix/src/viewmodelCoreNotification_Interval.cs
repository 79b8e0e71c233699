/*
 * Derives a repeating notification's schedule from an interval code: a leading digit followed by
 * D, W or M, or a three-letter weekday such as "Mon". The constructor starts from local now. If a
 * notification of the same type and interval already exists, its local time becomes the start;
 * otherwise the start moves forward by one interval. Interval_Run receives the repeat step, and
 * the end is computed from now plus a span chosen by the code.
 */
using System;
using PrivaLix.debug;
using PrivaLix.db;

namespace PrivaLix
{
    public class viewmodelCoreNotification_Interval
    {

        public DateTime Interval_Start_DateTime { get; set; }
        public DateTime Interval_End_DateTime { get; set; }
        public String Interval_In { get; set; } = "";
        /// <summary>
        /// Stays "1D" when Interval_In matches none of the rules, for example "" or "3Y".
        /// </summary>
        public String Interval_Run { get; set; } = "1D";

        public viewmodelCoreNotification_Interval(string Resync_Type, String Notification_Interval)
        {
            Boolean b_New_Interval = true;
            Interval_Start_DateTime = CoreClock.DateTimeNow(CoreClock.Clock_Format_Local);
            // The end is copied from now before the start can be replaced. End_DateTime therefore
            // measures from now, even when the start comes from a stored notification.
            Interval_End_DateTime = Interval_Start_DateTime;
            Interval_In = Notification_Interval;


            // Get First of Type
            table_notification_list coreNotification_FoundInList = CoreNotification.First_By_Type_And_Interval(Resync_Type, Interval_In);
            CoreLog.debugJSON("viewmodelCoreNotification_Interval First_By_Type_And_Interval", coreNotification_FoundInList);

            // Reusing the existing start keeps a new schedule in step with the earlier one, and it
            // skips moving the start forward.
            if (coreNotification_FoundInList != null)
            {
                this.Interval_Start_DateTime = coreNotification_FoundInList.Notification_List_DateTime_Local;
                b_New_Interval = false;
            }

            if (b_New_Interval)
            {
                Start_DateTime();
            }

            Interval_Run_Check();

            End_DateTime();

            CoreLog.debug("viewmodelCoreNotification_Interval Interval_Run " + Interval_Run +
                          " Interval_Start_DateTime " + Interval_Start_DateTime +
                          " Interval_End_DateTime " + Interval_End_DateTime);

        }

        /// <summary>
        /// Only the first character is read as the count. "3D" adds 3 days, "2W" adds 14 days, "1M"
        /// adds 1 month, and "12D" reads "1" and adds 1 day. A non-digit first character, as in
        /// "D", makes int.Parse throw. The suffix checks are case-sensitive, so "Wed" reaches its
        /// own branch, and unknown codes leave the start unchanged.
        /// </summary>
        private void Start_DateTime()
        {
            if (Interval_In.EndsWith("D") == true)
            {
                this.Interval_Start_DateTime = Interval_Start_DateTime.AddDays(int.Parse(Interval_In.Substring(0, 1)));
            }
            else if (Interval_In.EndsWith("W") == true)
            {
                this.Interval_Start_DateTime = Interval_Start_DateTime.AddDays(int.Parse(Interval_In.Substring(0, 1)) * 7);
            }
            else if (Interval_In.EndsWith("M") == true)
            {
                this.Interval_Start_DateTime = Interval_Start_DateTime.AddMonths(int.Parse(Interval_In.Substring(0, 1)));
            }
            else if (Interval_In == "Mon")
            {
                // The weekday choice is delegated to CoreClock.GetNextWeekday, starting from local
                // now.
                this.Interval_Start_DateTime = CoreClock.GetNextWeekday(Interval_Start_DateTime, DayOfWeek.Monday);
            }
            else if (Interval_In == "Tue")
            {
                this.Interval_Start_DateTime = CoreClock.GetNextWeekday(Interval_Start_DateTime, DayOfWeek.Tuesday);
            }
            else if (Interval_In == "Wed")
            {
                this.Interval_Start_DateTime = CoreClock.GetNextWeekday(Interval_Start_DateTime, DayOfWeek.Wednesday);
            }
            else if (Interval_In == "Thu")
            {
                this.Interval_Start_DateTime = CoreClock.GetNextWeekday(Interval_Start_DateTime, DayOfWeek.Thursday);
            }
            else if (Interval_In == "Fri")
            {
                this.Interval_Start_DateTime = CoreClock.GetNextWeekday(Interval_Start_DateTime, DayOfWeek.Friday);
            }
            else if (Interval_In == "Sat")
            {
                this.Interval_Start_DateTime = CoreClock.GetNextWeekday(Interval_Start_DateTime, DayOfWeek.Saturday);
            }
            else if (Interval_In == "Sun")
            {
                this.Interval_Start_DateTime = CoreClock.GetNextWeekday(Interval_Start_DateTime, DayOfWeek.Sunday);
            }
        }

        /// <summary>
        /// Count codes are reused as their own step, and every weekday code repeats weekly as "1W".
        /// Any other code keeps the default "1D".
        /// </summary>
        private void Interval_Run_Check()
        {
            if (Interval_In.EndsWith("D") == true)
            {
                this.Interval_Run = Interval_In;
            }
            else if (Interval_In.EndsWith("W") == true)
            {
                this.Interval_Run = Interval_In;
            }
            else if (Interval_In.EndsWith("M") == true)
            {
                this.Interval_Run = Interval_In;
            }
            else if (Interval_In == "Mon")
            {
                this.Interval_Run = "1W";
            }
            else if (Interval_In == "Tue")
            {
                this.Interval_Run = "1W";
            }
            else if (Interval_In == "Wed")
            {
                this.Interval_Run = "1W";
            }
            else if (Interval_In == "Thu")
            {
                this.Interval_Run = "1W";
            }
            else if (Interval_In == "Fri")
            {
                this.Interval_Run = "1W";
            }
            else if (Interval_In == "Sat")
            {
                this.Interval_Run = "1W";
            }
            else if (Interval_In == "Sun")
            {
                this.Interval_Run = "1W";
            }
        }

        /// <summary>
        /// Example with now on 10 January: "1D" ends on 24 January, "2W" on 10 May, and "Mon" on 10
        /// March. Codes without their own branch, such as "7D", "3W" or "2M", also fall to the
        /// two-month default.
        /// </summary>
        private void End_DateTime()
        {
            if (Interval_In == "1D")
            {
                this.Interval_End_DateTime = Interval_End_DateTime.AddDays(7 * 2); // The first 14 
            }
            else if (Interval_In == "2D")
            {
                this.Interval_End_DateTime = Interval_End_DateTime.AddMonths(1);        // from the first 2 day per month;
            }
            else if (Interval_In == "3D")
            {
                this.Interval_End_DateTime = Interval_End_DateTime.AddMonths(1);        // from the first 3 day per month;
            }
            else if (Interval_In == "4D")
            {
                this.Interval_End_DateTime = Interval_End_DateTime.AddMonths(2);        // from the first 4 day per two month;
            }
            else if (Interval_In == "5D")
            {
                this.Interval_End_DateTime = Interval_End_DateTime.AddMonths(2);        // from the first 5 day per two month;
            }
            else if (Interval_In == "6D")
            {
                this.Interval_End_DateTime = Interval_End_DateTime.AddMonths(2);        // from the first 6 day per two month;
            }
            else if (Interval_In == "1W")
            {
                this.Interval_End_DateTime = Interval_End_DateTime.AddMonths(2);        // from the first 1 month every first week;
            }
            else if (Interval_In == "2W")
            {
                this.Interval_End_DateTime = Interval_End_DateTime.AddMonths(4);        // from the first 2 month every first two weeks;
            }
            else if (Interval_In == "1M")
            {
                this.Interval_End_DateTime = Interval_End_DateTime.AddMonths(4);        // from the first 4 month;
            }
            else
            {
                this.Interval_End_DateTime = Interval_End_DateTime.AddMonths(2);        // Day and weekday
            }
        }

    }
}
