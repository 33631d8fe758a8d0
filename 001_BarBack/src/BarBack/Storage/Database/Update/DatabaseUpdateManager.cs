/*
 * Decides whether a database needs upgrading and applies the upgrade, comparing the version in
 * DatabaseAssetInfo with the last version PreferenceManager recorded for that source.
 * PreConnection updates copy the database from app assets and need the adapter closed, while
 * Script updates run SQL upgrade scripts through an open adapter. Callers check the matching
 * Required method, then call the Perform method at the right point in the connection's life; a
 * successful Perform records the new version, so the check returns false next time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BarBack.Core.Context;
using BarBackContext = BarBack.Core.Context.BarBackContext;
using BarBack.Platform;

namespace BarBack.Storage.Database.Update
{
    public static class DatabaseUpdateManager
    {
        /// <summary>
        /// Built lazily on first access; the field is assigned before AddRange, so the
        /// UpdateScripts read inside the getter returns the new list instead of entering the null
        /// branch again.
        /// </summary>
        private static List<DatabaseUpdateScript> m_UpdateScripts;
        private static List<DatabaseUpdateScript> UpdateScripts
        {
            get
            {
                if (m_UpdateScripts == null)
                {
                    m_UpdateScripts = new List<DatabaseUpdateScript>();
                    UpdateScripts.AddRange(GetUserUpdateScripts());
                }

                return m_UpdateScripts;
            }
        }

        #region Public Methods

        /// <summary>
        /// Any difference counts, not only a newer asset: recorded 3 with asset 2 also returns
        /// true, and so does a source with no recorded version.
        /// </summary>
        internal static bool IsPreConnectionUpdateRequired(DatabaseAssetInfo info)
        {
            if (info.UpdateType != DatabaseUpdateType.PreConnection)
            {
                return false;
            }
            int lastVersion = -1;
            if (PreferenceManager.TryGetLastDatabaseVersion(info.Source, out lastVersion))
            {
                if (lastVersion != info.Version)
                {
                    return true;
                }
            }
            else
            {
                return true;
            }
            return false;
        }

        internal static bool IsPostConnectionUpdateRequired(DatabaseAssetInfo info)
        {
            if (info.UpdateType != DatabaseUpdateType.Script)
            {
                return false;
            }
            int lastVersion = -1;
            if (PreferenceManager.TryGetLastDatabaseVersion(info.Source, out lastVersion))
            {
                if (lastVersion != info.Version)
                {
                    return true;
                }
            }
            else
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Null arguments or a non-PreConnection asset are ignored without an error, but an open
        /// adapter throws, because the asset copy has to happen while no connection is open.
        /// </summary>
        internal static void PerformPreConnectionUpdate(DatabaseAdapter adapter, DatabaseAssetInfo info, IPlatformDatabaseHelper helper)
        {
            if (adapter == null || info == null || helper == null)
            {
                return;
            }
            if (info.UpdateType != DatabaseUpdateType.PreConnection)
            {
                return;
            }
            if (adapter.IsOpen)
            {
                throw new Exception("Database is open, cannot update");
            }
            helper.CopyFromAssets(info.Name, DatabaseAssetInfo.EXTENSION);
            // The version is recorded only after the copy, so if the copy throws, the old version
            // stays and the next check still reports an update.
            PreferenceManager.SetLastDatabaseVersion(info.Source, info.Version);
        }

        internal static void PerformPostConnectionUpdate(DatabaseAdapter adapter, DatabaseAssetInfo info, IPlatformDatabaseHelper helper)
        {
            if (adapter == null || info == null || helper == null)
            {
                return;
            }
            if (info.UpdateType != DatabaseUpdateType.Script)
            {
                return;
            }
            if (!adapter.IsOpen)
            {
                throw new Exception("Database is closed, cannot update");
            }

            // With no recorded version the database is taken to be at version 1, the version that
            // is created fresh, so scripts from version 2 upward are applied.
            if (!PreferenceManager.TryGetLastDatabaseVersion(info.Source, out int lastVersion))
            {
                lastVersion = 1;
            }
            // Selects this source's scripts above the recorded version and up to the asset
            // version, in ascending order; e.g. recorded 1 with asset 3 runs script 2 and then
            // script 3.
            List<DatabaseUpdateScript> updateScriptsToUse = UpdateScripts.Where(x => x.Source == info.Source && x.Version > lastVersion && x.Version <= info.Version).OrderBy(x => x.Version).ToList();

            foreach (DatabaseUpdateScript updateScript in updateScriptsToUse)
            {
                try
                {
                    // A script can hold several statements, so it is split on ';' and each piece
                    // runs on its own; the empty piece after a trailing semicolon is skipped.
                    var queries = updateScript.Script.Split(';');
                    foreach (var query in queries)
                    {
                        if (string.IsNullOrEmpty(query))
                        {
                            continue;
                        }

                        var result = adapter.ExecuteQuery(query);
                        if (!result.IsSuccessful)
                        {
                            // A failed statement stops the whole update without recording this
                            // script's version, so the next run starts again from the last
                            // completed script.
                            return;
                        }
                    }
                    // The version is recorded after each script, so after a partial run only the
                    // finished scripts are skipped next time.
                    PreferenceManager.SetLastDatabaseVersion(info.Source, updateScript.Version);
                }
                catch (Exception ex)
                {
                    // Exceptions are logged and end the update in the same way as a failed
                    // statement.
                    System.Diagnostics.Debug.WriteLine(ex);
                    return;
                }
            }

            // Reached only when every selected script succeeded; it records the asset version even
            // when no script has exactly that version, e.g. scripts 2 and 3 with asset 4 record 4.
            PreferenceManager.SetLastDatabaseVersion(info.Source, info.Version);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Upgrade scripts for the User database, each tagged with the version it brings the
        /// database to. Version 2 adds a notes column; version 3 rebuilds the drink, pack,
        /// ingredient and glass data tables with text keys, replaces the custom drink and
        /// instruction tables, and seeds pack data rows.
        /// </summary>
        private static List<DatabaseUpdateScript> GetUserUpdateScripts()
        {
            // Each rebuilt table is renamed to a temporary name, recreated with an autoincrement
            // key and a text key column, filled from the temporary table with the context prefix
            // joined to the old id by SQLite's || operator, and then the temporary table is
            // dropped; the prefixes are joined into the SQL text when this list is built.
            List<DatabaseUpdateScript> updateScripts = new List<DatabaseUpdateScript>();

            // Version 1 is always created new - so no script is required
            // Version 2
            updateScripts.Add(new DatabaseUpdateScript(DatabaseSource.User, 2)
            {
                Script = "ALTER TABLE tbl_DrinkData ADD COLUMN drd_notes TEXT"
            });

            // Version 3
            updateScripts.Add(new DatabaseUpdateScript(DatabaseSource.User, 3)
            {
                Script = @"						
					-- DrinkData
					ALTER TABLE tbl_DrinkData RENAME TO dd_temp;
					CREATE TABLE ""tbl_DrinkData"" (
						""drd_id_pkey"" INTEGER,
						""drd_drink_key"" TEXT,
						""drd_bookmark"" INTEGER,
						""drd_bookmark_timestamp"" TEXT,
						""drd_notes"" TEXT,
						PRIMARY KEY(""drd_id_pkey"" AUTOINCREMENT)
					);

					INSERT INTO tbl_DrinkData (drd_drink_key, drd_bookmark, drd_bookmark_timestamp, drd_notes)
					SELECT '" + BarBackContext.BarBackDrinkContext.CONTEXTKEY_PREFIX + @"' || drd_drink_id_fkey, drd_bookmark, drd_bookmark_timestamp, drd_notes 
					FROM dd_temp;
					DROP TABLE dd_temp;
					
					-- DrinkPackData
					ALTER TABLE tbl_DrinkPackData RENAME TO dp_temp;
					CREATE TABLE ""tbl_DrinkPackData"" (
						""dpd_id_pkey"" INTEGER,
						""dpd_pack_key"" TEXT,
						""dpd_has"" INTEGER,
						""dpd_has_timestamp"" TEXT,
						PRIMARY KEY(""dpd_id_pkey"" AUTOINCREMENT)
					);

					INSERT INTO tbl_DrinkPackData (dpd_pack_key, dpd_has, dpd_has_timestamp)
					SELECT '" + BarBackContext.BarBackDrinkPackContext.CONTEXTKEY_PREFIX + @"' || dpd_pack_id_fkey, dpd_has, dpd_timestamp
					FROM dp_temp;
					DROP TABLE dp_temp;


					-- IngredientData
					ALTER TABLE tbl_IngredientData RENAME TO i_temp;
					CREATE TABLE ""tbl_IngredientData"" (
						""igd_id_pkey"" INTEGER,
						""igd_ingredient_key"" TEXT,
						""igd_has"" INTEGER,
						""igd_has_timestamp"" TEXT,
						PRIMARY KEY(""igd_id_pkey"" AUTOINCREMENT)
					);

					INSERT INTO tbl_IngredientData (igd_ingredient_key, igd_has, igd_has_timestamp)
					SELECT '" + BarBackContext.BarBackIngredientContext.CONTEXTKEY_PREFIX + @"' || igd_ingredient_id_fkey, igd_has, igd_has_timestamp
					FROM i_temp;
					DROP TABLE i_temp;


					-- GlassData
					ALTER TABLE tbl_GlassData RENAME TO g_temp;
					CREATE TABLE ""tbl_GlassData"" (
						""gld_id_pkey"" INTEGER,
						""gld_glass_key"" TEXT,
						""gld_has"" INTEGER,
						""gld_has_timestamp"" TEXT,
						PRIMARY KEY(""gld_id_pkey"" AUTOINCREMENT)
					);

					INSERT INTO tbl_GlassData (gld_glass_key, gld_has, gld_has_timestamp)
					SELECT '" + BarBackContext.BarBackGlassContext.CONTEXTKEY_PREFIX + @"'|| gld_glass_id_fkey, gld_has, gld_has_timestamp
					FROM g_temp;
					DROP TABLE g_temp;
				
					-- Drink
					DROP TABLE tbl_DrinkCustom;
					CREATE TABLE ""tbl_Drink"" (
						""dri_id_pkey"" INTEGER,
						""dri_name"" TEXT,
						""dri_alt_names"" TEXT,
						""dri_timestamp"" TEXT,
						""dri_type_id_fkey"" INT,
						""dri_pack_id_fkey"" INT,
						""dri_temp_id_fkey"" INT,
						""dri_color_id_fkey"" INT,
						PRIMARY KEY(""dri_id_pkey"" AUTOINCREMENT)
					);
					
					-- DrinkPack
					CREATE TABLE ""tbl_DrinkPack"" (
						""dpk_id_pkey"" INTEGER,
						""dpk_name"" TEXT,
						""dpk_timestamp"" TEXT,
						""dpk_description"" TEXT,
						""dpk_sub_description"" TEXT,
						PRIMARY KEY(""dpk_id_pkey"" AUTOINCREMENT)
					);

					-- Instructions
					DROP TABLE tbl_InstructionCreateCustom;
					CREATE TABLE ""tbl_InstructionCreate"" (
						""inc_id_pkey"" INTEGER,
						""inc_drink_id_fkey"" INTEGER,
						""inc_glass_id_fkey"" INTEGER,
						""inc_activity_id_fkey"" INTEGER,
						""inc_quantity_id_fkey"" INTEGER,
						""inc_ingredient_id_fkey"" INTEGER,
						""inc_order"" INTEGER,
						PRIMARY KEY(""inc_id_pkey"" AUTOINCREMENT)
					);

					-- Drink Packs
					INSERT INTO tbl_DrinkPackData (dpd_pack_key, dpd_has, dpd_has_timestamp)
					VALUES
						('m1', 1, '2019-11-01 12:00:00'),
						('m2', 1, '2019-11-01 12:00:00'),
						('m3', 1, '2019-11-01 12:00:00'),
						('m4', 1, '2019-11-01 12:00:00'),
						('m5', 1, '2019-11-01 12:00:00'),
						('m6', 1, '2019-11-01 12:00:00'),
						('m7', 1, '2019-11-01 12:00:00'),
						('m8', 1, '2019-11-01 12:00:00'),
						('m9', 1, '2019-11-01 12:00:00'),
						('m10', 1, '2019-11-01 12:00:00');"
            });

            return updateScripts;
        }

        #endregion
    }

    /// <summary>
    /// Pairs one SQL script with the source and the target version it upgrades to; the constructor
    /// leaves Script unset, so it is assigned separately, as the initializers above do.
    /// </summary>
    public class DatabaseUpdateScript
    {
        #region Public Properties

        public DatabaseSource Source
        {
            get; set;
        }

        public int Version
        {
            get; set;
        }

        public string Script
        {
            get; set;
        }

        #endregion


        public DatabaseUpdateScript(DatabaseSource s, int v)
        {
            Source = s;
            Version = v;
        }
    }
}
