/*
 * Turns C# values into SQL literal text for building query strings. It also converts between
 * DateTime and the text form used in the database, and between booleans and 0/1 integers.
 * DateTime.MinValue stands for a missing date in both directions: it is written as SQL NULL, and
 * empty or unparseable text reads back as it.
 */
using BarBack.Common.Utility;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace BarBack.Infrastructure.Utility
{
    public static class QueryUtility
    {
        public static string ToSQLValue(object value)
        {
            string output;

            if(value == null)
            {
                output = "NULL";
            }
            else if (value is string)
            {
                string s = value as string;
                // Single quotes are doubled, so the input O'Neil becomes 'O''Neil'.
                output = "'" + s.Replace("'", "''") + "'";
            } 
            else if(value is bool)
            {
                // Booleans are written as 1 or 0, the same mapping ToBooleanInt and ToBoolean use.
                output = (bool)value ? "1" : "0"; ;
            } 
            else if (value is List<string>)
            {
                List<string> l = (List<string>)value;

                string[] arr = new string[l.Count];
                for(int i = 0; i < l.Count; i++)
                {
                    // Each element is escaped the same way as a single string before JoinArray
                    // applies the quoting format "'{0}'" and the separator.
                    arr[i] = l[i].Replace("'", "''");
                }

                output = ArrayListUtility.JoinArray(", ", arr, "'{0}'");
            }
            else if (value is List<int>)
            {
                List<int> l = (List<int>)value;

                output = ArrayListUtility.JoinArray(", ", l.Select(x => x.ToString()).ToArray(), "{0}");
            } 
            else if (value is DateTime)
            {
                DateTime d = (DateTime)value;
                // MinValue is treated as "no date" and becomes NULL by recursing with null.
                if(d.Equals(DateTime.MinValue))
                {
                    output = ToSQLValue(null);
                }
                else
                {
                    output = "'" + ToDateTimeString(d) + "'";
                }

            }
            else
            {
                // Any other type, numbers included, is written unquoted through ToString().
                output = value.ToString();
            }

            return output;
        }

        private static string SQL_DATE_FORMAT = "yyyy-MM-dd";
        private static string SQL_DATETIME_FORMAT = "yyyy-MM-dd HH:mm:ss";

        public static DateTime ToDateTime(string d)
        {
            if (string.IsNullOrEmpty(d))
            {
                return DateTime.MinValue;
            }

            DateTime time;
            // Only the exact "yyyy-MM-dd HH:mm:ss" form parses. A date-only string without the
            // time part returns MinValue.
            if (DateTime.TryParseExact(d, SQL_DATETIME_FORMAT, CultureInfo.InvariantCulture, DateTimeStyles.None, out time))
            {
                return time;
            }
            return DateTime.MinValue;
        }
        public static string ToDateTimeString(DateTime d)
        {
            return d.ToString(SQL_DATETIME_FORMAT, CultureInfo.InvariantCulture);
        }

        public static bool ToBoolean(int? i)
        {
            // Null and 0 are false; any other value, negatives included, is true.
            if(i == null || i == 0)
            {
                return false;
            }
            return true;
        }
        public static int ToBooleanInt(bool b)
        {
            if(!b)
            {
                return 0;
            }
            return 1;
        }
    }
}
