/*
 * Static helpers that build, shift and overwrite DateTime values, and sort them by weekday, hour
 * band, holiday and week number. CreateDate and ModifyDate clamp out-of-range parts into a valid
 * range. ManipulateDate shifts through DateTime's own Add methods, from years down to seconds.
 * Several holiday checks read the static GeographyLaboratory.CountryCode on each call, so the same
 * date can give different answers as that value changes. The Canadian Thanksgiving check reuses
 * GetNextDayOfWeekFromDate.
 */
using System;
using BarBack.Laboratory;

namespace BarBack.Utility
{
    public static class DateUtility
    {
        /// <summary>
        /// Clamps each part into its valid range rather than rejecting it. The day is clamped
        /// against the length of the already clamped month, so (2023, 2, 30, 25, -5, 70) gives
        /// 2023-02-28 23:00:59.
        /// </summary>
        public static DateTime CreateDate(int year, int month, int day, int hour, int minute, int second)
        {
            int newYear = Math.Max(year, 0);
            int newMonth = month < 1 ? 1 : Math.Min(month, 12);
            int newDay = day < 1 ? 1 : Math.Min(day, DateTime.DaysInMonth(newYear, newMonth));
            int newHour = hour < 0 ? 0 : Math.Min(hour, 23);
            int newMinute = minute < 0 ? 0 : Math.Min(minute, 59);
            int newSecond = second < 0 ? 0 : Math.Min(second, 59);
            return new DateTime(newYear, newMonth, newDay, newHour, newMinute, newSecond);
        }

        public static DateTime ManipulateDate(DateTime d, int yearManipulation, int monthManipulation, int dayManipulation)
        {
            return ManipulateDate(d, yearManipulation, monthManipulation, dayManipulation, 0, 0, 0);
        }

        /// <summary>
        /// Applies the offsets in the order years, months, days, hours, minutes, seconds. Order
        /// matters because AddMonths trims the day to the target month's length: 2024-01-31 with +1
        /// month and +1 day becomes Feb 29, then Mar 1. Zero offsets are skipped, and DateTime's
        /// Add methods throw if the result leaves the DateTime range.
        /// </summary>
        public static DateTime ManipulateDate(DateTime d, int yearManipulation, int monthManipulation, int dayManipulation, int hourManipulation, int minuteManipulation, int secondManipulation)
        {
            DateTime newDateTime = d;
            if (yearManipulation != 0)
            {
                newDateTime = newDateTime.AddYears(yearManipulation);
            }
            if (monthManipulation != 0)
            {
                newDateTime = newDateTime.AddMonths(monthManipulation);
            }
            if (dayManipulation != 0)
            {
                newDateTime = newDateTime.AddDays(dayManipulation);
            }
            if (hourManipulation != 0)
            {
                newDateTime = newDateTime.AddHours(hourManipulation);
            }
            if (minuteManipulation != 0)
            {
                newDateTime = newDateTime.AddMinutes(minuteManipulation);
            }
            if (secondManipulation != 0)
            {
                newDateTime = newDateTime.AddSeconds(secondManipulation);
            }
            return newDateTime;
        }

        /// <summary>
        /// Overwrites only the parts that are non-null by adding the difference between the wanted
        /// value and the current one. Month, day, hour, minute and second are clamped first, and
        /// the year is not clamped.
        /// </summary>
        public static DateTime ModifyDate(DateTime d, int? year, int? month, int? day, int? hour, int? minute, int? second)
        {
            DateTime newDateTime = d;
            if (year != null)
            {
                newDateTime = newDateTime.AddYears((int)year - d.Year);
            }
            if (month != null)
            {
                // AddMonths may trim the day. For example, 2024-01-31 with month 2 becomes Feb 29.
                newDateTime = newDateTime.AddMonths(((int)month < 1 ? 1 : Math.Min((int)month, 12)) - d.Month);
            }
            if (day != null)
            {
                // The length of the month is taken from the already shifted date, so the day clamp
                // follows any year or month change made above.
                int daysInMonth = DateTime.DaysInMonth(newDateTime.Year, newDateTime.Month);
                // The difference uses newDateTime.Day rather than d.Day because AddMonths may have
                // trimmed the day. Continuing the example, a wanted day of 31 clamps to 29, so the
                // step adds 0 days.
                newDateTime = newDateTime.AddDays(((int)day < 1 ? 1 : Math.Min((int)day, daysInMonth)) - newDateTime.Day);
            }
            if (hour != null)
            {
                // Adding years, months or days keeps the time of day, so d's hour still equals the
                // working value's hour here. The same holds for the minute and second steps below.
                newDateTime = newDateTime.AddHours(((int)hour < 0 ? 0 : Math.Min((int)hour, 23)) - d.Hour);
            }
            if (minute != null)
            {
                newDateTime = newDateTime.AddMinutes(((int)minute < 0 ? 0 : Math.Min((int)minute, 59)) - d.Minute);
            }
            if (second != null)
            {
                newDateTime = newDateTime.AddSeconds(((int)second < 0 ? 0 : Math.Min((int)second, 59)) - d.Second);
            }
            return newDateTime;
        }

