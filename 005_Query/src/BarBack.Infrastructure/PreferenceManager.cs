/*
 * Wraps Xamarin.Essentials Preferences so app settings read and write as typed static properties.
 * Each property has its own string key and a default that is returned while the key is absent, and
 * enums are stored as their int values. Version tracking sits alongside: the caller sets
 * CurrentVersion, then Synchronize compares it with the persisted LastVersionRan, sets the
 * first-run flags, converts old stored values and records the current version. The last applied
 * version of each database source is kept under separate keys through TryGetLastDatabaseVersion
 * and SetLastDatabaseVersion.
 */
using BarBack.Common.Enum;
using BarBack.Infrastructure.Enum;
using Xamarin.Essentials;

namespace BarBack.Infrastructure
{
    public static class PreferenceManager
    {
        #region Tracking

        private static string PREF_KEY_LAST_VERSION_RAN = "LAST_VERSION_RAN";

        private static string PREF_KEY_LAST_DATABASE_VERSION_MAIN = "LAST_DATABASE_VERSION_MAIN";
        private static string PREF_KEY_LAST_DATABASE_VERSION_USER = "LAST_DATABASE_VERSION_USER";

        /// <summary>
        /// Not persisted. It is the value Synchronize compares against and then writes into
        /// LastVersionRan.
        /// </summary>
        public static int CurrentVersion { get; set; }

        /// <summary>
        /// Reads 0 when nothing has been stored, which Synchronize treats as a first-ever run.
        /// </summary>
        public static int LastVersionRan
        {
            get
            {
                return Preferences.Get(PREF_KEY_LAST_VERSION_RAN, 0);
            }
            set
            {
                Preferences.Set(PREF_KEY_LAST_VERSION_RAN, value);
            }
        }
        /// <summary>
        /// These flags are held in memory only and start false on each launch. Synchronize is the
        /// only code here that sets them, and it only ever sets them to true.
        /// </summary>
        public static bool IsFirstRunOfVersion { get; set; }
        public static bool IsFirstRunEver { get; set; }


        #endregion Tracking


        #region User Preferences

        // THEMES

        private static string PREF_KEY_APPLICATION_THEME = "APPLICATION_THEME";
        /// <summary>
        /// An unset key reads as 0 and is cast to ApplicationTheme, so enum value 0 is what callers
        /// get until a value is written.
        /// </summary>
        public static ApplicationTheme ApplicationTheme
        {
            get
            {
                return (ApplicationTheme)Preferences.Get(PREF_KEY_APPLICATION_THEME, 0);
            }
            set
            {
                Preferences.Set(PREF_KEY_APPLICATION_THEME, (int)value);
            }
        }


        // FILTERS

        private static string PREF_KEY_IN_STOCK_FILTER_DEFAULT_TRUE = "IN_STOCK_FILTER_DEFAULT_TRUE";
        /// <summary>
        /// This flag and the two in-stock modifiers below default to false until the user sets
        /// them.
        /// </summary>
        public static bool IsInStockFilterOnByDefault
        {
            get
            {
                return Preferences.Get(PREF_KEY_IN_STOCK_FILTER_DEFAULT_TRUE, false);
            }
            set
            {
                Preferences.Set(PREF_KEY_IN_STOCK_FILTER_DEFAULT_TRUE, value);
            }
        }

        private static string PREF_KEY_SHOW_IN_STOCK_DRINKS_ONLY_MOD_IGNORE_GLASSES = "SHOW_IN_STOCK_DRINKS_ONLY_MOD_IGNORE_GLASSES";
        public static bool DoesInStockIgnoreGlasses
        {
            get
            {
                return Preferences.Get(PREF_KEY_SHOW_IN_STOCK_DRINKS_ONLY_MOD_IGNORE_GLASSES, false);
            }
            set
            {
                Preferences.Set(PREF_KEY_SHOW_IN_STOCK_DRINKS_ONLY_MOD_IGNORE_GLASSES, value);
            }
        }

