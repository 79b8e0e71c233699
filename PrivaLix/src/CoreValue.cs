/*
 * Static helpers that check or convert numbers, booleans and mail addresses. ParseDecimal and
 * ParseDouble decide which of '.' and ',' is the decimal separator by counting them, then parse
 * with the invariant culture. Unparsable text gives 0, and text with two or more of each separator
 * throws.
 */
using System;
using System.Globalization;
using System.Linq;

namespace PrivaLix
{
    public class CoreValue
    {

        /// <summary>
        /// IsNum
        /// </summary>
        public static Boolean IsNum(String ValueToCheck)
        {
            // Only the empty string fails outright. A non-empty, whitespace-only string also gives
            // true, because the negative check requires non-whitespace text. Examples: "12" →
            // true, "1.5" → false, "   " → true. Null passes the != "" test, fails TryParse, and
            // then counts as whitespace, so it returns true.
            Boolean b_return = true;

            if (ValueToCheck != "")
            {
                int IsParsable;
                bool Is_Numeric = int.TryParse(ValueToCheck, out IsParsable);
                if (!String.IsNullOrWhiteSpace(ValueToCheck) && !Is_Numeric)
                {
                    b_return = false;
                }
            }
            else
            {
                b_return = false;
            }

            return b_return;
        }

        /// <summary>
        /// Checks the boxed runtime type, so the string "5" gives false while 5 or 5.0m gives true.
        /// </summary>
        public static Boolean IsNum(object value)
        {
            return value is sbyte
                    || value is byte
                    || value is short
                    || value is ushort
                    || value is int
                    || value is uint
                    || value is long
                    || value is ulong
                    || value is float
                    || value is double
                    || value is decimal;
        }

        /// <summary>
        /// IsDec
        /// </summary>
        public static Boolean IsDec(String ValueToCheck)
        {
            // Dots become commas before parsing with the current culture, so the result depends on
            // the device's number format. Whitespace-only text returns true, and a null argument
            // throws at Replace.
            Boolean b_return = true;

            decimal d;
            bool Is_Numeric = decimal.TryParse(ValueToCheck.Replace('.', ','), out d);
            if (!String.IsNullOrWhiteSpace(ValueToCheck) && !Is_Numeric)
            {
                b_return = false;
            }

            return b_return;
        }

        /// <summary>
        /// Traces: "300,4" has one separator and becomes "300.4". "20,000.4" has one dot, so commas
        /// are dropped, giving 20000.4. "3.940.418" has no comma, so dots are dropped, giving
        /// 3940418. "1.234.567,8" becomes 1234567.8. "1,2.3,4" throws.
        /// </summary>
        public static decimal ParseDecimal(object value)
        {
            decimal return_value;
            var str = value.ToString();

            var parts = str.ToList();

            if (parts.Where(ch => ch == '.' || ch == ',').Count() <= 1) // 2000.3  or  300,4  or just 2000
            {
                // NumberStyles.Currency also accepts signs, a currency symbol and group
                // separators. A failed TryParse leaves return_value at 0, which is then returned.
                decimal.TryParse(str.Replace(',', '.'), System.Globalization.NumberStyles.Currency, System.Globalization.CultureInfo.InvariantCulture, out return_value);
            }
            else if (parts.Where(ch => ch == '.').Count() <= 1)  // if there is only one dot, most probably it is separator for thousands in format 20,000.4
            {
                decimal.TryParse(str.Replace(",", string.Empty), System.Globalization.NumberStyles.Currency, System.Globalization.CultureInfo.InvariantCulture, out return_value);
            }
            else if (parts.Where(ch => ch == ',').Count() <= 1) // if there is only one comma, most probably it is separator for thousands and also a dot for decimal digit - 3.940.418
            {
                decimal.TryParse(str.Replace(".", string.Empty).Replace(',', '.'), System.Globalization.NumberStyles.Currency, System.Globalization.CultureInfo.InvariantCulture, out return_value);
            }
            else
            {
                throw new Exception("Error parsing " + str + " as decimal, try removing thousand separators (if any)");
            }
            return return_value;
        }
        /// <summary>
        /// Same separator rules and traces as ParseDecimal, returning a double. The exception
        /// message also names decimal.
        /// </summary>
        public static double ParseDouble(object value)
        {
            double return_value;
            var str = value.ToString();

            var parts = str.ToList();

            if (parts.Where(ch => ch == '.' || ch == ',').Count() <= 1) // 2000.3  or  300,4  or just 2000
            {
                double.TryParse(str.Replace(',', '.'), NumberStyles.Currency, CultureInfo.InvariantCulture, out return_value);
            }
            else if (parts.Where(ch => ch == '.').Count() <= 1)  // if there is only one dot, most probably it is separator for thousands in format 20,000.4
            {
                double.TryParse(str.Replace(",", string.Empty), NumberStyles.Currency, CultureInfo.InvariantCulture, out return_value);
            }
            else if (parts.Where(ch => ch == ',').Count() <= 1) // if there is only one comma, most probably it is separator for thousands and also a dot for decimal digit - 3.940.418
            {
                double.TryParse(str.Replace(".", string.Empty).Replace(',', '.'), NumberStyles.Currency, CultureInfo.InvariantCulture, out return_value);
            }
            else
            {
                throw new Exception("Error parsing " + str + " as decimal, try removing thousand separators (if any)");
            }

            return return_value;
        }

        public static bool IsValidMail(string email)
        {
            try
            {
                var address = new System.Net.Mail.MailAddress(email);
                var hostParts = address.Host.Split('.');
                if (hostParts.Count() == 1)
                    return false;
                if (hostParts.Last().Length < 2)
                    return false;
                return address.Address == email;
            }
            catch
            {
                return false;
            }
        }

        public static int ConvertBoolToInt(Boolean ValueToConvert)
        {
            if (ValueToConvert)
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Only exactly 1 maps to true; 0, 2 and -1 all give false.
        /// </summary>
        public static Boolean ConvertIntToBool(int ValueToConvert)
        {
            if (ValueToConvert == 1)
            {
                return true;
            }
            return false;
        }
    }
}
