/*
 * Holds a list of drinks that Add keeps unique by ContextKey, and offers lookup, paging, random
 * picks and sorted copies over it. Add, Contains, Get and Remove each compare ContextKey in a
 * linear scan, so each call costs time in proportion to Count. All builds one collection from the
 * two context flyweights. The Order and Sublist methods return new collections, while Shuffle,
 * Add, Remove and Pop change this one in place.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using BarBack.Core.Drink.Interface;
using BarBack.Core.Context.BarBackContext;
using BarBack.Core.Context.UserDefContext;
using BarBack.Core.Flyweight;
using BarBack.Core.Flyweight.Definition;
using BarBack.Core.Model.BarBackModel;
using BarBack.Core.Model.UserDefModel;
using BarBack.Utility;

namespace BarBack.Core.Drink
{
    [DebuggerDisplay("Drinks: {" + nameof(Count) + "}")]
    public class DrinkCollection : IEnumerable<IDrink>
    {
        /// <summary>
        /// Never null: each constructor starts from the empty list made by the parameterless one
        /// and replaces it only with a copy of a non-null input.
        /// </summary>
        private List<IDrink> Drinks { get; set; }
        public List<string> Keys
        {
            get
            {
                // Built fresh on each read, in list order, so changing the returned list leaves
                // the collection unchanged.
                return Drinks.Select(x => x.ContextKey).ToList();
            }
        }

        public int Count
        {
            get
            {
                return Drinks.Count;
            }
        }

        public IDrink this[int index]
        {
            get
            {
                return Drinks[index];
            }
        }

        public IDrink this[string key]
        {
            get
            {
                return Get(key);
            }
        }

        /// <summary>
        /// Runs through the List constructor, which copies the list without the null and duplicate
        /// checks that Add applies.
        /// </summary>
        public static implicit operator DrinkCollection(List<IDrink> d)
        {
            return new DrinkCollection(d);
        }

        /// <summary>
        /// Returns the internal list itself, not a copy, so edits through the result change this
        /// collection and bypass the checks in Add.
        /// </summary>
        public static implicit operator List<IDrink>(DrinkCollection d)
        {
            return d.Drinks;
        }

        public DrinkCollection()
        {
            Drinks = new List<IDrink>();
        }

        public DrinkCollection(IEnumerable<IDrink> drinks) : this(drinks?.ToList())
        {

        }

        public DrinkCollection(List<IDrink> drinks) : this()
        {
            if (drinks != null)
            {
                Drinks = new List<IDrink>(drinks);
            }
        }

        /// <summary>
        /// A null collection gives an empty one; otherwise its list is copied.
        /// </summary>
        public DrinkCollection(DrinkCollection drinkCollection) : this(drinkCollection?.Drinks)
        {
        }

        public IEnumerator GetEnumerator()
        {
            return Drinks.GetEnumerator();
        }

        IEnumerator<IDrink> IEnumerable<IDrink>.GetEnumerator()
        {
            return Drinks.GetEnumerator();
        }

        public static DrinkCollection All()
        {
            ContextFlyweight<BarBackDrinkContext, BarBackDrink> bcff = FlyweightManager.GetContextFlyweight<BarBackDrinkContext, BarBackDrink>();
            ContextFlyweight<UserDefDrinkContext, UserDefDrink> bffff = FlyweightManager.GetContextFlyweight<UserDefDrinkContext, UserDefDrink>();

            // The collection initializer calls Add(IEnumerable<IDrink>) once per list, so the
            // built-in drinks come first and a user-defined drink whose ContextKey is already
            // present is skipped.
            DrinkCollection results = new DrinkCollection
            {
                bcff.GetAll(),
                bffff.GetAll()
            };

            return results;
        }

        public DrinkCollection Sublist(int startPos, int count)
        {
            // GetRange throws when the range is negative or runs past Count; with 10 drinks,
            // Sublist(8, 2) works and Sublist(8, 3) throws.
            return new DrinkCollection(new List<IDrink>(Drinks).GetRange(startPos, count));
        }

        public void Shuffle()
        {
            ArrayListUtility.Shuffle(Drinks);
        }

        public IDrink GetRandom()
        {
            return ArrayListUtility.SelectRandomFromList(Drinks);
        }

        public DrinkCollection GetRandom(int size)
        {
            return new DrinkCollection(ArrayListUtility.SelectRandomFromList(Drinks, size, false));
        }

        public DrinkCollection OrderByName()
        {
            // OrderBy is a stable sort, so drinks with equal names keep their current relative
            // order.
            return new DrinkCollection(Drinks.OrderBy(x => x.Model.Name));
        }

        public DrinkCollection OrderByDateBookmarked()
        {
            return new DrinkCollection(Drinks.OrderBy(x => x.UserData.BookmarkTimestamp));
        }

        public DrinkCollection OrderByDateAdded()
        {
            return new DrinkCollection(Drinks.OrderBy(x => x.DateAdded));
        }

        public bool Contains(string key)
        {
            // A null or empty key is never contained; otherwise each ContextKey is compared by
            // ordinal, case-sensitive string equality.
            return !string.IsNullOrEmpty(key) && Drinks.Any(x => x.ContextKey.Equals(key));
        }

        public bool Contains(IDrink d)
        {
            return d != null && Contains(d.ContextKey);
        }

        public void Add(IDrink d)
        {
            if (d == null)
            {
                return;
            }

            // Keeps ContextKey unique: a later drink with the same key is ignored and does not
            // replace the first one.
            if (Contains(d))
            {
                return;
            }

            Drinks.Add(d);
        }

        public void Add(IEnumerable<IDrink> drinks)
        {
            if (drinks != null)
            {
                foreach (IDrink d in drinks)
                {
                    if (d == null) continue;

                    // Contains also sees drinks added earlier in this loop, so duplicates inside
                    // the input are dropped; keys a, b, a added to an empty collection leave a, b.
                    if (Contains(d)) continue;

                    Drinks.Add(d);
                }
            }
        }

        public void Remove(string key)
        {
            // Removes every drink with this key, including duplicates that came in through a
            // constructor or the implicit conversion.
            Drinks.RemoveAll(x => x.ContextKey.Equals(key));
        }

        public void Remove(IDrink d)
        {
            if (d != null && Contains(d))
            {
                Remove(d.ContextKey);
            }
        }

        public IDrink Pop()
        {
            if (Count == 0)
            {
                return null;
            }

            // Takes drinks from the front, so after Shuffle repeated Pop calls deal them in
            // shuffled order.
            IDrink d = Drinks[0];

            Drinks.RemoveAt(0);

            return d;
        }

        public IDrink Get(string key)
        {
            // Returns the first drink with the key, or null when the key is null, empty or absent.
            if (!string.IsNullOrEmpty(key))
            {
                return Drinks.Where(x => x.ContextKey.Equals(key)).FirstOrDefault();
            }
            return null;
        }
    }
}