        /// <summary>
        /// The do-while always advances at least one day, so the result is strictly after d. If d
        /// already falls on dayOfWeek, the result is one week later.
        /// </summary>
        public static DateTime GetNextDayOfWeekFromDate(DateTime d, DayOfWeek dayOfWeek)
        {
            DateTime newDateTime = d;
            do
            {
                newDateTime = ManipulateDate(newDateTime, 0, 0, 1);
            } while (newDateTime.DayOfWeek != dayOfWeek);
            return newDateTime;
        }

        public static bool IsSunday(DateTime d)
        {
            return d.DayOfWeek == DayOfWeek.Sunday;
        }

        public static bool IsMonday(DateTime d)
        {
            return d.DayOfWeek == DayOfWeek.Monday;
        }

        public static bool IsTuesday(DateTime d)
        {
            return d.DayOfWeek == DayOfWeek.Tuesday;
        }

        public static bool IsWednesday(DateTime d)
        {
            return d.DayOfWeek == DayOfWeek.Wednesday;
        }

        public static bool IsThursday(DateTime d)
        {
            return d.DayOfWeek == DayOfWeek.Thursday;
        }

        public static bool IsFriday(DateTime d)
        {
            return d.DayOfWeek == DayOfWeek.Friday;
        }

        public static bool IsSaturday(DateTime d)
        {
            return d.DayOfWeek == DayOfWeek.Saturday;
        }

        /// <summary>
        /// Hours 0 to 2 inclusive. The bands below use an exclusive lower and inclusive upper bound
        /// on the whole hour, and minutes are ignored.
        /// </summary>
        public static bool IsRightAfterMidnight(DateTime d)
        {
            return d.Hour >= 0 && d.Hour <= 2;
        }

        public static bool IsCloseToMidnight(DateTime d)
        {
            return d.Hour > 22 && d.Hour <= 23;
        }

        public static bool IsMorning(DateTime d)
        {
            // Hours 7 to 12.
            return d.Hour > 6 && d.Hour <= 12;
        }

        public static bool IsAfternoon(DateTime d)
        {
            return d.Hour > 12 && d.Hour <= 18;
        }

        public static bool IsEvening(DateTime d)
        {
            // Hours 19 to 23.
            return d.Hour > 18;
        }

        public static bool IsReallyEarlyMorning(DateTime d)
        {
            // Hours 4 and 5.
            return d.Hour > 3 && d.Hour <= 5;
        }

        public static bool IsEarlyMorning(DateTime d)
        {
            return d.Hour > 5 && d.Hour <= 8;
        }

        public static bool IsLateMorning(DateTime d)
        {
            return d.Hour > 8 && d.Hour <= 10;
        }

        public static bool IsReallyLateMorning(DateTime d)
        {
            return d.Hour > 10 && d.Hour <= 12;
        }

        public static bool IsEarlyAfternoon(DateTime d)
        {
            return d.Hour > 12 && d.Hour <= 14;
        }

        public static bool IsLateAfternoon(DateTime d)
        {
            return d.Hour > 14 && d.Hour <= 16;
        }

        public static bool IsReallyLateAfternoon(DateTime d)
        {
            return d.Hour > 16 && d.Hour <= 18;
        }

        public static bool IsEarlyEvening(DateTime d)
        {
            return d.Hour > 18 && d.Hour <= 20;
        }

        public static bool IsLateEvening(DateTime d)
        {
            return d.Hour > 20 && d.Hour <= 22;
        }

        public static bool IsReallyLateEvening(DateTime d)
        {
            // Hours 23 only, the same range as IsCloseToMidnight.
            return d.Hour > 22;
        }

        public static bool IsNewYearsDay(DateTime d)
        {
            string countryCode = GeographyLaboratory.CountryCode;
            // For these three country codes the check always returns false. For every other code,
            // both Dec 31 and Jan 1 count as the holiday.
            if (countryCode.Equals(GeographyLaboratory.COUNTRY_CODE_CHINA) || countryCode.Equals(GeographyLaboratory.COUNTRY_CODE_NORTH_KOREA) || countryCode.Equals(GeographyLaboratory.COUNTRY_CODE_SOUTH_KOREA))
            {
                return false;
            }
            return (d.Month == 12 && d.Day == 31) || (d.Month == 1 && d.Day == 1);
        }