        private static string PREF_KEY_SHOW_IN_STOCK_DRINKS_ONLY_MOD_IGNORE_GARNISHES = "SHOW_IN_STOCK_DRINKS_ONLY_MOD_IGNORE_GARNISHES";
        public static bool DoesInStockIgnoreGarnishes
        {
            get
            {
                return Preferences.Get(PREF_KEY_SHOW_IN_STOCK_DRINKS_ONLY_MOD_IGNORE_GARNISHES, false);
            }
            set
            {
                Preferences.Set(PREF_KEY_SHOW_IN_STOCK_DRINKS_ONLY_MOD_IGNORE_GARNISHES, value);
            }
        }


        // RECIPE OPTIONS

        private static string PREF_KEY_LOCK_SCREEN_WHEN_VIEWING_RECIPE = "LOCK_SCREEN_WHEN_VIEWING_RECIPE";
        public static bool LockScreenWhenViewingRecipes
        {
            get
            {
                return Preferences.Get(PREF_KEY_LOCK_SCREEN_WHEN_VIEWING_RECIPE, false);
            }
            set
            {
                Preferences.Set(PREF_KEY_LOCK_SCREEN_WHEN_VIEWING_RECIPE, value);
            }
        }

        private static string PREF_KEY_MARKET_RECIPES_FILTER_DEFAULT_TRUE = "MARKET_RECIPES_FILTER_DEFAULT_TRUE";
        public static bool IsIncludeMarketRecipesFilterOnByDefault
        {
            get
            {
                return Preferences.Get(PREF_KEY_MARKET_RECIPES_FILTER_DEFAULT_TRUE, false);
            }
            set
            {
                Preferences.Set(PREF_KEY_MARKET_RECIPES_FILTER_DEFAULT_TRUE, value);
            }
        }

        private static string PREF_KEY_SKIP_RECIPE_PREVIEW = "SKIP_RECIPE_PREVIEW";
        public static bool IsRecipePreviewSkipped
        {
            get
            {
                return Preferences.Get(PREF_KEY_SKIP_RECIPE_PREVIEW, false);
            }
            set
            {
                Preferences.Set(PREF_KEY_SKIP_RECIPE_PREVIEW, value);
            }
        }

        private static string PREF_KEY_SHOW_RECIPE_CHART = "SHOW_RECIPE_CHART";
        /// <summary>
        /// Unlike the filter flags above, this option and the glass, ingredient and brand options
        /// below default to true when unset.
        /// </summary>
        public static bool ShowRecipeChart
        {
            get
            {
                return Preferences.Get(PREF_KEY_SHOW_RECIPE_CHART, true);
            }
            set
            {
                Preferences.Set(PREF_KEY_SHOW_RECIPE_CHART, value);
            }
        }

        private static string PREF_KEY_USE_ALTERNATIVE_GLASSES_IF_AVAILABLE = "USE_ALTERNATIVE_GLASSES_IF_AVAILABLE";
        public static bool UseAlternativeGlasses
        {
            get
            {
                return Preferences.Get(PREF_KEY_USE_ALTERNATIVE_GLASSES_IF_AVAILABLE, true);
            }
            set
            {
                Preferences.Set(PREF_KEY_USE_ALTERNATIVE_GLASSES_IF_AVAILABLE, value);
            }
        }

        private static string PREF_KEY_USE_ALTERNATIVE_INGREDIENTS_IF_AVAILABLE = "USE_ALTERNATIVE_INGREDIENTS_IF_AVAILABLE";
        public static bool UseAlternativeIngredients
        {
            get
            {
                return Preferences.Get(PREF_KEY_USE_ALTERNATIVE_INGREDIENTS_IF_AVAILABLE, true);
            }
            set
            {
                Preferences.Set(PREF_KEY_USE_ALTERNATIVE_INGREDIENTS_IF_AVAILABLE, value);
            }
        }

