/*
 * Stores app settings in Xamarin.Essentials Preferences and tracks which app version last ran.
 * Synchronize compares the stored version with CurrentVersion, sets the in-memory first-run flags,
 * migrates settings from versions below 100 and records the current version. Enum settings are
 * stored as ints, and public settings can only be changed from inside the assembly.
 */
using System;

using BarBack.Common.Enum;
using BarBack.Storage.Database;

using Xamarin.Essentials;

namespace BarBack.Storage
{
    public static class PreferenceManager
    {
        /// <summary>
        /// These key strings are what gets persisted, so renaming one loses the value saved under
        /// it.
        /// </summary>
        private static readonly string PREF_KEY_LAST_VERSION_RAN = "LAST_VERSION_RAN";
        private static readonly string PREF_KEY_LAST_DATABASE_VERSION_MAIN = "LAST_DATABASE_VERSION_MAIN";
        private static readonly string PREF_KEY_LAST_DATABASE_VERSION_USER = "LAST_DATABASE_VERSION_USER";
        
        private static readonly string PREF_KEY_APPLICATION_THEME = "APPLICATION_THEME";
        private static readonly string PREF_KEY_IN_STOCK_FILTER_DEFAULT_TRUE = "IN_STOCK_FILTER_DEFAULT_TRUE";
        private static readonly string PREF_KEY_SHOW_IN_STOCK_DRINKS_ONLY_MOD_IGNORE_GLASSES = "SHOW_IN_STOCK_DRINKS_ONLY_MOD_IGNORE_GLASSES";
        private static readonly string PREF_KEY_SHOW_IN_STOCK_DRINKS_ONLY_MOD_IGNORE_GARNISHES = "SHOW_IN_STOCK_DRINKS_ONLY_MOD_IGNORE_GARNISHES";
        private static readonly string PREF_KEY_LOCK_SCREEN_WHEN_VIEWING_RECIPE = "LOCK_SCREEN_WHEN_VIEWING_RECIPE";
        private static readonly string PREF_KEY_SHOW_RECIPE_CHART = "SHOW_RECIPE_CHART";
        private static readonly string PREF_KEY_USE_ALTERNATIVE_GLASSES_IF_AVAILABLE = "USE_ALTERNATIVE_GLASSES_IF_AVAILABLE";
        private static readonly string PREF_KEY_USE_ALTERNATIVE_INGREDIENTS_IF_AVAILABLE = "USE_ALTERNATIVE_INGREDIENTS_IF_AVAILABLE";
        private static readonly string PREF_KEY_INGREDIENTS_SHOW_BRANDS = "INGREDIENTS_SHOW_BRANDS";
        private static readonly string PREF_KEY_MEASUREMENT_UNITS = "MEASUREMENT_UNITS";
        private static readonly string PREF_KEY_REMINDERS_INVENTORY_NEEDS_UPDATE = "REMINDERS_INVENTORY_NEEDS_UPDATE";
        private static readonly string PREF_KEY_REMINDERS_ASK_THE_BARBACK = "REMINDERS_ASK_THE_BARBACK";
        private static readonly string PREF_KEY_REMINDERS_DRINK_PACK_ACQUIRED = "REMINDERS_DRINK_PACK_ACQUIRED";
        private static readonly string PREF_KEY_NOTIFICATIONS_DRINK_OF_THE_DAY = "NOTIFICATIONS_DRINK_OF_THE_DAY";

        /// <summary>
        /// Set from platform data at startup; Synchronize reads it, so it must be assigned first.
        /// </summary>
        internal static int CurrentVersion { get; set; }

        internal static int LastVersionRan
        {
            // Defaults to 0 when the key was never written, which Synchronize treats as a first
            // run ever.
            get => Preferences.Get(PREF_KEY_LAST_VERSION_RAN, 0);
            set => Preferences.Set(PREF_KEY_LAST_VERSION_RAN, value);
        }

        /// <summary>
        /// Both flags live only in memory for this process, default to false, and are set by
        /// Synchronize.
        /// </summary>
        internal static bool IsFirstRunOfVersion { get; set; }
        internal static bool IsFirstRunEver { get; set; }