        public static bool IsGroundHogsDay(DateTime d)
        {
            string countryCode = GeographyLaboratory.CountryCode;
            // Returns true only for the United States or Canada codes, on Feb 2.
            if (!countryCode.Equals(GeographyLaboratory.COUNTRY_CODE_UNITED_STATES) && !countryCode.Equals(GeographyLaboratory.COUNTRY_CODE_CANADA))
            {
                return false;
            }
            return d.Month == 2 && d.Day == 2;
        }

        public static bool IsValentinesDay(DateTime d)
        {
            return d.Month == 2 && d.Day == 14;
        }

        public static bool IsAprilFoolsDay(DateTime d)
        {
            return d.Month == 4 && d.Day == 1;
        }

        public static bool IsCincoDeMayo(DateTime d)
        {
            return d.Month == 5 && d.Day == 5;
        }

        public static bool IsAmericanIndependenceDay(DateTime d)
        {
            // Returns true only when the country code is the United States.
            if (!GeographyLaboratory.CountryCode.Equals(GeographyLaboratory.COUNTRY_CODE_UNITED_STATES))
            {
                return false;
            }
            return d.Month == 7 && d.Day == 4;
        }

        public static bool IsStPatricksDay(DateTime d)
        {
            return d.Month == 3 && d.Day == 17;
        }

        /// <summary>
        /// Finds the first Monday of September in the US or Canada. Each branch adds the days from
        /// the weekday of Sep 1 to the next Monday, or zero if Sep 1 is already a Monday. For
        /// example, Sep 1 on a Tuesday adds 6, giving Sep 7. The check then compares only the day
        /// of the month, since the month is already known to be 9.
        /// </summary>
        public static bool IsLaborDay(DateTime d)
        {
            string countryCode = GeographyLaboratory.CountryCode;
            if (!countryCode.Equals(GeographyLaboratory.COUNTRY_CODE_UNITED_STATES) && !countryCode.Equals(GeographyLaboratory.COUNTRY_CODE_CANADA))
            {
                return false;
            }
            if (d.Month != 9)
            {
                return false;
            }
            DateTime startOfMonthDateTime = new DateTime(d.Year, 9, 1);
            DateTime laborDayDateTime = new DateTime(d.Year, 9, 1);
            if (startOfMonthDateTime.DayOfWeek == DayOfWeek.Sunday)
            {
                laborDayDateTime = laborDayDateTime.AddDays(1);
            }
            else if (startOfMonthDateTime.DayOfWeek == DayOfWeek.Monday)
            {
                laborDayDateTime = laborDayDateTime.AddDays(0);
            }
            else if (startOfMonthDateTime.DayOfWeek == DayOfWeek.Tuesday)
            {
                laborDayDateTime = laborDayDateTime.AddDays(6);
            }
            else if (startOfMonthDateTime.DayOfWeek == DayOfWeek.Wednesday)
            {
                laborDayDateTime = laborDayDateTime.AddDays(5);
            }
            else if (startOfMonthDateTime.DayOfWeek == DayOfWeek.Thursday)
            {
                laborDayDateTime = laborDayDateTime.AddDays(4);
            }
            else if (startOfMonthDateTime.DayOfWeek == DayOfWeek.Friday)
            {
                laborDayDateTime = laborDayDateTime.AddDays(3);
            }
            else
            {
                laborDayDateTime = laborDayDateTime.AddDays(2);
            }
            return laborDayDateTime.Day == d.Day;
        }

        public static bool IsHalloween(DateTime d)
        {
            string countryCode = GeographyLaboratory.CountryCode;
            // A new list is built on each call. The check passes only when the current country
            // code is one of these codes and the date is Oct 31.
            if (!new System.Collections.Generic.List<string>()
            {
                GeographyLaboratory.COUNTRY_CODE_UNITED_STATES,
                GeographyLaboratory.COUNTRY_CODE_CANADA,
                GeographyLaboratory.COUNTRY_CODE_MEXICO,
                GeographyLaboratory.COUNTRY_CODE_UNITED_KINGDOM,
                GeographyLaboratory.COUNTRY_CODE_JAPAN,
                GeographyLaboratory.COUNTRY_CODE_SOUTH_KOREA,
                GeographyLaboratory.COUNTRY_CODE_CHINA,
                GeographyLaboratory.COUNTRY_CODE_AUSTRALIA,
                GeographyLaboratory.COUNTRY_CODE_BELIZE,
                GeographyLaboratory.COUNTRY_CODE_CZECHOSLOVAKIA,
                GeographyLaboratory.COUNTRY_CODE_FRANCE,
                GeographyLaboratory.COUNTRY_CODE_GERMANY,
                GeographyLaboratory.COUNTRY_CODE_IRELAND,
                GeographyLaboratory.COUNTRY_CODE_SPAIN,
                GeographyLaboratory.COUNTRY_CODE_SWEDEN
            }.Contains(countryCode))
            {
                return false;
            }
            return d.Month == 10 && d.Day == 31;
        }