        private static string PREF_KEY_INGREDIENTS_SHOW_BRANDS = "INGREDIENTS_SHOW_BRANDS";
        public static bool ShowBrands
        {
            get
            {
                return Preferences.Get(PREF_KEY_INGREDIENTS_SHOW_BRANDS, true);
            }
            set
            {
                Preferences.Set(PREF_KEY_INGREDIENTS_SHOW_BRANDS, value);
            }
        }

        // MEASUREMENTS

        private static string PREF_KEY_MEASUREMENT_UNITS = "MEASUREMENT_UNITS";
        /// <summary>
        /// Stored as an int and read with default 0. Synchronize converts a string stored under
        /// this same key into this int form.
        /// </summary>
        public static MeasurementUnit MeasurementUnit
        {
            get
            {
                return (MeasurementUnit)Preferences.Get(PREF_KEY_MEASUREMENT_UNITS, 0);
            }
            set
            {
                Preferences.Set(PREF_KEY_MEASUREMENT_UNITS, (int)value);
            }
        }

        
        // REMINDERS

        private static string PREF_KEY_REMINDERS_INVENTORY_NEEDS_UPDATE = "REMINDERS_INVENTORY_NEEDS_UPDATE";
        /// <summary>
        /// All three reminder flags default to true, so reminders stay on until they are switched
        /// off.
        /// </summary>
        public static bool RemindInventoryNeedsUpdate
        {
            get
            {
                return Preferences.Get(PREF_KEY_REMINDERS_INVENTORY_NEEDS_UPDATE, true);
            }
            set
            {
                Preferences.Set(PREF_KEY_REMINDERS_INVENTORY_NEEDS_UPDATE, value);
            }
        }        

        private static string PREF_KEY_REMINDERS_ASK_THE_BARBACK = "REMINDERS_ASK_THE_BARBACK";
        public static bool RemindUseAskTheBarBack
        {
            get
            {
                return Preferences.Get(PREF_KEY_REMINDERS_ASK_THE_BARBACK, true);
            }
            set
            {
                Preferences.Set(PREF_KEY_REMINDERS_ASK_THE_BARBACK, value);
            }
        }

        private static string PREF_KEY_REMINDERS_DRINK_PACK_ACQUIRED = "REMINDERS_DRINK_PACK_ACQUIRED";
        public static bool RemindAcquireDrinkPack
        {
            get
            {
                return Preferences.Get(PREF_KEY_REMINDERS_DRINK_PACK_ACQUIRED, true);
            }
            set
            {
                Preferences.Set(PREF_KEY_REMINDERS_DRINK_PACK_ACQUIRED, value);
            }
        }

        // NOTIFICATIONS

        private static string PREF_KEY_NOTIFICATIONS_DRINK_OF_THE_DAY = "NOTIFICATIONS_DRINK_OF_THE_DAY";
        /// <summary>
        /// Unlike the reminders, this notification defaults to off.
        /// </summary>
        public static bool SendNotificationsDrinkOfTheDay
        {
            get
            {
                return Preferences.Get(PREF_KEY_NOTIFICATIONS_DRINK_OF_THE_DAY, false);
            }
            set
            {
                Preferences.Set(PREF_KEY_NOTIFICATIONS_DRINK_OF_THE_DAY, value);
            }
        }

        #endregion User Preferences



