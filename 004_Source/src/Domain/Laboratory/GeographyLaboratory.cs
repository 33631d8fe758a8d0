using System;
using System.Collections.Generic;

using BarBack.Common.Enum;
using BarBack.Infrastructure;

namespace BarBack.Domain.Laboratory
{

	/// <summary>
	/// A static class that deals with geographic-related things that barbacks 
	/// may need to know.
	/// </summary>
	public static class GeographyLaboratory
	{
		#region ------------------- C O N S T A N T S ----------------------------->

		public static string COUNTRY_CODE_AUSTRALIA = "AU";
		public static string COUNTRY_CODE_AUSTRIA = "AT";
		public static string COUNTRY_CODE_BELIZE = "BZ";
		public static string COUNTRY_CODE_CANADA = "CA";
		public static string COUNTRY_CODE_CHINA = "CN";
		public static string COUNTRY_CODE_CZECHOSLOVAKIA = "CS";
		public static string COUNTRY_CODE_DENMARK = "DK";
		public static string COUNTRY_CODE_FINLAND = "FI";
		public static string COUNTRY_CODE_FRANCE = "FR";
		public static string COUNTRY_CODE_GERMANY = "DE";
		public static string COUNTRY_CODE_HONG_KONG = "HK";
		public static string COUNTRY_CODE_HUNGARY = "HU";
		public static string COUNTRY_CODE_ICELAND = "IS";
		public static string COUNTRY_CODE_IRELAND = "IE";
		public static string COUNTRY_CODE_ITALY = "IT";
		public static string COUNTRY_CODE_JAPAN = "JP";
		public static string COUNTRY_CODE_LIBERIA = "LR";
		public static string COUNTRY_CODE_MEXICO = "MX";
		public static string COUNTRY_CODE_MYANMAR = "MM";
		public static string COUNTRY_CODE_NETHERLANDS = "NL";
		public static string COUNTRY_CODE_NEW_ZEALAND = "NZ";
		public static string COUNTRY_CODE_NORTH_KOREA = "KP";
		public static string COUNTRY_CODE_POLAND = "PL";
		public static string COUNTRY_CODE_PORTUGAL = "PT";
		public static string COUNTRY_CODE_SOUTH_KOREA = "KR";
		public static string COUNTRY_CODE_SPAIN = "ES";
		public static string COUNTRY_CODE_SWEDEN = "SE";
		public static string COUNTRY_CODE_SWITZERLAND = "CH";
		public static string COUNTRY_CODE_UNITED_KINGDOM = "GB";
		public static string COUNTRY_CODE_UNITED_STATES = "US";

		#endregion ------------------------------------------------------------------

		#region -------------------- F I E L D ------------------------------------>

		/// <summary>
		/// Zero marks "not computed yet". Once the property sets a value it never resets it, so
		/// changing CountryCode after the first read does not change this value.
		/// </summary>
		private static float m_StandardDrinkAlcoholMass = 0;

		#endregion ------------------------------------------------------------------

		#region -------------------- P R O P E R T --------------------------------->

		/// <summary>
		/// Gets or sets the country code of the user.
		/// </summary>
		public static string CountryCode { get; set; }

