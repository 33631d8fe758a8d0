/*
 * Converts values to and from the text forms used in SQL statements: literals for query text, a
 * fixed date-time format, and integer flags for booleans.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace BarBack.Utility
{
    internal class QueryUtility
    {
        private static string SQL_DATE_FORMAT = "yyyy-MM-dd";
        private static string SQL_DATETIME_FORMAT = "yyyy-MM-dd HH:mm:ss";

        /// <summary>
        /// Builds a literal based on the runtime type, checked in order: null becomes NULL, strings
        /// are single-quoted with inner quotes doubled (it's becomes 'it''s'), bools become 1 or 0,
        /// List&lt;string&gt; and List&lt;int&gt; become comma-separated lists, and
        /// default(DateTime) becomes NULL.
        /// </summary>
        public static string ToSQLValue(object value)
        {
            string result;
            if (value == null)
            {
                result = "NULL";
            }
            else if (value is string)
            {
                string stringData = value as string;
                result = $"'{stringData.Replace("'", "''")}'";
            }
            else if (value is bool)
            {
                result = ((bool)value) ? "1" : "0";
            }
            else if (value is List<string>)
            {
                List<string> l = (List<string>)value;
                string[] printArr = new string[l.Count];
                for (int i = 0; i < l.Count; i++)
                {
                    printArr[i] = l[i].Replace("'", "''");
                }
                result = ArrayListUtility.JoinArray(", ", printArr, "'{0}'");
            }
            else if (value is List<int>)
            {
                List<int> l = (List<int>)value;
                result = ArrayListUtility.JoinArray(", ", l.Select(x => x.ToString()).ToArray(), "{0}");
            }
            else if (value is DateTime)
            {
                DateTime d = (DateTime)value;
                if (d.Equals(default(DateTime)))
                {
                    result = QueryUtility.ToSQLValue(null);
                }
                else
                {
                    result = $"'{QueryUtility.ToDateTimeString(d)}'";
                }
            }
            else
            {
                // Invariant culture keeps numbers culture-neutral, so 1.5 stays 1.5 rather than
                // becoming 1,5.
                result = Convert.ToString(value, CultureInfo.InvariantCulture);
            }
            return result;
        }

        public static DateTime ToDateTime(string d)
        {
            if (string.IsNullOrEmpty(d))
            {
                return default;
            }
            // Requires the exact yyyy-MM-dd HH:mm:ss form; a date-only string or any other text
            // yields default.
            if (DateTime.TryParseExact(d, QueryUtility.SQL_DATETIME_FORMAT, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime result))
            {
                return result;
            }
            return default;
        }

        public static string ToDateTimeString(DateTime d)
        {
            return d.ToString(QueryUtility.SQL_DATETIME_FORMAT);
        }

        /// <summary>
        /// Null and 0 are false, and every other value, negatives included, is true. This mirrors
        /// ToBooleanInt and the 1/0 bool form in ToSQLValue.
        /// </summary>
        public static bool ToBoolean(int? i)
        {
            if (i == null || i == 0)
            {
                return false;
            }
            return true;
        }

        public static int ToBooleanInt(bool b)
        {
            if (!b)
            {
                return 0;
            }
            return 1;
        }
    }
}