        public static bool IsThanksgiving(DateTime d)
        {
            string countryCode = GeographyLaboratory.CountryCode;
            if (!countryCode.Equals(GeographyLaboratory.COUNTRY_CODE_UNITED_STATES) && !countryCode.Equals(GeographyLaboratory.COUNTRY_CODE_CANADA))
            {
                return false;
            }
            // In Canada the holiday is the second Monday of October. Starting from Sep 30 gives
            // the first Monday on or after Oct 1, since the search skips the start date, and
            // adding 7 gives the second. For example, in 2023 the search hits Monday Oct 2, so the
            // result is Oct 9.
            if (countryCode.Equals(GeographyLaboratory.COUNTRY_CODE_CANADA))
            {
                if (d.Month != 10)
                {
                    return false;
                }
                DateTime firstMondayDateTime = GetNextDayOfWeekFromDate(new DateTime(d.Year, 9, 30), DayOfWeek.Monday);
                return firstMondayDateTime.AddDays(7).Day == d.Day;
            }
            if (d.Month != 11)
            {
                return false;
            }
            // In the US the holiday is the fourth Thursday of November. Each branch adds the
            // offset from the weekday of Nov 1 to that Thursday. For example, Nov 1 on a Sunday
            // adds 25, giving Nov 26. Nov 1 on a Friday adds 27, giving Nov 28.
            DateTime startOfMonthDateTime = new DateTime(d.Year, 11, 1);
            DateTime thanksgivingDateTime = new DateTime(d.Year, 11, 1);
            if (startOfMonthDateTime.DayOfWeek == DayOfWeek.Sunday)
            {
                thanksgivingDateTime = thanksgivingDateTime.AddDays(25);
            }
            else if (startOfMonthDateTime.DayOfWeek == DayOfWeek.Monday)
            {
                thanksgivingDateTime = thanksgivingDateTime.AddDays(24);
            }
            else if (startOfMonthDateTime.DayOfWeek == DayOfWeek.Tuesday)
            {
                thanksgivingDateTime = thanksgivingDateTime.AddDays(23);
            }
            else if (startOfMonthDateTime.DayOfWeek == DayOfWeek.Wednesday)
            {
                thanksgivingDateTime = thanksgivingDateTime.AddDays(22);
            }
            else if (startOfMonthDateTime.DayOfWeek == DayOfWeek.Thursday)
            {
                thanksgivingDateTime = thanksgivingDateTime.AddDays(21);
            }
            else if (startOfMonthDateTime.DayOfWeek == DayOfWeek.Friday)
            {
                thanksgivingDateTime = thanksgivingDateTime.AddDays(27);
            }
            else
            {
                thanksgivingDateTime = thanksgivingDateTime.AddDays(26);
            }
            return thanksgivingDateTime.Day == d.Day;
        }

        public static bool IsBirthday(DateTime d)
        {
            // A fixed date, Dec 14, with no country condition.
            return d.Month == 12 && d.Day == 14;
        }

        public static bool IsChristmas(DateTime d)
        {
            // Both Dec 24 and Dec 25 count.
            return d.Month == 12 && (d.Day == 24 || d.Day == 25);
        }

        /// <summary>
        /// Computes a Monday-based week number with the first-four-day rule. Sunday's value of 0 is
        /// mapped to 7, and the date is moved to the Thursday of its Monday-to-Sunday week before
        /// the current culture's calendar is asked. Moving to Thursday keeps dates near the turn of
        /// the year in the right year's week. For example, Monday 2025-12-29 moves 3 days to
        /// Thursday 2026-01-01, which is week 1.
        /// </summary>
        public static int GetWeekOfYear(DateTime d)
        {
            int dayOfWeekForCurrentCultureFirstDayOfWeek = (int)System.Globalization.CultureInfo.CurrentCulture.Calendar.GetDayOfWeek(d);
            return System.Globalization.CultureInfo.CurrentCulture.Calendar.GetWeekOfYear(d.AddDays(4 - (dayOfWeekForCurrentCultureFirstDayOfWeek == 0 ? 7 : dayOfWeekForCurrentCultureFirstDayOfWeek)), System.Globalization.CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
        }
    }
}
