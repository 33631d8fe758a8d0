/*
 * Holds the selected country code and derives country-dependent values from it: a standard drink
 * alcohol mass and a measurement unit. Callers must assign CountryCode before reading
 * StandardDrinkAlcoholMass or calling GetLocaleMeasurementUnit, because both call Equals on it and
 * a null code would throw. DateUtility also reads CountryCode for its country-gated holiday
 * checks, so one assignment affects all of these results.
 */
using BarBack.Common.Enum;

namespace BarBack.Laboratory
{
    /// <summary>
    /// The country codes below are two-letter strings compared with ordinal, case-sensitive Equals,
    /// so a lowercase "us" matches none of them.
    /// </summary>
    public static class GeographyLaboratory
    {
        /**
         *  Country CODES
         */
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

        /// <summary>
        /// Shared by every caller of this class; nothing here validates or normalises the value
        /// before it is compared.
        /// </summary>
        public static string CountryCode { get; set; }

        /// <summary>
        /// Zero marks "not yet computed"; every branch of the getter stores a non-zero value, so
        /// the lookup runs at most once while the class is loaded.
        /// </summary>
        private static float m_StandardDrinkAlcoholMass = 0.0f;
        /// <summary>
        /// Read-only. The value depends on CountryCode at the moment of the first read; for
        /// example, with CountryCode "DE" the third branch stores 11, and that 11 is returned from
        /// then on.
        /// </summary>
        public static float StandardDrinkAlcoholMass
        {
            get
            {
                // Because the cached value stays set, assigning a different CountryCode after the
                // first read does not change the result.
                if (GeographyLaboratory.m_StandardDrinkAlcoholMass == 0.0f)
                {
                    string countryCode = GeographyLaboratory.CountryCode;
                    // Countries are grouped by their shared value. A code that matches no group
                    // falls to the default of 14, and this includes codes defined above such as US
                    // or JP.
                    if (countryCode.Equals(GeographyLaboratory.COUNTRY_CODE_UNITED_KINGDOM) || countryCode.Equals(GeographyLaboratory.COUNTRY_CODE_ICELAND))
                    {
                        GeographyLaboratory.m_StandardDrinkAlcoholMass = 8.0f;
                    }
                    else if (countryCode.Equals(GeographyLaboratory.COUNTRY_CODE_AUSTRALIA) || countryCode.Equals(GeographyLaboratory.COUNTRY_CODE_FRANCE) || countryCode.Equals(GeographyLaboratory.COUNTRY_CODE_HONG_KONG) || countryCode.Equals(GeographyLaboratory.COUNTRY_CODE_IRELAND) || countryCode.Equals(GeographyLaboratory.COUNTRY_CODE_ITALY) || countryCode.Equals(GeographyLaboratory.COUNTRY_CODE_NETHERLANDS) || countryCode.Equals(GeographyLaboratory.COUNTRY_CODE_NEW_ZEALAND) || countryCode.Equals(GeographyLaboratory.COUNTRY_CODE_POLAND) || countryCode.Equals(GeographyLaboratory.COUNTRY_CODE_SPAIN))
                    {
                        GeographyLaboratory.m_StandardDrinkAlcoholMass = 10.0f;
                    }
                    else if (countryCode.Equals(GeographyLaboratory.COUNTRY_CODE_GERMANY) || countryCode.Equals(GeographyLaboratory.COUNTRY_CODE_PORTUGAL))
                    {
                        GeographyLaboratory.m_StandardDrinkAlcoholMass = 11.0f;
                    }
                    else if (countryCode.Equals(GeographyLaboratory.COUNTRY_CODE_DENMARK) || countryCode.Equals(GeographyLaboratory.COUNTRY_CODE_FINLAND) || countryCode.Equals(GeographyLaboratory.COUNTRY_CODE_SWITZERLAND))
                    {
                        GeographyLaboratory.m_StandardDrinkAlcoholMass = 12.0f;
                    }
                    else if (countryCode.Equals(GeographyLaboratory.COUNTRY_CODE_CANADA))
                    {
                        GeographyLaboratory.m_StandardDrinkAlcoholMass = 13.6f;
                    }
                    else if (countryCode.Equals(GeographyLaboratory.COUNTRY_CODE_HUNGARY))
                    {
                        GeographyLaboratory.m_StandardDrinkAlcoholMass = 17.0f;
                    }
                    else if (countryCode.Equals(GeographyLaboratory.COUNTRY_CODE_AUSTRIA))
                    {
                        GeographyLaboratory.m_StandardDrinkAlcoholMass = 20.0f;
                    }
                    else
                    {
                        GeographyLaboratory.m_StandardDrinkAlcoholMass = 14.0f;
                    }
                }
                return GeographyLaboratory.m_StandardDrinkAlcoholMass;
            }
        }

        /// <summary>
        /// Only US, LR and MM map to Imperial; any other non-null code, including an empty string,
        /// gets Metric.
        /// </summary>
        public static MeasurementUnit GetLocaleMeasurementUnit()
        {
            if (GeographyLaboratory.CountryCode.Equals(GeographyLaboratory.COUNTRY_CODE_UNITED_STATES) || GeographyLaboratory.CountryCode.Equals(GeographyLaboratory.COUNTRY_CODE_LIBERIA) || GeographyLaboratory.CountryCode.Equals(GeographyLaboratory.COUNTRY_CODE_MYANMAR))
            {
                return MeasurementUnit.Imperial;
            }
            return MeasurementUnit.Metric;
        }
    }
}