        public static ApplicationTheme ApplicationTheme
        {
            // Stored as an int; a missing key yields 0 cast to ApplicationTheme.
            get => (ApplicationTheme)Preferences.Get(PREF_KEY_APPLICATION_THEME, 0);
            internal set => Preferences.Set(PREF_KEY_APPLICATION_THEME, (int)value);
        }
        public static bool IsInStockFilterOnByDefault
        {
            get => Preferences.Get(PREF_KEY_IN_STOCK_FILTER_DEFAULT_TRUE, false);
            internal set => Preferences.Set(PREF_KEY_IN_STOCK_FILTER_DEFAULT_TRUE, value);
        }
        public static bool DoesInStockIgnoreGlasses
        {
            get => Preferences.Get(PREF_KEY_SHOW_IN_STOCK_DRINKS_ONLY_MOD_IGNORE_GLASSES, false);
            internal set => Preferences.Set(PREF_KEY_SHOW_IN_STOCK_DRINKS_ONLY_MOD_IGNORE_GLASSES, value);
        }
        public static bool DoesInStockIgnoreGarnishes
        {
            get => Preferences.Get(PREF_KEY_SHOW_IN_STOCK_DRINKS_ONLY_MOD_IGNORE_GARNISHES, false);
            internal set => Preferences.Set(PREF_KEY_SHOW_IN_STOCK_DRINKS_ONLY_MOD_IGNORE_GARNISHES, value);
        }
        public static bool LockScreenWhenViewingRecipes
        {
            get => Preferences.Get(PREF_KEY_LOCK_SCREEN_WHEN_VIEWING_RECIPE, false);
            internal set => Preferences.Set(PREF_KEY_LOCK_SCREEN_WHEN_VIEWING_RECIPE, value);
        }
        /// <summary>
        /// The chart, alternative glasses and ingredients, and the three reminder settings default
        /// to true when never set; the other booleans default to false.
        /// </summary>
        public static bool ShowRecipeChart
        {
            get => Preferences.Get(PREF_KEY_SHOW_RECIPE_CHART, true);
            internal set => Preferences.Set(PREF_KEY_SHOW_RECIPE_CHART, value);
        }
        public static bool UseAlternativeGlasses
        {
            get => Preferences.Get(PREF_KEY_USE_ALTERNATIVE_GLASSES_IF_AVAILABLE, true);
            internal set => Preferences.Set(PREF_KEY_USE_ALTERNATIVE_GLASSES_IF_AVAILABLE, value);
        }
        public static bool UseAlternativeIngredients
        {
            get => Preferences.Get(PREF_KEY_USE_ALTERNATIVE_INGREDIENTS_IF_AVAILABLE, true);
            internal set => Preferences.Set(PREF_KEY_USE_ALTERNATIVE_INGREDIENTS_IF_AVAILABLE, value);
        }
        public static bool ShowBrands
        {
            get => Preferences.Get(PREF_KEY_INGREDIENTS_SHOW_BRANDS, false);
            internal set => Preferences.Set(PREF_KEY_INGREDIENTS_SHOW_BRANDS, value);
        }
        public static MeasurementUnit MeasurementUnit
        {
            // Read as an int, which Synchronize converts older string values into; a missing key
            // yields 0 cast to MeasurementUnit.
            get => (MeasurementUnit)Preferences.Get(PREF_KEY_MEASUREMENT_UNITS, 0);
            internal set => Preferences.Set(PREF_KEY_MEASUREMENT_UNITS, (int)value);
        }
        public static bool RemindInventoryNeedsUpdate
        {
            get => Preferences.Get(PREF_KEY_REMINDERS_INVENTORY_NEEDS_UPDATE, true);
            internal set => Preferences.Set(PREF_KEY_REMINDERS_INVENTORY_NEEDS_UPDATE, value);
        }
        public static bool RemindUseAskTheBarBack
        {
            get => Preferences.Get(PREF_KEY_REMINDERS_ASK_THE_BARBACK, true);
            internal set => Preferences.Set(PREF_KEY_REMINDERS_ASK_THE_BARBACK, value);
        }
        public static bool RemindAcquireDrinkPack
        {
            get => Preferences.Get(PREF_KEY_REMINDERS_DRINK_PACK_ACQUIRED, true);
            internal set => Preferences.Set(PREF_KEY_REMINDERS_DRINK_PACK_ACQUIRED, value);
        }
        public static bool SendNotificationsDrinkOfTheDay
        {
            get => Preferences.Get(PREF_KEY_NOTIFICATIONS_DRINK_OF_THE_DAY, false);
            internal set => Preferences.Set(PREF_KEY_NOTIFICATIONS_DRINK_OF_THE_DAY, value);
        }