		/// <summary>
		/// Gets the amount of pure alcohol in a standard drink in the current
		/// country.
		/// </summary>
		public static float StandardDrinkAlcoholMass
		{
			get
			{
				// The lookup runs only on the first read. After that the cached value is returned
				// even if CountryCode has changed.
				if (m_StandardDrinkAlcoholMass == 0)
				{
					var country = CountryCode;
					// CountryCode must be set before the first read, because a null code throws
					// NullReferenceException on Equals. The comparisons are ordinal and
					// case-sensitive, so "gb" does not match and falls through to the default.
					if (country.Equals(COUNTRY_CODE_UNITED_KINGDOM) ||
						country.Equals(COUNTRY_CODE_ICELAND))
					{
						m_StandardDrinkAlcoholMass = 8;
					}
					else if (country.Equals(COUNTRY_CODE_AUSTRALIA) ||
						     country.Equals(COUNTRY_CODE_FRANCE) ||
						     country.Equals(COUNTRY_CODE_HONG_KONG) ||
						     country.Equals(COUNTRY_CODE_IRELAND) ||
						     country.Equals(COUNTRY_CODE_ITALY) ||
						     country.Equals(COUNTRY_CODE_NETHERLANDS) ||
						     country.Equals(COUNTRY_CODE_NEW_ZEALAND) ||
						     country.Equals(COUNTRY_CODE_POLAND) ||
						     country.Equals(COUNTRY_CODE_SPAIN))
					{
						m_StandardDrinkAlcoholMass = 10;
					}
					else if (country.Equals(COUNTRY_CODE_GERMANY) ||
						     country.Equals(COUNTRY_CODE_PORTUGAL))
					{
						m_StandardDrinkAlcoholMass = 11;
					}
					else if (country.Equals(COUNTRY_CODE_DENMARK) ||
							 country.Equals(COUNTRY_CODE_FINLAND) ||
							 country.Equals(COUNTRY_CODE_SWITZERLAND))
					{
						m_StandardDrinkAlcoholMass = 12;
					}
					else if (country.Equals(COUNTRY_CODE_CANADA))
					{
						m_StandardDrinkAlcoholMass = 13.6f;
					}
					else if (country.Equals(COUNTRY_CODE_HUNGARY))
					{
						m_StandardDrinkAlcoholMass = 17;
					}
					else if (country.Equals(COUNTRY_CODE_AUSTRIA))
					{
						m_StandardDrinkAlcoholMass = 20;
					}
					else
					{ // europe, new york/texas, and research usage
						// Any code not listed above also lands here, including defined ones such
						// as US and CN, and unknown codes.
						m_StandardDrinkAlcoholMass = 14;
					}
				}
				return m_StandardDrinkAlcoholMass;
			}
		}

		#endregion ------------------------------------------------------------------

		#region ------------------ P U B L I C   M E T H O D ------------------->

		/// <summary>
		/// Gets the locale measurement unit based on the country code.
		/// </summary>
		/// <returns></returns>
		public static MeasurementUnit GetLocaleMeasurementUnit()
		{
			// CountryCode must be non-null here too. Every other code, including unrecognised
			// ones, gives Metric.
			if (CountryCode.Equals(COUNTRY_CODE_UNITED_STATES) ||
				CountryCode.Equals(COUNTRY_CODE_LIBERIA) ||
				CountryCode.Equals(COUNTRY_CODE_MYANMAR))
			{
				return MeasurementUnit.Imperial;
			}
			return MeasurementUnit.Metric;
		}

		/// <summary>
		/// Returns whether or not the supplied date is New Year's Eve or New
		/// Year's Day depending on the country code.
		/// </summary>
		/// <param name="d"></param>
		/// <returns></returns>
		public static bool IsNewYearsDay(DateTime d)
		{
			var country = CountryCode;
			if (country.Equals(COUNTRY_CODE_CHINA) ||
				country.Equals(COUNTRY_CODE_NORTH_KOREA) ||
				country.Equals(COUNTRY_CODE_SOUTH_KOREA))
			{ // they use lunar calendar instead
				return false;
			}

			// Both the last day of the year and the first day count, and the year itself is
			// ignored.
			return (d.Month == 12 && d.Day == 31) ||
				   (d.Month == 1 && d.Day == 1);
		}

		/// <summary>
		/// Returns whether or not the supplied day is a Feb 2nd in the US or
		/// Canada.
		/// </summary>
		/// <param name="d"></param>
		/// <returns></returns>
		public static bool IsGroundHogsDay(DateTime d)
		{
			var country = CountryCode;
			if (!country.Equals(COUNTRY_CODE_UNITED_STATES) &&
				!country.Equals(COUNTRY_CODE_CANADA))
			{ // it doesn't occur in other countries
				return false;
			}

			return d.Month == 2 && d.Day == 2;
		}