        /// <summary>
        /// Does work only when the stored last version differs from CurrentVersion, so its steps
        /// run once per version. Example: stored 0 and current 205 sets both flags, skips the
        /// conversion block, writes the default theme and stores 205. Stored 95 and current 205
        /// also runs the conversion block.
        /// </summary>
        public static void Synchronize()
        {
            if(LastVersionRan != CurrentVersion)
            {
                IsFirstRunOfVersion = true;
                // 0 is the getter's default, meaning no earlier version has ever recorded itself
                // on this device.
                if(LastVersionRan == 0)
                {
                    IsFirstRunEver = true;
                }

                // IsFirstRunOfVersion is always true at this point, so the condition reduces to an
                // upgrade from a stored version below 100.
                if(IsFirstRunOfVersion && !IsFirstRunEver && LastVersionRan < 100)
                {   
                    // For upgrades from below 100, the user database is recorded as being at
                    // version 1.
                    SetLastDatabaseVersion(DatabaseSource.User, 1);

                    // TMP FIX v2.00.10 allow for enum being stored in Xamarin.Essentials Preferences. Measurement units caused a bit of a problem
                    if(Preferences.ContainsKey(PREF_KEY_MEASUREMENT_UNITS))
                    {
                        // If reading or rewriting throws, the catch removes the key, so the
                        // MeasurementUnit getter falls back to 0.
                        try
                        {
                            // The value is read as a string here, unlike the int read in the
                            // MeasurementUnit getter.
                            string i = Preferences.Get(PREF_KEY_MEASUREMENT_UNITS, "");
                            // The key is removed before it is rewritten, so the int written next
                            // replaces the string entry. An empty string leaves the key absent.
                            Preferences.Remove(PREF_KEY_MEASUREMENT_UNITS);

                            if(!string.IsNullOrEmpty(i))
                            {
                                // A stored "1" becomes Metric, and any other non-empty string
                                // becomes Imperial.
                                Preferences.Set(PREF_KEY_MEASUREMENT_UNITS, i.Equals("1") ? (int)MeasurementUnit.Metric : (int)MeasurementUnit.Imperial);
                            }
                        }
                        catch (System.Exception)
                        {
                            Preferences.Remove(PREF_KEY_MEASUREMENT_UNITS);
                        }                        
                    }
                }

                // If application theme does not exists, force it to exist
                if (!Preferences.ContainsKey(PREF_KEY_APPLICATION_THEME))
                {
                    // Writing through the property stores the enum's int value, so later reads
                    // return Default rather than value 0.
                    ApplicationTheme = ApplicationTheme.Default;
                }

                // Written last, so if an earlier step throws, the next launch repeats the whole
                // block.
                LastVersionRan = CurrentVersion;
            }
        }


        /// <summary>
        /// Returns false and leaves lastVersion at -1 for a source other than Main or User, or when
        /// nothing has been stored for it. Otherwise it returns true with the stored int. Example:
        /// after SetLastDatabaseVersion(User, 1), this gives true and 1.
        /// </summary>
        public static bool TryGetLastDatabaseVersion(DatabaseSource databaseSource, out int lastVersion)
        {
            lastVersion = -1;

            string key = null;

            if(databaseSource == DatabaseSource.Main)
            {
                key = PREF_KEY_LAST_DATABASE_VERSION_MAIN;
            }
            else if (databaseSource == DatabaseSource.User)
            {
                key = PREF_KEY_LAST_DATABASE_VERSION_USER;
            }

            // The key is still null only when the source matched neither branch.
            if(string.IsNullOrEmpty(key))
            {
                return false;
            }

            if(!Preferences.ContainsKey(key))
            {
                return false;
            }

            lastVersion = Preferences.Get(key, -1);
            return true;
        }
        /// <summary>
        /// Sources other than Main and User are silently ignored, and nothing is written for them.
        /// </summary>
        public static void SetLastDatabaseVersion(DatabaseSource databaseSource, int version)
        {
            string key = null;

            if (databaseSource == DatabaseSource.Main)
            {
                key = PREF_KEY_LAST_DATABASE_VERSION_MAIN;
            }
            else if (databaseSource == DatabaseSource.User)
            {
                key = PREF_KEY_LAST_DATABASE_VERSION_USER;
            }

            if (string.IsNullOrEmpty(key))
            {
                return;
            }
            
            Preferences.Set(key, version);
        }

    }
}
