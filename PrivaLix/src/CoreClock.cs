/*
 * Date and time helpers for formatting, differences, day and month names, weekday placeholders,
 * date iteration and Unix timestamps. Most methods take a Clock_Format_Requested flag: when it
 * equals Clock_Format_UTC the input is first converted with ToLocalTime, and any other value
 * leaves it as it is. getDayNameReplacer writes "(WD:n)" tokens that replaceDayName and
 * replaceShortDayName later swap for names from a chosen culture. The check methods treat
 * DateTime.MinValue, which ToDateTimeCorrect returns for timestamps of zero or less, as past any
 * threshold. DateTimeExtension provides the midnight helper that EachInterval uses.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace PrivaLix
{
    public class CoreClock
    {
        /// <summary>
        /// The flags are plain ints, not an enum. DateTimeNow returns UTC for any value other than
        /// 2, but the formatters convert only for exactly 1, so a value such as 0 means UTC in one
        /// place and local in the other.
        /// </summary>
        public static readonly int Clock_Format_UTC = 1;
        public static readonly int Clock_Format_Local = 2;

        /// <summary>
        /// Always uses UTC with millisecond precision and invariant digits, whatever the current
        /// culture.
        /// </summary>
        public static string DateTimeMillisecondsNow()
        {
            return DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
        }

        public static DateTime DateTimeNow(int Clock_Format_Requested)
        {
            if (Clock_Format_Requested == Clock_Format_Local)
                return DateTime.Now;
            else
                return DateTime.UtcNow;
        }

        /// <summary>
        /// Returns a positive number of seconds while input lies in the future and a negative one
        /// once it has passed. The cast truncates toward zero, so 90.7 seconds ahead gives 90.
        /// ToLocalTime treats an Unspecified kind as UTC.
        /// </summary>
        public static long TotalSecondsLeft(DateTime input, int Clock_Format_Requested)
        {
            if (Clock_Format_Requested == Clock_Format_UTC)
                input = input.ToLocalTime();
            return (long)input.Subtract(DateTimeNow(Clock_Format_Local)).TotalSeconds;
        }

        public static string getDate(DateTime input, int Clock_Format_Requested)
        {
            return getDate(input, Clock_Format_Requested, CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Uses the culture's short date pattern, so the same instant can print with different
        /// orders and separators per culture.
        /// </summary>
        public static string getDate(DateTime input, int Clock_Format_Requested, CultureInfo Clock_CultureInfo)
        {
            if (Clock_Format_Requested == Clock_Format_UTC)
                input = input.ToLocalTime();
            return input.ToString(Clock_CultureInfo.DateTimeFormat.ShortDatePattern, Clock_CultureInfo);
        }

        /// <summary>
        /// Treats Timestamp_utc as seconds since the Unix epoch, so 86400 gives one day after the
        /// epoch. With the local flag the epoch itself is local midnight, so the same number gives
        /// a different instant than with UTC.
        /// </summary>
        public static DateTime ToDateTimeCorrect(long Timestamp_utc, int Clock_Format_Requested)
        {
            PrivaLix.debug.CoreLog.debug("classClock ToDateTimeCorrect " + Timestamp_utc, false);
            // Zero and negative timestamps map to DateTime.MinValue, which the check methods then
            // treat as already past any threshold.
            if (Timestamp_utc > 0)
            {
                if (Clock_Format_Requested == Clock_Format_Local)
                    return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Local).AddSeconds(Timestamp_utc);
                else
                    return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(Timestamp_utc);
            }
            else
                return DateTime.MinValue;
        }

        public static string getDateShort(DateTime input, int Clock_Format_Requested)
        {
            return getDateShort(input, Clock_Format_Requested, CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Shortens only a literal "yyyy" in the pattern to "yy". Patterns that use another year
        /// form are left as they are.
        /// </summary>
        public static string getDateShort(DateTime input, int Clock_Format_Requested, CultureInfo Clock_CultureInfo)
        {
            if (Clock_Format_Requested == Clock_Format_UTC)
                input = input.ToLocalTime();
            return input.ToString(Clock_CultureInfo.DateTimeFormat.ShortDatePattern.Replace("yyyy", "yy"), Clock_CultureInfo);
        }

        public static string getDateTimeShort(DateTime input, int Clock_Format_Requested)
        {
            return getDateTimeShort(input, Clock_Format_Requested, CultureInfo.CurrentCulture);
        }

        public static string getDateTimeShort(DateTime input, int Clock_Format_Requested, CultureInfo Clock_CultureInfo)
        {
            if (Clock_Format_Requested == Clock_Format_UTC)
                input = input.ToLocalTime();
            // Joins the culture's short date and short time patterns with one space.
            return input.ToString(Clock_CultureInfo.DateTimeFormat.ShortDatePattern + " " + Clock_CultureInfo.DateTimeFormat.ShortTimePattern, Clock_CultureInfo);
        }

        public static string getDateUS(DateTime input, int Clock_Format_Requested)
        {
            if (Clock_Format_Requested == Clock_Format_UTC)
                input = input.ToLocalTime();
            // Always writes year-month-day with hyphens in invariant culture, whatever the current
            // culture.
            return input.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Formats the value exactly as given, with no kind conversion, so the caller decides
        /// whether it is UTC or local.
        /// </summary>
        public static string getSyncDateTime(DateTime input)
        {
            return input.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Now minus DateTime_End in hours, so the result is positive when the end lies in the
        /// past. Math.Round rounds halves to even: 2.5 hours gives 2 and 3.5 gives 4. The rounded
        /// double is turned into a long through its string form.
        /// </summary>
        public static long getHoursDiffs(DateTime DateTime_End, int Clock_Format_Requested)
        {
            return long.Parse(Math.Round(DateTimeNow(Clock_Format_Requested).Subtract(DateTime_End).TotalHours, 0).ToString());
        }

        public static bool checkHoursDiffs(DateTime DateTime_End, int Clock_Format_Requested, int HoursDiff)
        {
            // DateTime.MinValue counts as past any threshold, so the check passes without
            // comparing.
            if (DateTime_End == DateTime.MinValue)
                return true;

            if (getHoursDiffs(DateTime_End, Clock_Format_Requested) >= HoursDiff)
                return true;
            else
                return false;
        }

        /// <summary>
        /// TimeSpan.Days counts whole elapsed 24-hour spans, not calendar dates: 1 day and 23 hours
        /// gives 1, and an end just before midnight yesterday can give 0.
        /// </summary>
        public static int getDaysDiffs(DateTime DateTime_End, int Clock_Format_Requested)
        {
            return DateTimeNow(Clock_Format_Requested).Subtract(DateTime_End).Days;
        }

        public static int getDaysDiffs(DateTime DateTime_Start, DateTime DateTime_End, int Clock_Format_Requested)
        {
            // End minus start in whole 24-hour spans, truncated toward zero.
            return DateTime_End.Subtract(DateTime_Start).Days;
        }

        public static bool checkDaysDiffs(DateTime DateTime_End, int Clock_Format_Requested, int DaysDiff)
        {
            if (DateTime_End == DateTime.MinValue)
                return true;

            if (getDaysDiffs(DateTime_End, Clock_Format_Requested) >= DaysDiff)
                return true;
            else
                return false;
        }

        public static bool checkDaysDiffs(DateTime DateTime_Start, DateTime DateTime_End, int Clock_Format_Requested, int DaysDiff)
        {
            // Only DateTime_End is tested for MinValue; a MinValue start goes into the
            // subtraction.
            if (DateTime_End == DateTime.MinValue)
                return true;

            if (getDaysDiffs(DateTime_Start, DateTime_End, Clock_Format_Requested) >= DaysDiff)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Counts calendar months and ignores the day. With the end in month 11 of year Y and now
        /// in month 2 of year Y+1, the result is (2 + 12(Y+1)) - (11 + 12Y) = 3, and the last day
        /// of one month to the first day of the next counts as 1.
        /// </summary>
        public static int getMonthsDiffs(DateTime DateTime_End, int Clock_Format_Requested)
        {
            var now = DateTimeNow(Clock_Format_Requested);
            return now.Month + (now.Year * 12) - (DateTime_End.Month + (DateTime_End.Year * 12));
        }

        public static int getMonthsDiffs(DateTime DateTime_Start, DateTime DateTime_End, int Clock_Format_Requested)
        {
            return DateTime_End.Month + (DateTime_End.Year * 12) - (DateTime_Start.Month + (DateTime_Start.Year * 12));
        }

        public static bool checkMonthsDiffs(DateTime DateTime_End, int Clock_Format_Requested, int MonthsDiff)
        {
            if (DateTime_End == DateTime.MinValue)
                return true;

            if (getMonthsDiffs(DateTime_End, Clock_Format_Requested) >= MonthsDiff)
                return true;
            else
                return false;
        }

        public static string getShortDayName(int day)
        {
            return getShortDayName(day, CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// The index follows .NET day order, where 0 is Sunday. Values outside 0 to 6 throw
        /// IndexOutOfRangeException.
        /// </summary>
        public static string getShortDayName(int day, CultureInfo Clock_CultureInfo)
        {
            return Clock_CultureInfo.DateTimeFormat.AbbreviatedDayNames[day];
        }

        public static string getShortDayName(DateTime input, int Clock_Format_Requested)
        {
            return getShortDayName(input, Clock_Format_Requested, CultureInfo.CurrentCulture);
        }

        public static string getShortDayName(DateTime input, int Clock_Format_Requested, CultureInfo Clock_CultureInfo)
        {
            if (Clock_Format_Requested == Clock_Format_UTC)
                input = input.ToLocalTime();
            return input.ToString("ddd", Clock_CultureInfo);
        }

        public static string replaceShortDayName(string String_To_Replace)
        {
            return replaceShortDayName(String_To_Replace, CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Replaces each "(WD:n)" token with the culture's abbreviated name for index n and keeps
        /// the parentheses. The numbering matches the tokens written by getDayNameReplacer, with 0
        /// as Sunday.
        /// </summary>
        public static string replaceShortDayName(string String_To_Replace, CultureInfo Clock_CultureInfo)
        {
            var days = Clock_CultureInfo.DateTimeFormat.AbbreviatedDayNames;
            String_To_Replace = String_To_Replace.Replace("(WD:0)", "(" + days[0] + ")");
            String_To_Replace = String_To_Replace.Replace("(WD:1)", "(" + days[1] + ")");
            String_To_Replace = String_To_Replace.Replace("(WD:2)", "(" + days[2] + ")");
            String_To_Replace = String_To_Replace.Replace("(WD:3)", "(" + days[3] + ")");
            String_To_Replace = String_To_Replace.Replace("(WD:4)", "(" + days[4] + ")");
            String_To_Replace = String_To_Replace.Replace("(WD:5)", "(" + days[5] + ")");
            String_To_Replace = String_To_Replace.Replace("(WD:6)", "(" + days[6] + ")");
            return String_To_Replace;
        }

        public static string getDayName(int day, CultureInfo Clock_CultureInfo)
        {
            return Clock_CultureInfo.DateTimeFormat.DayNames[day];
        }

        public static string getDayName(int day)
        {
            return getDayName(day, CultureInfo.CurrentCulture);
        }

        public static string getDayName(DateTime input, int Clock_Format_Requested)
        {
            return getDayName(input, Clock_Format_Requested, CultureInfo.CurrentCulture);
        }

        public static string getDayName(DateTime input, int Clock_Format_Requested, CultureInfo Clock_CultureInfo)
        {
            if (Clock_Format_Requested == Clock_Format_UTC)
                input = input.ToLocalTime();
            return input.ToString("dddd", Clock_CultureInfo);
        }

        public static string getDayNameReplacer(DateTime input, int Clock_Format_Requested)
        {
            return getDayNameReplacer(input, Clock_Format_Requested, CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Maps the weekday to the token numbering that the replace methods expect: Monday is 1
        /// through Saturday 6, and Sunday falls to the else branch as 0. The culture argument does
        /// not affect the result.
        /// </summary>
        public static string getDayNameReplacer(DateTime input, int Clock_Format_Requested, CultureInfo Clock_CultureInfo)
        {
            if (Clock_Format_Requested == Clock_Format_UTC)
                input = input.ToLocalTime();
            if (input.DayOfWeek == DayOfWeek.Monday)
                return "(WD:1)";
            else if (input.DayOfWeek == DayOfWeek.Tuesday)
                return "(WD:2)";
            else if (input.DayOfWeek == DayOfWeek.Wednesday)
                return "(WD:3)";
            else if (input.DayOfWeek == DayOfWeek.Thursday)
                return "(WD:4)";
            else if (input.DayOfWeek == DayOfWeek.Friday)
                return "(WD:5)";
            else if (input.DayOfWeek == DayOfWeek.Saturday)
                return "(WD:6)";
            else
                return "(WD:0)";
        }

        public static string replaceDayName(string String_To_Replace)
        {
            return replaceDayName(String_To_Replace, CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Same token scheme as replaceShortDayName but with the full day names.
        /// </summary>
        public static string replaceDayName(string String_To_Replace, CultureInfo Clock_CultureInfo)
        {
            var days = Clock_CultureInfo.DateTimeFormat.DayNames;
            String_To_Replace = String_To_Replace.Replace("(WD:0)", "(" + days[0] + ")");
            String_To_Replace = String_To_Replace.Replace("(WD:1)", "(" + days[1] + ")");
            String_To_Replace = String_To_Replace.Replace("(WD:2)", "(" + days[2] + ")");
            String_To_Replace = String_To_Replace.Replace("(WD:3)", "(" + days[3] + ")");
            String_To_Replace = String_To_Replace.Replace("(WD:4)", "(" + days[4] + ")");
            String_To_Replace = String_To_Replace.Replace("(WD:5)", "(" + days[5] + ")");
            String_To_Replace = String_To_Replace.Replace("(WD:6)", "(" + days[6] + ")");
            return String_To_Replace;
        }

        public static string getShortMonthName(int month)
        {
            return getShortMonthName(month, CultureInfo.CurrentCulture);
        }


        /// <summary>
        /// month is 1-based, so 1 gives the first entry. A value of 0 throws
        /// IndexOutOfRangeException.
        /// </summary>
        public static string getShortMonthName(int month, CultureInfo Clock_CultureInfo)
        {
            return Clock_CultureInfo.DateTimeFormat.AbbreviatedMonthNames[month - 1];
        }

        public static string getShortMonthName(DateTime input, int Clock_Format_Requested)
        {
            return getShortMonthName(input, Clock_Format_Requested, CultureInfo.CurrentCulture);
        }

        public static string getShortMonthName(DateTime input, int Clock_Format_Requested, CultureInfo Clock_CultureInfo)
        {
            if (Clock_Format_Requested == Clock_Format_UTC)
                input = input.ToLocalTime();
            return input.ToString("MMM", Clock_CultureInfo);
        }

        public static string getMonthName(int month)
        {
            return getMonthName(month, CultureInfo.CurrentCulture);
        }

        public static string getMonthName(int month, CultureInfo Clock_CultureInfo)
        {
            return Clock_CultureInfo.DateTimeFormat.MonthNames[month - 1];
        }

        /// <summary>
        /// The value is converted here and the same flag is passed on, so the overload converts
        /// again. ToLocalTime leaves a Local-kind value unchanged, so the time is not shifted
        /// twice.
        /// </summary>
        public static string getMonthName(DateTime input, int Clock_Format_Requested)
        {
            if (Clock_Format_Requested == Clock_Format_UTC)
                input = input.ToLocalTime();
            return getMonthName(input, Clock_Format_Requested, CultureInfo.CurrentCulture);
        }

        public static string getMonthName(DateTime input, int Clock_Format_Requested, CultureInfo Clock_CultureInfo)
        {
            if (Clock_Format_Requested == Clock_Format_UTC)
                input = input.ToLocalTime();
            return input.ToString("MMMM", Clock_CultureInfo);
        }

        // This method returns each day between 2 dates.
        public static IEnumerable<DateTime> EachDay(DateTime from, DateTime thru, int Clock_Format_Requested)
        {
            if (Clock_Format_Requested == Clock_Format_UTC)
            {
                from = from.ToLocalTime();
                thru = thru.ToLocalTime();
            }

            for (var day = from.Date; day.Date <= thru.Date; day = day.AddDays(1))
                yield return day;
        }

        /// <summary>
        /// Interval is a count followed by a unit letter: "2W" steps 14 days and "1M" steps one
        /// calendar month. Both bounds are cut to midnight first, and the range is inclusive at
        /// both ends.
        /// </summary>
        public static IEnumerable<DateTime> EachInterval(string Interval, DateTime from, DateTime thru, int Clock_Format_Requested)
        {
            if (Clock_Format_Requested == Clock_Format_UTC)
            {
                from = from.ToLocalTime();
                thru = thru.ToLocalTime();
            }

            from = from.StartOfTheDay();
            thru = thru.StartOfTheDay();

            int Interval_While_Add = 1;
            string Interval_Type = "day";
            // Only the first character is read as the count, so "10D" steps 1 day. A non-digit
            // first character throws FormatException when enumerated. Any other final letter, or
            // an empty string, keeps the default step of one day.
            if (Interval.EndsWith("D"))
            {
                Interval_While_Add = int.Parse(Interval.Substring(0, 1));
                Interval_Type = "day";
            }
            else if (Interval.EndsWith("W"))
            {
                Interval_While_Add = int.Parse(Interval.Substring(0, 1)) * 7;
                Interval_Type = "week";
            }
            else if (Interval.EndsWith("M"))
            {
                Interval_While_Add = int.Parse(Interval.Substring(0, 1));
                Interval_Type = "month";
            }

            if (Interval_Type == "week")
            {
                for (var day = from.Date; day.Date <= thru.Date; day = day.AddDays(Interval_While_Add))
                    yield return day.StartOfTheDay();
            }
            else if (Interval_Type == "month")
            {
                // AddMonths clamps to the month's last day. A start on the 31st drops to the 30th
                // or 28th and keeps that day number for all later steps, because each step builds
                // on the previous value.
                for (var day = from.Date; day.Date <= thru.Date; day = day.AddMonths(Interval_While_Add))
                    yield return day.StartOfTheDay();
            }
            else
            {
                for (var day = from.Date; day.Date <= thru.Date; day = day.AddDays(Interval_While_Add))
                    yield return day.StartOfTheDay();
            }
        }

        /// <summary>
        /// Get local timestamp
        /// </summary>
        public static long GetForLocal()
        {
            // Returns the UTC offset in effect now, in seconds, so +2 hours gives 7200. The offset
            // for the current date is used even when the value is applied to timestamps from other
            // dates.
            return long.Parse(DateTimeOffset.Now.Offset.TotalSeconds.ToString());
        }

        /// <summary>
        /// Add to local timestamp
        /// </summary>
        public static long AddForLocal(long TimestampUTC)
        {
            // Shifts a Unix-seconds value by the current offset: 1000 with a +1 hour offset gives
            // 4600.
            return TimestampUTC + long.Parse(DateTimeOffset.Now.Offset.TotalSeconds.ToString());
        }

        /// <summary>
        /// Add to local clock
        /// </summary>
        public static DateTime AddForLocal(DateTime inputUTC)
        {
            return inputUTC.ToLocalTime();
        }

        public static string getStatMonth(DateTime input, int Clock_Format_Requested)
        {
            // Defaults to invariant culture, so the year and two-digit month joined by an
            // underscore look the same in every culture.
            return getStatMonth(input, Clock_Format_Requested, CultureInfo.InvariantCulture);
        }

        public static string getStatMonth(DateTime input, int Clock_Format_Requested, CultureInfo Clock_CultureInfo)
        {
            if (Clock_Format_Requested == Clock_Format_UTC)
                input = input.ToLocalTime();
            return input.ToString("yyyy_MM", Clock_CultureInfo);
        }

        /// <summary>
        /// Return Date a range backwards from given DateTime
        /// Supported Ranges: 2D, 3D, 1W, 2W, 3W, 1M
        /// </summary>
        /// <param name="input">DateTime to add range</param>
        /// <param name="Range">Range</param>
        public static DateTime subtractRange(DateTime input, string Range)
        {
            // The range strings are distinct, so at most one branch applies. An unknown range
            // returns input unchanged, and "1M" uses AddMonths with end-of-month clamping.
            if (Range == "2D")
                input = input.AddDays(-2);
            if (Range == "3D")
                input = input.AddDays(-3);
            if (Range == "1W")
                input = input.AddDays(-7);
            if (Range == "2W")
                input = input.AddDays(-14);
            if (Range == "3W")
                input = input.AddDays(-21);
            if (Range == "1M")
                input = input.AddMonths(-1);
            return input;
        }

        /// <summary>
        /// Provide date of birth to get current age.
        /// </summary>
        /// <param name="birthDate">DateTime of Birth</param>
        /// <param name="Clock_Format_Requested">Clock_Format_UTC or Clock_Format_Local</param>
        public static int getAge(DateTime birthDate, int Clock_Format_Requested)
        {
            if (Clock_Format_Requested == Clock_Format_UTC)
                birthDate = birthDate.ToLocalTime();

            // Year difference minus one if this year's birthday has not yet come. Someone born in
            // month 6 on day 15 is one year younger on month 6 day 14. A birthday on February 29
            // counts only from March 1 in years without that day.
            int Age = 0;
            try
            {
                PrivaLix.debug.CoreLog.debug("CoreClock getAge " + birthDate.ToString(), false);

                DateTime now = DateTime.Now;

                Age = now.Year - birthDate.Year;
                if (now.Month < birthDate.Month || (now.Month == birthDate.Month && now.Day < birthDate.Day))
                {
                    Age--;
                }
            }
            catch (Exception ex)
            {
                PrivaLix.debug.CoreExceptionHandler.SentryCoreB7Exception(ex);
            }
            return Age;
        }

        /// <summary>
        /// Only stamps a kind on Unspecified values and never shifts the clock time. Values already
        /// marked Utc or Local are returned untouched. This matters because ToLocalTime treats
        /// Unspecified as UTC.
        /// </summary>
        public static DateTime Change_Kind(DateTime DateTime_To_Check, int Clock_Format_Is)
        {
            if (DateTime_To_Check.Kind.Equals(DateTimeKind.Unspecified))
            {
                if (Clock_Format_Is == Clock_Format_UTC)
                    return DateTime.SpecifyKind(DateTime_To_Check, DateTimeKind.Utc);
                else
                    return DateTime.SpecifyKind(DateTime_To_Check, DateTimeKind.Local);
            }
            else
                return DateTime_To_Check;
        }

        /// <summary>
        /// Always returns a date after the given one: asking for the same weekday as DateTime_Now
        /// gives the date seven days later. The time of day is kept.
        /// </summary>
        public static DateTime GetNextWeekday(DateTime DateTime_Now, DayOfWeek day)
        {
            DateTime_Now = DateTime_Now.AddDays(1); // If its the same day you want to set go to the next week
            while (DateTime_Now.DayOfWeek != day)
                DateTime_Now = DateTime_Now.AddDays(1);
            return DateTime_Now;
        }
    }

    /// <summary>
    /// Both helpers build a new DateTime with Unspecified kind, dropping the input's kind.
    /// </summary>
    public static class DateTimeExtension
    {
        public static DateTime StartOfTheDay(this DateTime d)
        {
            return new DateTime(d.Year, d.Month, d.Day, 0, 0, 0);
        }

        public static DateTime EndOfTheDay(this DateTime d)
        {
            // Milliseconds are zero, so times later within the final second, such as 23:59:59.500,
            // compare as after this value.
            return new DateTime(d.Year, d.Month, d.Day, 23, 59, 59);
        }

    }
}
