/*
 * Keeps at most one text per summary part type; AddPart inserts or overwrites, and readers check
 * by type or list the types present.
 */
using System.Collections.Generic;

namespace BarBack.Laboratory.Personal
{
    public class PersonalDrinkSummary
    {
        Dictionary<PersonalDrinkSummaryPartType, string> SummaryParts { get; set; }

        public PersonalDrinkSummary()
        {
            SummaryParts = new Dictionary<PersonalDrinkSummaryPartType, string>();
        }

        /// <summary>
        /// Adding a part that already exists replaces its text instead of throwing, as
        /// Dictionary.Add would on a duplicate key.
        /// </summary>
        public void AddPart(PersonalDrinkSummaryPartType part, string text)
        {
            if (HasPart(part))
            {
                SummaryParts[part] = text;
                return;
            }   
            SummaryParts.Add(part, text);
        }
        public bool HasPart(PersonalDrinkSummaryPartType part)
        {
            return SummaryParts.ContainsKey(part);
        }
        public List<PersonalDrinkSummaryPartType> GetPartTypes()
        {
            return new List<PersonalDrinkSummaryPartType>(SummaryParts.Keys);
        }
        /// <summary>
        /// On a miss, text is string.Empty rather than null.
        /// </summary>
        public bool TryGetPart(PersonalDrinkSummaryPartType part, out string text)
        {
            text = string.Empty;
            bool contains = HasPart(part);
            if (contains)
                text = SummaryParts[part];
            return contains;
        }
    }
}
