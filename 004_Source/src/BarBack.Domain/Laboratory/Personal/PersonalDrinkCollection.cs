/*
 * Pairs a drink set with a collection type and optional display text. The second constructor
 * builds a PersonalText from a plain string and subtext, then hands off to the first.
 */
using BarBack.Domain.Drink;

namespace BarBack.Domain.Laboratory.Personal
{
    public class PersonalDrinkCollection
    {
        public PersonalText Text { get; private set; }

        public PersonalDrinkCollectionType Type { get; private set; }

        public DrinkSet DrinkSet { get; private set; }

        /// <summary>
        /// Text may be left null, so readers must check it before use.
        /// </summary>
        public PersonalDrinkCollection(PersonalDrinkCollectionType type, DrinkSet drinkSet, PersonalText text = null)
        {
            Type = type;
            DrinkSet = drinkSet;
            Text = text;
        }
        public PersonalDrinkCollection
            (PersonalDrinkCollectionType type, DrinkSet drinkSet, string text, string subtext = null) 
            : this (type, drinkSet, new PersonalText(text, subtext)) { }

    }
}