        internal static void Synchronize()
        {
            // Runs its body only when the stored version differs from CurrentVersion, so a repeat
            // launch of the same version changes nothing.
            if (LastVersionRan != CurrentVersion)
            {
                // A changed version marks the first run of a version, and a stored 0 also marks
                // the first run ever.
                IsFirstRunOfVersion = true;
                if (LastVersionRan == 0) IsFirstRunEver = true;

                // An upgrade from a version below 100, for example from 95 to 120, resets the user
                // database version to 1 and converts the measurement unit from a string.
                if (IsFirstRunOfVersion && !IsFirstRunEver && LastVersionRan < 100)
                {
                    SetLastDatabaseVersion(DatabaseSource.User, 1);

                    if (Preferences.ContainsKey(PREF_KEY_MEASUREMENT_UNITS))
                    {
                        try
                        {
                            string measurementUnit = Preferences.Get(PREF_KEY_MEASUREMENT_UNITS, "");
                            Preferences.Remove(PREF_KEY_MEASUREMENT_UNITS);
                            if (!string.IsNullOrEmpty(measurementUnit))
                            {
                                // A stored "1" becomes US and any other non-empty string becomes
                                // Metric; an empty one leaves the key removed, so the getter falls
                                // back to 0.
                                Preferences.Set(PREF_KEY_MEASUREMENT_UNITS, measurementUnit.Equals("1") ? (int)MeasurementUnit.US : (int)MeasurementUnit.Metric);
                            }
                        }
                        catch (Exception) 
                        {
                            // If reading or rewriting fails, the key is dropped and the default
                            // applies.
                            Preferences.Remove(PREF_KEY_MEASUREMENT_UNITS);
                        }
                    }
                }

                // Dark is written only when no theme was ever saved, so a saved choice survives
                // upgrades.
                if (!Preferences.ContainsKey(PREF_KEY_APPLICATION_THEME))
                {
                    ApplicationTheme = ApplicationTheme.Dark;
                }
                
                // The version is recorded last, which keeps these steps from repeating on the next
                // launch.
                LastVersionRan = CurrentVersion;
            }
        }

        /// <summary>
        /// Returns false with lastVersion -1 when the source has no key or the key was never
        /// written; otherwise it returns the stored value.
        /// </summary>
        internal static bool TryGetLastDatabaseVersion(DatabaseSource databaseSource, out int lastVersion)
        {
            lastVersion = -1;
            
            string key = null;
            if (databaseSource == DatabaseSource.Main)
            {
                key = PREF_KEY_LAST_DATABASE_VERSION_MAIN;
            }
            else if (databaseSource == DatabaseSource.User)
            {
                key = PREF_KEY_LAST_DATABASE_VERSION_USER;
            }
            
            if (string.IsNullOrEmpty(key)) return false;
            if (!Preferences.ContainsKey(key)) return false;
            // Here -1 is only a fallback, because ContainsKey above already confirmed that the key
            // exists.
            lastVersion = Preferences.Get(key, -1);
            return true;
        }

        /// <summary>
        /// Sources other than Main and User are ignored.
        /// </summary>
        internal static void SetLastDatabaseVersion(DatabaseSource databaseSource, int version)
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
            
            if (string.IsNullOrEmpty(key)) return;
            
            Preferences.Set(key, version);
        }
    }
}
