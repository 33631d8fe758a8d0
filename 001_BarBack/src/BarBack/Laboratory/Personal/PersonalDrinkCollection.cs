/*
 * Groups a collection type, a recipe set and optional text; the setters are private, so the values
 * are fixed after construction.
 */
using System;
using BarBack.Core.Drink;
using BarBack.Page.Recipe;

namespace BarBack.Laboratory.Personal
{
    public class PersonalDrinkCollection
    {
        public PersonalText Text { get; private set; } = null;
        public PersonalDrinkCollectionType Type { get; private set; } = PersonalDrinkCollectionType.None;
        public RecipeSet Recipes { get; private set; } = null;

        public PersonalDrinkCollection(PersonalDrinkCollectionType type, RecipeSet recipes, PersonalText text = null)
        {
            Type = type;
            Recipes = recipes;
            Text = text;
        }

        /// <summary>
        /// Wraps the text and optional subtext in a new PersonalText, so this overload never leaves
        /// Text null.
        /// </summary>
        public PersonalDrinkCollection(PersonalDrinkCollectionType type, RecipeSet recipes, string text, string subtext = null)
            : this(type, recipes, new PersonalText(text, subtext)) { }
    }
}
