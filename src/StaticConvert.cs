/*
 * Converts loosely typed object values to strings, numbers, dates, booleans and bytes without
 * throwing. Null, DBNull and empty strings count as empty and map to a type default, and
 * conversion errors are caught and give that same default. The integer and boolean converters also
 * accept the words true/false, wahr/falsch and ja/nein in any case. LeftStr and Append are string
 * helpers for truncating and joining text.
 */
using System;

namespace LordeTix.Server.Plugin
{
    public class StaticConvert
    {
        public static string AsString(object value, int maxLength)
        {
            string result = AsString(value);
            // A maxLength of zero or less means no limit, e.g. ("abcdef", 3) gives "abc" and
            // ("abcdef", 0) gives "abcdef".
            if (maxLength > 0 && result.Length > maxLength)
            {
                result = result.Substring(0, maxLength);
            }
            return result;
        }

        public static string AsString(object value)
        {
            if (IsEmpty(value))
            {
                return string.Empty;
            }
            if (value.GetType().IsEnum)
            {
                // Enums become their numeric value rather than their member name, e.g. a member
                // with value 2 gives "2".
                return Convert.ToInt32(value).ToString();
            }
            return value.ToString();
        }

        public static bool IsEmpty(object value)
        {
            if (value == null)
            {
                return true;
            }
            if (Convert.IsDBNull(value))
            {
                return true;
            }
            // Only null or zero-length strings count as empty; whitespace such as " " does not.
            if (value is string && string.IsNullOrEmpty(Convert.ToString(value)))
            {
                return true;
            }
            return false;
        }

        public static int AsInteger(object value)
        {
            if (IsEmpty(value))
            {
                return 0;
            }
            try
            {
                if (value is string)
                {
                    // Word matching ignores case: "JA" gives 1 and "Nein" gives 0. Other strings
                    // fall through to Convert.ToInt32, so "12" gives 12 and "abc" gives 0 through
                    // the catch.
                    string text = Convert.ToString(value).ToLower();
                    if (text == "falsch" || text == "false" || text == "nein")
                    {
                        return 0;
                    }
                    if (text == "wahr" || text == "true" || text == "ja")
                    {
                        return 1;
                    }
                }
                return Convert.ToInt32(value);
            }
            catch
            {
                return 0;
            }
        }

        public static int? AsIntegerOrNull(object value)
        {
            if (IsEmpty(value))
            {
                // Unlike AsInteger, empty or unconvertible input gives null instead of 0, so
                // callers can tell "no value" apart from zero.
                return null;
            }
            try
            {
                if (value is string)
                {
                    string text = Convert.ToString(value).ToLower();
                    if (text == "falsch" || text == "false" || text == "nein")
                    {
                        return 0;
                    }
                    if (text == "wahr" || text == "true" || text == "ja")
                    {
                        return 1;
                    }
                }
                return Convert.ToInt32(value);
            }
            catch
            {
                return null;
            }
        }

        public static double AsDouble(object value)
        {
            if (IsEmpty(value))
            {
                return 0.0;
            }
            try
            {
                // String input is parsed with the current culture's number format.
                return Convert.ToDouble(value);
            }
            catch
            {
                return 0.0;
            }
        }

        public static decimal AsDecimal(object value)
        {
            if (IsEmpty(value))
            {
                return decimal.Zero;
            }
            try
            {
                return Convert.ToDecimal(value);
            }
            catch
            {
                return decimal.Zero;
            }
        }

        public static byte AsByte(object value)
        {
            if (IsEmpty(value))
            {
                return 0;
            }
            try
            {
                return Convert.ToByte(value);
            }
            catch
            {
                return 0;
            }
        }

        public static DateTime AsDateTime(object value)
        {
            if (IsEmpty(value))
            {
                return DateTime.MinValue;
            }
            try
            {
                DateTime dateTime = Convert.ToDateTime(value);
                // Any value on 01.01.0001 becomes DateTime.MinValue, so its time of day is
                // dropped.
                if (dateTime.Day == 1 && dateTime.Month == 1 && dateTime.Year == 1)
                {
                    return DateTime.MinValue;
                }

                return dateTime;
            }
            catch
            {
                return DateTime.MinValue;
            }
        }

        public static bool AsBoolean(object value)
        {
            if (IsEmpty(value))
            {
                return false;
            }
            try
            {
                if (value is string)
                {
                    string text = Convert.ToString(value).ToLower();
                    if (text == "falsch" || text == "false" || text == "nein")
                    {
                        return false;
                    }
                    if (text == "wahr" || text == "true" || text == "ja")
                    {
                        return true;
                    }
                    // Other strings are true only if they parse to a nonzero integer: "5" gives
                    // true, while "0" and "abc" give false.
                    return AsInteger(value) != 0;
                }
                // Non-string values use Convert.ToBoolean, so nonzero numbers give true.
                return Convert.ToBoolean(value);
            }
            catch
            {
                return false;
            }
        }

        public static byte AsBit(object Value)
        {
            if (IsEmpty(Value))
            {
                return 0;
            }
            try
            {
                // Maps the AsBoolean result to 1 or 0.
                if (AsBoolean(Value))
                {
                    return 1;
                }
                return 0;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        public static byte[] AsBinary(object value)
        {
            if (IsEmpty(value))
            {
                return null;
            }
            try
            {
                // Values that are not byte arrays give null through the as cast rather than an
                // exception.
                return value as byte[];
            }
            catch
            {
                return null;
            }
        }

        public static bool IsOfNullableType<T>(T o)
        {
            // Decided from the static type argument T and not from o's runtime value, so an int?
            // passed as object gives false.
            return Nullable.GetUnderlyingType(typeof(T)) != null;
        }

        public static string LeftStr(string text, int length)
        {
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }
            // Text that already fits is returned unchanged, e.g. ("abc", 5) gives "abc" and
            // ("abcdef", 3) gives "abc".
            if (text.Length <= length)
            {
                return text;
            }
            return text.Substring(0, length);
        }

        public static string Append(string text, string append, string separator = "\r\n")
        {
            if (text == null)
            {
                text = string.Empty;
            }

            if (!string.IsNullOrEmpty(append))
            {
                // The separator is added only between two non-empty parts: ("", "x") gives "x",
                // ("a", "x") gives "a\r\nx" and ("a", null) gives "a".
                if (!string.IsNullOrEmpty(text))
                {
                    text += separator;
                }
                text += append;
            }
            return text;
        }
    }
}
