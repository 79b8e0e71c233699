using PrivaLix.debug;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace PrivaLix
{
	/// <summary>
	/// Clock local.
	/// This class handles all conversions and all depencies with the Clock, Date, Datum, Zeit, Uhrzeit.
	/// 
	/// IMPORTANT! All Clock and Date uses for conversions, calculation the DateTime.Kind=DateTimeKind.Utc.
	/// 
	/// </summary>
	public class classClockLocal
	{
		/// <summary>
		/// Returns the current time as DateTime. The time is the local time. Using this function should only for sentence, but not for calculations.
		/// </summary>
		/// <returns>The now.</returns>
		public static DateTime DateTimeNow () {
			return DateTime.Now;
		}

		/// <summary>
		/// Converts from timestamp to DataTime as local time.
		/// </summary>
		/// <returns>time as DateTime as local time</returns>
		/// <param name="Timestamp">Timestamp as long.</param>
		public static DateTime ToDateTimeDP(long Timestamp) {

			CoreLog.debug ("classClockLocal ToDateTime " + Timestamp.ToString (),false);
			// The epoch is built as UTC so AddSeconds counts real elapsed seconds; only the final
			// ToLocalTime applies the device time zone. Example: 86400 gives 1970-01-02 00:00 UTC,
			// then shifted to local time.
			DateTime DateTime_Date = new DateTime (1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
			DateTime_Date = DateTime_Date.AddSeconds (Timestamp);
			return DateTime_Date.ToLocalTime ();
		}

		/// <summary>
		/// Converts from DataTime to timestamp. The timestamp is only valid for one unique timezone. The device makes an mistake if the device changes his timezone in the time. The timestamp supports only one timezone! 
		/// </summary>
		/// <returns>The timestamp as long</returns>
		/// <param name="input">DateTime as Local</param>
		public static long ToUnixTimeDP(DateTime input) {
			// The epoch here has Kind Unspecified, and Subtract ignores Kind, so the UTC value is
			// compared with midnight 1970-01-01 as plain ticks. The cast to long drops the
			// fractional seconds, so 1.9 seconds becomes 1.
			return  (long)input.ToUniversalTime().Subtract(new DateTime (1970, 1, 1, 0, 0, 0)).TotalSeconds;
		}

		/// <summary>
		/// Get the totalseconds left between input (date) and now. If the date is in past the function return negative numbers.
		/// </summary>
		/// <returns>The seconds left as long</returns>
		/// <param name="input">DateTime which to left.</param>
		public static long TotalSecondsLeftDP(DateTime input) {
			// Both sides are UTC, so a daylight saving change between now and the input does not
			// shift the result. The cast truncates toward zero, so -0.5 seconds becomes 0.
			return (long)input.ToUniversalTime().Subtract(DateTime.UtcNow).TotalSeconds;
		}

		/// <summary>
		/// Returns the unixtimestamp from now in seconds.
		/// </summary>
		/// <returns>The now as long</returns>
		public static long UnixTimeNowDP() {
			// Integer division drops the milliseconds. For example, 1500 ms gives 1 second.
			return (DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()/1000);
		}

		/// <summary>
		/// Formats the input date as string using local currentculture. 
		/// </summary>
		/// <returns>The datein string</returns>
		/// <param name="input">Input as DateTime.</param>
		public static string getDate(DateTime input) {
			// The pattern and the culture both come from CurrentCulture, so the output follows the
			// device language at the moment of the call.
			return input.ToString (CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern,CultureInfo.CurrentCulture);
		}

		/// <summary>
		/// Formats the input date and time as string using local currentculture. 
		/// </summary>
		/// <returns>The datein string</returns>
		/// <param name="input">Input as DateTime.</param>
		public static string getDateTimeShort(DateTime input) {
			return input.ToString (CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern+" "+ CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern,CultureInfo.CurrentCulture);
		}

		/// <summary>
		/// Formats the date as americn string date. This is global for normal databases and resource names.
		/// </summary>
		/// <returns>The datein string</returns>
		/// <param name="input">Input as DateTime.</param>
		public static string getDateUS(DateTime input) {
			// The invariant culture keeps the Gregorian calendar and separators whatever the
			// device culture is.
			return input.ToString ("yyyy-MM-dd",CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Gets the difference in hours between selected end time and now. The function cuts all smaller time units than hours.
		/// </summary>
		/// <returns>The hours diffs as long</returns>
		/// <param name="DateTime_End">Date time end.</param>
		public static long getHoursDiffs(DateTime DateTime_End) {
			// The total hours, truncated toward zero. For example, 1 day 3 hours gives 27.
			// Positive when DateTime_End is in the past.
			return (long)DateTimeNow ().Subtract (DateTime_End).TotalHours;
		}

		/// <summary>
		/// Gets the difference in days between selected end time and now. The function cuts all smaller time units than days.
		/// </summary>
		/// <returns>The days diffs as long</returns>
		/// <param name="DateTime_End">Date time end.</param>
		public static long getDaysDiffs(DateTime DateTime_End) {
			// TimeSpan.Days is the whole days, truncated toward zero. For example, 1 day 23 hours
			// gives 1. Positive when DateTime_End is in the past.
			return DateTimeNow ().Subtract (DateTime_End).Days;
		}

		/// <summary>
		/// Gets the difference in days between selected start time and end time. The function cuts all smaller time units than days.
		/// </summary>
		/// <returns>The days diffs as long</returns>
		/// <param name="DateTime_Start">Date time start.</param>
		/// <param name="DateTime_End">Date time end.</param>
		public static long getDaysDiffs(DateTime DateTime_Start, DateTime DateTime_End) {
			// The result is negative when DateTime_Start is after DateTime_End. Both values are
			// used as given, so mixing local and UTC kinds is not corrected.
			return DateTime_End.Subtract (DateTime_Start).Days;
		}

		/// <summary>
		/// Gets the shortname day name on using the number of the day: 0 -> Sunday
		/// </summary>
		/// <returns>The day name as string.</returns>
		/// <param name="day">Day in numeric form. Sunday is 0 .</param>
		public static string getShortDayName(int day) {
			// The index follows DayOfWeek, where 0 is Sunday. Any value outside 0 to 6 throws
			// IndexOutOfRangeException.
			return CultureInfo.CurrentCulture.DateTimeFormat.AbbreviatedDayNames[day];
		}

		/// <summary>
		/// Gets the day name of the input DateTime.
		/// </summary>
		/// <returns>The day name.</returns>
		/// <param name="day">Input DateTime.</param>
		public static string getShortDayName(DateTime day) {
			return day.ToString ("ddd",CultureInfo.CurrentCulture);
		}

		/// <summary>
		/// Replaces the day numbers in the language specific day names. & returns the replaced string.
		/// </summary>
		/// <returns>The day name to number.</returns>
		/// <param name="String_To_Replace">String_To_Replace to search.</param>
		public static string replaceShortDayName(string String_To_Replace) {
			// This is an array of 7 names, starting with Sunday at index 0, matching the "(WD:n)"
			// tokens below.
			String[] Days = CultureInfo.CurrentCulture.DateTimeFormat.AbbreviatedDayNames;

			// Each replacement keeps the parentheses. For example, "(WD:1)" becomes "(Mon)" in
			// English. A null input throws NullReferenceException.
			String_To_Replace = String_To_Replace.Replace ("(WD:0)", "("+Days[0]+")");
			String_To_Replace = String_To_Replace.Replace ("(WD:1)", "("+Days[1]+")");
			String_To_Replace = String_To_Replace.Replace ("(WD:2)", "("+Days[2]+")");
			String_To_Replace = String_To_Replace.Replace ("(WD:3)", "("+Days[3]+")");
			String_To_Replace = String_To_Replace.Replace ("(WD:4)", "("+Days[4]+")");
			String_To_Replace = String_To_Replace.Replace ("(WD:5)", "("+Days[5]+")");
			String_To_Replace = String_To_Replace.Replace ("(WD:6)", "("+Days[6]+")");

			return String_To_Replace;
		}

		/// <summary>
		/// Gets the day name on using the number of the day: 0 -> Sunday
		/// </summary>
		/// <returns>The day name as string.</returns>
		/// <param name="day">Day in numeric form. Sunday is 0 .</param>
		public static string getDayName(int day) {
			// The index follows DayOfWeek, where 0 is Sunday. Any value outside 0 to 6 throws.
			return CultureInfo.CurrentCulture.DateTimeFormat.DayNames[day];
		}

		/// <summary>
		/// Gets the day name of the input DateTime (for example Monday, Tuesday...).
		/// </summary>
		/// <returns>The day name.</returns>
		/// <param name="day">Input DateTime.</param>
		public static string getDayName(DateTime day) {
			return day.ToString ("dddd",CultureInfo.CurrentCulture);
		}

		/// <summary>
		/// Replaces the day numbers in the language specific day names. & returns the replaced string with full names of the day (for example Monday, Tuesday...).
		/// </summary>
		/// <returns>The day name to number.</returns>
		/// <param name="String_To_Replace">String_To_Replace to search.</param>
		public static string replaceDayName(string String_To_Replace) {
			// These are the full day names, indexed the same way as in replaceShortDayName.
			String[] Days = CultureInfo.CurrentCulture.DateTimeFormat.DayNames;

			String_To_Replace = String_To_Replace.Replace ("(WD:0)", "("+Days[0]+")");
			String_To_Replace = String_To_Replace.Replace ("(WD:1)", "("+Days[1]+")");
			String_To_Replace = String_To_Replace.Replace ("(WD:2)", "("+Days[2]+")");
			String_To_Replace = String_To_Replace.Replace ("(WD:3)", "("+Days[3]+")");
			String_To_Replace = String_To_Replace.Replace ("(WD:4)", "("+Days[4]+")");
			String_To_Replace = String_To_Replace.Replace ("(WD:5)", "("+Days[5]+")");
			String_To_Replace = String_To_Replace.Replace ("(WD:6)", "("+Days[6]+")");

			return String_To_Replace;
		}

		/// <summary>
		/// Gets the month name on using the number of the month: 1 -> Jan
		/// </summary>
		/// <returns>The month name as string.</returns>
		/// <param name="month">Month in numeric form. Jan is 1.</param>
		public static string getShortMonthName(int month) {
			// The month number is 1-based, so it is shifted to the 0-based array. The array has 13
			// entries, and the last is usually empty, so 13 returns an empty string while 0 or 14
			// throws.
			return CultureInfo.CurrentCulture.DateTimeFormat.AbbreviatedMonthNames[month-1];
		}

		/// <summary>
		/// Gets the short month name of the input DateTime.
		/// </summary>
		/// <returns>The month name as string.</returns>
		/// <param name="month">Input DateTime.</param>
		public static string getShortMonthName(DateTime month) {
			return month.ToString ("MMM",CultureInfo.CurrentCulture);
		}

		/// <summary>
		/// Gets the month name on using the number of the month: 1 -> January
		/// </summary>
		/// <returns>The month name as string.</returns>
		/// <param name="month">Month in numeric form. January is 1.</param>
		public static string getMonthName(int month) {
			// The same 1-based shift applies here. For example, 1 gives MonthNames[0], January in
			// English.
			return CultureInfo.CurrentCulture.DateTimeFormat.MonthNames[month-1];
		}

		/// <summary>
		/// Gets the month name of the input DateTime.
		/// </summary>
		/// <returns>The month name as string.</returns>
		/// <param name="month">Input DateTime.</param>
		public static string getMonthName(DateTime month) {
			return month.ToString ("MMMM",CultureInfo.CurrentCulture);
		}

		/// <summary>
		/// Iterating through all days in range from to thru.
		/// fe: foreach (DateTime day in EachDay(new DateTime(1887, 11, 30), DateTime.Today))
		/// </summary>
		/// <returns>every day in range</returns>
		/// <param name="from">From as DateTime.</param>
		/// <param name="thru">Thru as DateTime.</param>
		public static IEnumerable<DateTime> EachDay(DateTime from, DateTime thru)
		{
			// The time parts are stripped, so both ends are included. For example, 1 Jan 23:00
			// through 3 Jan 01:00 yields 1, 2 and 3 Jan. If from is after thru, nothing is
			// yielded.
			for(var day = from.Date; day.Date <= thru.Date; day = day.AddDays(1))
				yield return day;
		}
	}
}
