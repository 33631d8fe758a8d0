/*
 * Reads and writes app state kept in BarBackPersistentData records, each fetched by tag from the
 * flyweight that FlyweightManager returns: the drink of the day and its summary, a recently viewed
 * list, and several last-action timestamps. Every write here goes through a record's Data
 * property. ValidateDrinkOfTheDay is the only method that replaces the stored drink of the day and
 * its summary, so GetDrinkOfTheDay and GetDrinkOfTheDaySummary only see what it last stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BarBack.Core.Drink;
using BarBack.Core.Drink.Interface;
using BarBack.Core.Flyweight;
using BarBack.Core.Flyweight.Definition;
using BarBack.Core.Model.BarBackModel;
using BarBack.Laboratory.Personal;

namespace BarBack.Utility
{
    public static class PersistentUtility
    {
        /// <summary>
        /// Keeps the stored pick only when its timestamp falls on today's local date and the owned
        /// collection still has that key; failing either check forces a new pick.
        /// </summary>
        public static void ValidateDrinkOfTheDay(DrinkCollection ownedDrinkCollection)
        {
            BarBackFlyweight<BarBackPersistentData> persistentFlyweight = FlyweightManager.GetBarBackFlyweight<BarBackPersistentData>();
            BarBackPersistentData todPersistent = persistentFlyweight.GetByTag(BarBackPersistentData.TAG_DRINK_OF_THE_DAY);

            bool validDrinkOfTheDay = true;
            string drinkOfTheDayKey = todPersistent.Data;
            if (DateTime.Now.Date != todPersistent.Timestamp.Date)
            {
                validDrinkOfTheDay = false;
            }
            if (!ownedDrinkCollection.Contains(drinkOfTheDayKey)) // Doesn't contain drink
            {
                validDrinkOfTheDay = false;
            }
            if (validDrinkOfTheDay)
            {
                return;
            }

            // Picks from a copy without the current key, so a new day normally brings a different
            // drink. If the copy's GetRandom returns null, the full owned collection is used
            // instead, and the old drink may come back.
            DrinkCollection randomDrinks = new DrinkCollection(ownedDrinkCollection);
            randomDrinks.Remove(drinkOfTheDayKey); // Trying to remove same drink
            IDrink randomDrink = randomDrinks.GetRandom() ?? ownedDrinkCollection.GetRandom();
            // The drink key and the summary are written together so that the summary describes the
            // stored drink.
            todPersistent.Data = randomDrink.ContextKey.ToString();

            BarBackPersistentData todSummaryPersistent = persistentFlyweight.GetByTag(BarBackPersistentData.TAG_DRINK_OF_THE_DAY_SUMMARY);
            todSummaryPersistent.Data = PersonalLaboratory.GenerateDrinkSummary(randomDrink);
        }

        /// <summary>
        /// Does not write anything. When the stored key is no longer owned, a random owned drink is
        /// returned on each call, so repeated calls can differ until ValidateDrinkOfTheDay runs.
        /// </summary>
        public static IDrink GetDrinkOfTheDay(DrinkCollection ownedDrinkCollection)
        {
            BarBackPersistentData todPersistent = FlyweightManager.GetBarBackFlyweight<BarBackPersistentData>().GetByTag(BarBackPersistentData.TAG_DRINK_OF_THE_DAY);
            if (ownedDrinkCollection.Contains(todPersistent.Data))
            {
                return ownedDrinkCollection.Get(todPersistent.Data);
            }
            return ownedDrinkCollection.GetRandom();
        }

        public static string GetDrinkOfTheDaySummary()
        {
            BarBackFlyweight<BarBackPersistentData> persistentFlyweight = FlyweightManager.GetBarBackFlyweight<BarBackPersistentData>();
            BarBackPersistentData todSummaryPersistent = persistentFlyweight.GetByTag(BarBackPersistentData.TAG_DRINK_OF_THE_DAY_SUMMARY);
            return todSummaryPersistent.Data;
        }

        /// <summary>
        /// Keeps stored keys in stored order, most recent first, skipping keys that are no longer
        /// owned and any repeats. A null Data yields an empty collection.
        /// </summary>
        public static DrinkCollection GetRecentlyViewed(DrinkCollection ownedDrinkCollection)
        {
            BarBackFlyweight<BarBackPersistentData> persistentFlyweight = FlyweightManager.GetBarBackFlyweight<BarBackPersistentData>();
            BarBackPersistentData recentlyViewedPersistent = persistentFlyweight.GetByTag(BarBackPersistentData.TAG_RECENTLY_VIEWED);
            DrinkCollection recentlyViewedCollection = new DrinkCollection();
            string[] recentlyViewed = recentlyViewedPersistent.Data == null ? new string[] { } : recentlyViewedPersistent.Data.Split(BarBackPersistentData.PERSISTENT_DATA_DELIMITER);
            foreach (string d in recentlyViewed)
            {
                if (ownedDrinkCollection.Contains(d) && !recentlyViewedCollection.Contains(d))
                {
                    recentlyViewedCollection.Add(ownedDrinkCollection[d]);
                }
            }
            return recentlyViewedCollection;
        }

        /// <summary>
        /// Moves drinkKey to the front and trims the list to PERSISTENT_DATA_RECENTLY_VIEWED_MAX.
        /// Example: with a, b, c stored, pushing b gives b, a, c; pushing a new d onto a full list
        /// drops the oldest key at the end.
        /// </summary>
        public static void PushRecentlyViewed(string drinkKey)
        {
            BarBackFlyweight<BarBackPersistentData> persistentFlyweight = FlyweightManager.GetBarBackFlyweight<BarBackPersistentData>();
            BarBackPersistentData recentlyViewedPersistent = persistentFlyweight.GetByTag(BarBackPersistentData.TAG_RECENTLY_VIEWED);
            List<string> recentlyViewed = recentlyViewedPersistent.Data == null ? new List<string>() : new List<string>(recentlyViewedPersistent.Data.Split(BarBackPersistentData.PERSISTENT_DATA_DELIMITER));
            if (recentlyViewed.Contains(drinkKey))
            {
                recentlyViewed.Remove(drinkKey);
            }
            recentlyViewed.Insert(0, drinkKey); // insert at beginning
            if (recentlyViewed.Count > BarBackPersistentData.PERSISTENT_DATA_RECENTLY_VIEWED_MAX)
            {
                recentlyViewed = recentlyViewed.GetRange(0, BarBackPersistentData.PERSISTENT_DATA_RECENTLY_VIEWED_MAX);
            }
            recentlyViewedPersistent.Data = ArrayListUtility.JoinArray(BarBackPersistentData.PERSISTENT_DATA_DELIMITER.ToString(), recentlyViewed.ToArray(), "{0}");
        }

        public static DateTime GetLastInventoryUpdate()
        {
            return GetDateDataFromPersistent(BarBackPersistentData.TAG_LAST_INVENTORY_UPDATE);
        }

        public static void SetLastInventoryUpdate(DateTime d)
        {
            SetDateDataForPersistent(BarBackPersistentData.TAG_LAST_INVENTORY_UPDATE, d);
        }

        public static DateTime GetLastAskTheBarBack()
        {
            return GetDateDataFromPersistent(BarBackPersistentData.TAG_LAST_ASK_THE_BARBACK);
        }

        public static void SetLastAskTheBarBack(DateTime d)
        {
            SetDateDataForPersistent(BarBackPersistentData.TAG_LAST_ASK_THE_BARBACK, d);
        }

        public static DateTime GetLastDrinkPackAcquired()
        {
            return GetDateDataFromPersistent(BarBackPersistentData.TAG_LAST_DRINK_PACK_ACQUIRED);
        }

        public static void SetLastDrinkPackAcquired(DateTime d)
        {
            SetDateDataForPersistent(BarBackPersistentData.TAG_LAST_DRINK_PACK_ACQUIRED, d);
        }

        /// <summary>
        /// Returns default(DateTime) when the tagged record is not in the database, or when its
        /// Data is empty or not in the yyyy-MM-dd HH:mm:ss form.
        /// </summary>
        private static DateTime GetDateDataFromPersistent(string tag)
        {
            BarBackPersistentData persistent = FlyweightManager.GetBarBackFlyweight<BarBackPersistentData>().GetByTag(tag);
            if (!persistent.ExistsInDataBase)
            {
                return default;
            }
            return QueryUtility.ToDateTime(persistent.Data);
        }

        /// <summary>
        /// Only updates a record that already exists in the database. Otherwise the call has no
        /// effect, and the next read still returns default.
        /// </summary>
        private static void SetDateDataForPersistent(string tag, DateTime d)
        {
            BarBackPersistentData persistent = FlyweightManager.GetBarBackFlyweight<BarBackPersistentData>().GetByTag(tag);
            if (persistent.ExistsInDataBase)
            {
                persistent.Data = QueryUtility.ToDateTimeString(d);
            }
        }
    }
}
