using BarBack.Common.Utility;
using BarBack.Domain.Context.BarBackContext;
using BarBack.Domain.Context.UserDefContext;
using BarBack.Domain.Drink.Interface;
using BarBack.Domain.Flyweight;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace BarBack.Domain.Drink
{
    /// <summary>
    /// Keys are kept unique only through Add; the constructors copy their input as is, so
    /// duplicates or nulls passed there stay in the collection.
    /// </summary>
    [DebuggerDisplay("Drinks: {Count}")]
    public class DrinkCollection : IEnumerable<IDrink>
    {
        private List<IDrink> Drinks { get; set; }

        public List<string> Keys
        {
            get
            {
                return Drinks.Select(x => x.ContextKey).ToList();
            }
        }

        public int Count => Drinks.Count;

        public IDrink this[int index] => Drinks[index];
        public IDrink this[string key] => Get(key);

        public static implicit operator DrinkCollection(List<IDrink> d) { return new DrinkCollection(d); }
        /// <summary>
        /// Hands out the internal list itself, not a copy, so changes made through it skip the
        /// duplicate and null checks in Add.
        /// </summary>
        public static implicit operator List<IDrink>(DrinkCollection d) { return d.Drinks; }

        /// <summary>
        /// Initializes a new instance of <see cref="DrinkCollection"/> class.
        /// </summary>
        public DrinkCollection()
        {
            Drinks = new List<IDrink>();
        }

        /// <summary>
        /// Initializes a new instance of <see cref="DrinkCollection"/> class
        /// with a <see cref="IEnumerable{IDrink}"/> object.
        /// </summary>
        public DrinkCollection(IEnumerable<IDrink> drinks) : this(drinks?.ToList())
        {

        }

        /// <summary>
        /// Initializes a new instance of <see cref="DrinkCollection"/> class
        /// with a <see cref="List{IDrink}"/> object.
        /// </summary>
        public DrinkCollection(List<IDrink> drinks) : this()
        {
            if (drinks != null)
            {
                Drinks = new List<IDrink>(drinks);
            }
        }

        /// <summary>
        /// Initializes a new instance of <see cref="DrinkCollection"/> class
        /// with a <see cref="DrinkCollection"/> object.
        /// </summary>
        public DrinkCollection(DrinkCollection drinkCollection) : this(drinkCollection?.Drinks)
        {
        }

        /// <summary>
        /// foreach binds to this public non-generic enumerator, so loop variables over a
        /// DrinkCollection are typed object unless it is used as IEnumerable&lt;IDrink&gt;.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return Drinks.GetEnumerator();
        }

        IEnumerator<IDrink> IEnumerable<IDrink>.GetEnumerator()
        {
            return Drinks.GetEnumerator();
        }

        /// <summary>
        /// Get a <see cref="DrinkCollection"/> of all <see cref="IDrink"/>s.
        /// </summary>
        public static DrinkCollection All()
        {
            var barBackContext = FlyweightManager.GetContextFlyweight<BarBackDrinkContext, Core.Model.BarBackModel.BarBackDrink>();
            var userDefContext = FlyweightManager.GetContextFlyweight<UserDefDrinkContext, Core.Model.UserDefModel.UserDefDrink>();

            // The initializer calls Add for each source in order, and Add skips keys already
            // present, so a user-defined drink whose key matches a BarBack drink is dropped.
            return new DrinkCollection
            {
                barBackContext.GetAll(),
                userDefContext.GetAll(),
            };
        }

        /// <summary>
        /// Returns a sublist given starting position and count.
        /// </summary>
        public DrinkCollection Sublist(int startPos, int count)
        {
            // GetRange throws when startPos or count is negative or the range runs past the end;
            // with Count 5, Sublist(3, 2) works but Sublist(3, 3) throws.
            return new DrinkCollection(new List<IDrink>(Drinks).GetRange(startPos, count));
        }

        public void Shuffle()
        {
            ArrayListUtility.Shuffle(Drinks);
        }

        /// <summary>
        /// Get a random <see cref="IDrink"/>.
        /// </summary>
        public IDrink GetRandom()
        {
            return Drinks.SelectRandomFromList();
        }

        /// <summary>
        /// Get a random <see cref="List{IDrink}"/> of maximum number <paramref name="size"/>.
        /// </summary>
        public DrinkCollection GetRandom(int size)
        {
            return new DrinkCollection(Drinks.SelectRandomFromList(size, false));
        }

        /// <summary>
        /// OrderBy is a stable sort and returns a new collection, leaving this one in its current
        /// order.
        /// </summary>
        public DrinkCollection OrderByName()
        {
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

        /// <summary>
        /// Determine if context <paramref name="key"/> already exists in collection.
        /// </summary>
        /// <param name="key"></param>
        public bool Contains(string key)
        {
            // Keys compare by case-sensitive ordinal equality; a null or empty key is never found.
            return !string.IsNullOrEmpty(key) && Drinks.Any(x => x.ContextKey.Equals(key));
        }

        /// <summary>
        /// Determine if context key of <paramref name="d"/> already exists in collection.
        /// </summary>
        /// <param name="d"></param>
        public bool Contains(IDrink d)
        {
            return d != null && Contains(d.ContextKey);
        }

        /// <summary>
        /// Add a <see cref="IDrink"/> to collection.
        /// </summary>
        /// <param name="d"></param>
        public void Add(IDrink d)
        {
            if (d != null && !Contains(d))
            {
                Drinks.Add(d);
            }
        }

        /// <summary>
        /// Add a collection of <see cref="IDrink"/> to collection.
        /// </summary>
        /// <param name="drinks"></param>
        public void Add(IEnumerable<IDrink> drinks)
        {
            if (drinks != null)
            {
                // Prevent duplicate adds
                foreach (var d in drinks)
                    if (d != null && !Contains(d))
                        Drinks.Add(d);
            }
        }

        /// <summary>
        /// Remove a <see cref="IDrink"/> from collection with a given context <paramref name="key"/>.
        /// </summary>
        /// <param name="key"></param>
        public void Remove(string key)
        {
            // Removes every entry with this key; a null key matches nothing.
            Drinks.RemoveAll(x => x.ContextKey.Equals(key));
        }

        /// <summary>
        /// Remove a given <see cref="IDrink"/> <paramref name="d"/> from collection.
        /// </summary>
        /// <param name="d"></param>
        public void Remove(IDrink d)
        {
            if (d != null && Contains(d))
            {
                Remove(d.ContextKey);
            }
        }

        /// <summary>
        /// Remove the first <see cref="IDrink"/> in the collection, and return that value.
        /// </summary>
        public IDrink Pop()
        {
            // Returns null instead of throwing when empty, so callers can drain the collection
            // until null.
            if (Count == 0)
                return null;

            var drink = Drinks[0];
            Drinks.RemoveAt(0);
            return drink;
        }

        /// <summary>
        /// Retrieve the <see cref="IDrink"/> with a given context <paramref name="key"/> from collection.
        /// </summary>
        /// <param name="key"></param>
        /// <returns>A <see cref="IDrink"/>.</returns>
        public IDrink Get(string key)
        {
            return !string.IsNullOrEmpty(key) ? Drinks.Where(x => x.ContextKey.Equals(key)).FirstOrDefault() : null;
        }
    }
}
