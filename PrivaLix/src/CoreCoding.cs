/*
 * Wraps Newtonsoft.Json serialization, Base64 over UTF-8 bytes, and a check for whether text
 * already looks URL-encoded. The JSON wrappers rethrow with throw;, so callers see the original
 * exception and stack. The Base64 helpers map null or empty input to an empty string.
 */
using Newtonsoft.Json;
using System;
using System.Net;
using System.Text;

namespace PrivaLix
{
    public class CoreCoding
    {
        //SERIALIZING AND DESERIALIZING with json.net

        public static string SerializeToJson(object obj)
        {
            try
            {
                return JsonConvert.SerializeObject(obj);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public static T DeserializeFromJson<T>(string jsonObj)
        {
            try
            {
                return JsonConvert.DeserializeObject<T>(jsonObj);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Trims the input, requires matching outer braces or brackets, then counts the text valid
        /// only if it deserializes to T. A null input throws at Trim.
        /// </summary>
        public static bool IsValidJson<T>(string strInput)
        {
            strInput = strInput.Trim();
            if ((strInput.StartsWith("{") && strInput.EndsWith("}")) || //For object
                (strInput.StartsWith("[") && strInput.EndsWith("]"))) //For array
            {
                try
                {
                    T obj = JsonConvert.DeserializeObject<T>(strInput);
                    return true;
                }
                catch //not valid
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        //encoding uses UTF-8, which i think is quite suitable for usage
        //especially if we are not using string handlers or complicated
        //things like encrypting	

        public static string Base64Encode(string plainText)
        {
            //check if the input is empty	
            if (plainText == "" || plainText == null)
            {
                return "";
            }

            var plainTextBytes = System.Text.Encoding.UTF8.GetBytes(plainText);
            return System.Convert.ToBase64String(plainTextBytes);
        }

        public static string Base64Decode(string base64EncodedData)
        {
            //check if the input is empty	
            if (base64EncodedData == "" || base64EncodedData == null)
            {
                return "";
            }

            // Text that is not valid Base64 throws FormatException here, since only empty and null
            // input are caught above.
            var base64EncodedBytes = System.Convert.FromBase64String(base64EncodedData);
            return System.Text.Encoding.UTF8.GetString(base64EncodedBytes);
        }

        /// <summary>
        /// Returns false for text containing angle brackets, quotes or the lowercase word "script".
        /// Otherwise the text counts as encoded when decoding changes it: "a%20b" gives true and "a
        /// b" gives false. "a+b" also gives true, because a plus decodes to a space.
        /// </summary>
        public static Boolean IsURLEncoded(String text)
        {
            if (text.Contains("<"))
                return false;
            if (text.Contains(">"))
                return false;
            if (text.Contains("\""))
                return false;
            if (text.Contains("'"))
                return false;
            if (text.Contains("script"))
                return false;

            return (WebUtility.UrlDecode(text) != text);
        }

        public static bool NeedsURLEncoding(string text)
        {
            // The plain negation, so text rejected for containing "<" or "script" is reported as
            // needing encoding.
            return !IsURLEncoded(text);
        }
    }
}
