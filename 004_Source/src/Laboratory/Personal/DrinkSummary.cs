/*
 * Keeps one text per summary part type in a private dictionary. AddPart replaces an existing entry
 * instead of failing on a duplicate key. Readers query parts through HasPart, GetPartTypes or
 * TryGetPart.
 */
using System;
using System.Collections.Generic;

namespace BarBack.Domain.Laboratory.Personal
{
    public class DrinkSummary
    {
        private Dictionary<DrinkSummaryPartType, String> SummaryParts { get; set; }

        public DrinkSummary()
        {
            SummaryParts = new Dictionary<DrinkSummaryPartType, string>();
        }

        public void AddPart(DrinkSummaryPartType part, String text)
        {
            if (HasPart(part))
            {
                SummaryParts[part] = text;
            }
            else
            {
                SummaryParts.Add(part, text);
            }
        }

        public bool HasPart(DrinkSummaryPartType part)
        {
            return SummaryParts.ContainsKey(part);
        }

        public List<DrinkSummaryPartType> GetPartTypes()
        {
            // Returns a new list, so changing it does not alter the stored parts.
            return new List<DrinkSummaryPartType>(SummaryParts.Keys);
        }

        public bool TryGetPart(DrinkSummaryPartType part, out String text)
        {
            // A missing part yields an empty string rather than null, together with a false
            // result.
            text = string.Empty;
            bool hasPart = HasPart(part);
            if (hasPart)
            {
                text = SummaryParts[part];
            }
            return hasPart;
        }

    }
}