		/// <summary>
		/// Returns whether or not the supplied date is feb 14th.
		/// </summary>
		/// <param name="d"></param>
		/// <returns></returns>
		public static bool IsValentinesDay(DateTime d)
		{
			return d.Month == 2 && d.Day == 14;
		}

		/// <summary>
		/// Returns whether or not the suppplied date is March 17th.
		/// </summary>
		/// <param name="d"></param>
		/// <returns></returns>
		public static bool IsStPatricksDay(DateTime d)
		{
			return d.Month == 3 && d.Day == 17;
		}

		/// <summary>
		/// Returns whether or not the supplied date is April 1st.
		/// </summary>
		/// <param name="d"></param>
		/// <returns></returns>
		public static bool IsAprilFoolsDay(DateTime d)
		{
			return d.Month == 4 && d.Day == 1;
		}

		/// <summary>
		/// Returns whether or not the supplied date is May 5th.
		/// </summary>
		/// <param name="d"></param>
		/// <returns></returns>
		public static bool IsCincoDeMayo(DateTime d)
		{
			return d.Month == 5 && d.Day == 5;
		}

		/// <summary>
		/// Returns whether or not the supplied date is a US Independence Day
		/// (July 4th).
		/// </summary>
		/// <param name="d"></param>
		/// <returns></returns>
		public static bool IsAmericanIndependenceDay(DateTime d)
		{
			if (!CountryCode.Equals(COUNTRY_CODE_UNITED_STATES))
			{
				return false;
			}
			return d.Month == 7 && d.Day == 4;
		}

		/// <summary>
		/// Returns whether or not the supplied date is a US or Canadian Labor
		/// day which occurs on the first Monday of September.
		/// </summary>
		/// <param name="d"></param>
		/// <returns></returns>
		public static bool IsLaborDay(DateTime d)
		{
			var country = CountryCode;
			if (!country.Equals(COUNTRY_CODE_UNITED_STATES) &&
				!country.Equals(COUNTRY_CODE_CANADA))
			{ // it doesn't occur in other countries
				return false;
			}

			if (d.Month != 9)
			{ // this would be the only month this can occur in
				return false;
			}

			// d1 is only read for its weekday. d2 is moved forward to the first Monday of
			// September.
			DateTime d1 = new DateTime(d.Year, 9, 1);
			DateTime d2 = new DateTime(d.Year, 9, 1);
			// Each offset moves September 1 to the first Monday. For example, a Thursday start
			// adds 4 to give September 5, and a Monday start adds 0.
			if (d1.DayOfWeek == DayOfWeek.Sunday)
			{
				d2 = d2.AddDays(1);
			}
			else if (d1.DayOfWeek == DayOfWeek.Monday)
			{
				d2 = d2.AddDays(0);
			}
			else if (d1.DayOfWeek == DayOfWeek.Tuesday)
			{
				d2 = d2.AddDays(6);
			}
			else if (d1.DayOfWeek == DayOfWeek.Wednesday)
			{
				d2 = d2.AddDays(5);
			}
			else if (d1.DayOfWeek == DayOfWeek.Thursday)
			{
				d2 = d2.AddDays(4);
			}
			else if (d1.DayOfWeek == DayOfWeek.Friday)
			{
				d2 = d2.AddDays(3);
			}
			else
			{ // dayofweek = saturday
				d2 = d2.AddDays(2);
			}

			// Only the day number is compared, because the month was already checked to be 9 and
			// the year comes from d.
			return d2.Day == d.Day;
		}

		/// <summary>
		/// Returns whether or not the supplied date is a Halloween date.
		/// </summary>
		/// <param name="d"></param>
		/// <returns></returns>
		public static bool IsHalloween(DateTime d)
		{
			var country = CountryCode;
			if (!new List<string>()
				{
					COUNTRY_CODE_UNITED_STATES,
					COUNTRY_CODE_CANADA,
					COUNTRY_CODE_MEXICO,
					COUNTRY_CODE_UNITED_KINGDOM,
					COUNTRY_CODE_JAPAN,
					COUNTRY_CODE_SOUTH_KOREA,
					COUNTRY_CODE_CHINA,
					COUNTRY_CODE_AUSTRALIA,
					COUNTRY_CODE_BELIZE,
					COUNTRY_CODE_CZECHOSLOVAKIA,
					COUNTRY_CODE_FRANCE,
					COUNTRY_CODE_GERMANY,
					COUNTRY_CODE_IRELAND,
					COUNTRY_CODE_SPAIN,
					COUNTRY_CODE_SWEDEN
				}.Contains(country))
			{
				return false;
			}

			return d.Month == 10 && d.Day == 31;
		}

		/// <summary>
		/// Returns whether or not the day is a Thanksgiving day.
		/// </summary>
		/// <param name="d"></param>
		/// <returns></returns>
		public static bool IsThanksgiving(DateTime d)
		{
			var country = CountryCode;
			if (!country.Equals(COUNTRY_CODE_UNITED_STATES) &&
				!country.Equals(COUNTRY_CODE_CANADA))
			{ // it doesn't occur in other countries
				return false;
			}

			if (country.Equals(COUNTRY_CODE_CANADA))
			{ // second monday of october
				// A Monday that falls on days 8 to 14 is always the second Monday, so no offset
				// table is needed for Canada.
				return d.Month == 10 && d.DayOfWeek == DayOfWeek.Monday &&
					   d.Day >= 8 && d.Day <= 14;
			}

			if (d.Month != 11)
			{ // this would be the only month this can occur in
				return false;
			}

			// d1 is only read for its weekday. d2 is moved to the fourth Thursday of November.
			DateTime d1 = new DateTime(d.Year, 11, 1);
			DateTime d2 = new DateTime(d.Year, 11, 1);
			// For example, a Sunday start adds 25 to give November 26, and a Friday start adds 27
			// to give November 28. Each offset is the days to the first Thursday plus 21.
			if (d1.DayOfWeek == DayOfWeek.Sunday)
			{
				d2 = d2.AddDays(25);
			}
			else if (d1.DayOfWeek == DayOfWeek.Monday)
			{
				d2 = d2.AddDays(24);
			}
			else if (d1.DayOfWeek == DayOfWeek.Tuesday)
			{
				d2 = d2.AddDays(23);
			}
			else if (d1.DayOfWeek == DayOfWeek.Wednesday)
			{
				d2 = d2.AddDays(22);
			}
			else if (d1.DayOfWeek == DayOfWeek.Thursday)
			{
				d2 = d2.AddDays(21);
			}
			else if (d1.DayOfWeek == DayOfWeek.Friday)
			{
				d2 = d2.AddDays(27);
			}
			else
			{ // dayofweek = saturday
				d2 = d2.AddDays(26);
			}

			return d2.Day == d.Day;
		}

		/// <summary>
		/// Returns whether or not the date is my birthday!
		/// </summary>
		/// <param name="d"></param>
		/// <returns></returns>
		public static bool IsBirthday(DateTime d)
		{
			// This is a fixed date with no country check, so it matches December 14 everywhere.
			return d.Month == 12 && d.Day == 14;
		}

		/// <summary>
		/// Returns whether or not the supplied date is a Christmas Eve or
		/// Christmas day.
		/// </summary>
		/// <param name="d"></param>
		/// <returns></returns>
		public static bool IsChristmas(DateTime d)
		{
			// Both the 24th and the 25th count, with no country check.
			return d.Month == 12 && (d.Day == 24 || d.Day == 25);
		}

		#endregion ------------------------------------------------------------------
	}

}
