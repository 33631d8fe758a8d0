/*
 * Brings a database up to its asset version in one of two ways, chosen by the asset's update type.
 * Replace assets are copied over the database file before a connection opens. Script assets run
 * versioned SQL scripts through an already open adapter. Both paths compare the version stored
 * through PreferenceManager for the asset's source with the asset version, and write the new
 * version back when done. Callers check the matching Is...Required method, then call the Perform
 * method on the correct side of opening the connection, because each Perform method throws when
 * the adapter is in the wrong open state.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BarBack.Common;
using BarBack.Common.Utility;
using BarBack.Infrastructure.Enum;
using BarBack.Infrastructure.Interface;

namespace BarBack.Infrastructure.Update
{
	// =================================================================================
	public static class DatabaseUpdateManager
	{
		/// <summary>
		/// Lazily built cache of every update script, filled once on first access to UpdateScripts.
		/// </summary>
		private static List<DatabaseUpdateScript> m_UpdateScripts;
		private static List<DatabaseUpdateScript> UpdateScripts
		{
			get
			{
				if (m_UpdateScripts == null)
				{
					m_UpdateScripts = new List<DatabaseUpdateScript>();
					// This inner access does not recurse, because the field is assigned just above
					// and the getter now returns the new empty list.
					UpdateScripts.AddRange(GetUserUpdateScripts());
				}

				return m_UpdateScripts;
			}
		}

		/// <summary>
		/// True only for Replace assets whose version was never stored or differs from the stored
		/// one. The test is inequality, so a lower asset version also triggers a replace.
		/// </summary>
		internal static bool IsPreConnectionUpdateRequired(DatabaseAssetInfo info)
		{
			if (info.UpdateType != DatabaseUpdateType.Replace) { return false; }

			if (!PreferenceManager.TryGetLastDatabaseVersion(info.Source, out int version)) { return true; }

			return version != info.Version;
		}
		/// <summary>
		/// Same version test as the pre-connection check, but it applies only to Script assets.
		/// </summary>
		internal static bool IsPostConnectionUpdateRequired(DatabaseAssetInfo info)
		{
			if (info.UpdateType != DatabaseUpdateType.Script) { return false; }
			
			if (!PreferenceManager.TryGetLastDatabaseVersion(info.Source, out int version)) { return true; }

			return version != info.Version;
		}

		internal static void PerformPreConnectionUpdate(DatabaseAdapter adapter, DatabaseAssetInfo info, IDatabaseHelper helper)
		{
			// Null arguments make the call a silent no-op, and the stored version stays unchanged.
			if (adapter == null || info == null || helper == null) { return; }

			if (info.UpdateType != DatabaseUpdateType.Replace) { return; }

			// The database file is overwritten on disk, so the adapter must not hold it open.
			if (adapter.IsOpen) { throw new Exception("Database is open, cannot update"); }
						
			helper.CopyFromAssets(info.Name, DatabaseAssetInfo.EXTENSION);

			// The version is recorded only after the copy returns; if CopyFromAssets throws, the
			// old version stays stored and the next check asks for the copy again.
			PreferenceManager.SetLastDatabaseVersion(info.Source, info.Version);
		}

		internal static void PerformPostConnectionUpdate(DatabaseAdapter adapter, DatabaseAssetInfo info, IDatabaseHelper helper)
		{
			if (adapter == null || info == null || helper == null) { return; }

			if (info.UpdateType != DatabaseUpdateType.Script) { return; }

			// Scripts run through this adapter, so it must already be open.
			if (!adapter.IsOpen) { throw new Exception("Database is closed, cannot update"); }

			// With no stored version the database is taken to be at version 1, so every script
			// above 1 runs. For example, asset version 3 runs script 2 and then script 3.
			if (!PreferenceManager.TryGetLastDatabaseVersion(info.Source, out int lastVersion))
			{
				lastVersion = 1;
			}

			// Set when any statement reports failure or throws; it stops all later scripts.
			bool failed = false;

			// Loop through and execute the update scripts that are before and include the version we're on.
			foreach (var script in UpdateScripts.Where(x => x.Source == info.Source && x.Version > lastVersion && x.Version <= info.Version).OrderBy(x => x.Version).ToList())
			{
				try
				{
					// Split the script on ';' so we can execute the commands distinctly
					var queryStringParts = script.Script.Split(';');
					foreach (var queryString in queryStringParts)
					{
						// Skips empty pieces, such as the one after a trailing ';'.
						if (string.IsNullOrEmpty(queryString)) { continue; }

						var result = adapter.ExecuteQuery(queryString);
						// Stops the rest of this script at the first failed statement. Statements
						// that already ran in this script are not rolled back here.
						if (!result.IsSuccessful) { failed = true; break; }
					}
				}
				catch (Exception)
				{
					// Fail it but don't crash.
					failed = true;
				}

				// A failed script does not advance lastVersion, so the next call runs that script
				// again.
				if (failed) { break; }

				// Tracks the last fully applied script. For example, stored 1 with scripts 2 and 3
				// where script 3 fails saves 2. With no failure, info.Version is saved even if
				// some versions in between have no script.
				lastVersion = script.Version;
			}

			// Finally save the version we've updated to.
			PreferenceManager.SetLastDatabaseVersion(info.Source, failed ? lastVersion : info.Version);
		}

		/// <summary>
		/// Defines the User database scripts by version. Version 2 adds a notes column to
		/// tbl_DrinkData. Version 3 rebuilds four data tables by renaming, creating, copying and
		/// dropping each one, and turns each integer id column into a text key by prefixing
		/// Constants.CONTEXT_KEY_BARBACK_PREFIX with SQL concatenation. It then replaces the custom
		/// drink and instruction tables with new tables and seeds ten pack keys, m1 to m10, with
		/// has set to 1.
		/// </summary>
		private static List<DatabaseUpdateScript> GetUserUpdateScripts()
		{
			// Scripts are split on every ';', so a script may use ';' only between statements,
			// never inside a literal or an SQL comment.
			var scripts = new List<DatabaseUpdateScript>();

			// Adds Notes feature to existing users.
			scripts.Add(new DatabaseUpdateScript(DatabaseSource.User, 2)
			{
				Script = "ALTER TABLE tbl_DrinkData ADD COLUMN drd_notes TEXT",
			});

			// Fixes the IDs/Keys
			scripts.Add(new DatabaseUpdateScript(DatabaseSource.User, 3)
			{
				Script = @"						
					-- DrinkData
					ALTER TABLE tbl_DrinkData RENAME TO dd_temp;
					CREATE TABLE ""tbl_DrinkData"" (
						""drd_id_pkey""	INTEGER,
						""drd_drink_key""	TEXT,
						""drd_bookmark""	INTEGER,
						""drd_bookmark_timestamp""	TEXT,
						""drd_notes""	TEXT,
						PRIMARY KEY(""drd_id_pkey"" AUTOINCREMENT)
					);

					INSERT INTO tbl_DrinkData (drd_drink_key, drd_bookmark, drd_bookmark_timestamp, drd_notes)
					SELECT '" + Constants.CONTEXT_KEY_BARBACK_PREFIX + @"' || drd_drink_id_fkey, drd_bookmark, drd_bookmark_timestamp, drd_notes 
					FROM dd_temp;
					DROP TABLE dd_temp;
					
					-- DrinkPackData
					ALTER TABLE tbl_DrinkPackData RENAME TO dp_temp;
					CREATE TABLE ""tbl_DrinkPackData"" (
						""dpd_id_pkey""	INTEGER,
						""dpd_pack_key""	TEXT,
						""dpd_has""	INTEGER,
						""dpd_has_timestamp""	TEXT,
						PRIMARY KEY(""dpd_id_pkey"" AUTOINCREMENT)
					);

					INSERT INTO tbl_DrinkPackData (dpd_pack_key, dpd_has, dpd_has_timestamp)
					SELECT '" + Constants.CONTEXT_KEY_BARBACK_PREFIX + @"' || dpd_pack_id_fkey, dpd_has, dpd_timestamp
					FROM dp_temp;
					DROP TABLE dp_temp;


					-- IngredientData
					ALTER TABLE tbl_IngredientData RENAME TO i_temp;
					CREATE TABLE ""tbl_IngredientData"" (
						""igd_id_pkey""	INTEGER,
						""igd_ingredient_key""	TEXT,
						""igd_has""	INTEGER,
						""igd_has_timestamp""	TEXT,
						PRIMARY KEY(""igd_id_pkey"" AUTOINCREMENT)
					);

					INSERT INTO tbl_IngredientData (igd_ingredient_key, igd_has, igd_has_timestamp)
					SELECT '" + Constants.CONTEXT_KEY_BARBACK_PREFIX + @"' || igd_ingredient_id_fkey, igd_has, igd_has_timestamp
					FROM i_temp;
					DROP TABLE i_temp;


					-- GlassData
					ALTER TABLE tbl_GlassData RENAME TO g_temp;
					CREATE TABLE ""tbl_GlassData"" (
						""gld_id_pkey""	INTEGER,
						""gld_glass_key""	TEXT,
						""gld_has""	INTEGER,
						""gld_has_timestamp""	TEXT,
						PRIMARY KEY(""gld_id_pkey"" AUTOINCREMENT)
					);

					INSERT INTO tbl_GlassData (gld_glass_key, gld_has, gld_has_timestamp)
					SELECT '" + Constants.CONTEXT_KEY_BARBACK_PREFIX + @"' || gld_glass_id_fkey, gld_has, gld_has_timestamp
					FROM g_temp;
					DROP TABLE g_temp;
					
					-- Drink
					DROP TABLE tbl_DrinkCustom;
					CREATE TABLE ""tbl_Drink"" (
						""dri_id_pkey""	INTEGER,
						""dri_name""	TEXT,
						""dri_alt_names""	TEXT,
						""dri_timestamp""	TEXT,
						""dri_type_id_fkey""	INT,
						""dri_pack_id_fkey""	INT,
						""dri_temp_id_fkey""	INT,
						""dri_color_id_fkey""	INT,
						PRIMARY KEY(""dri_id_pkey"" AUTOINCREMENT)
					);
					
					-- DrinkPack
					CREATE TABLE ""tbl_DrinkPack"" (
						""dpk_id_pkey""	INTEGER,
						""dpk_name""	TEXT,
						""dpk_timestamp""	TEXT,
						""dpk_description""	TEXT,
						""dpk_sub_description""	TEXT,
						PRIMARY KEY(""dpk_id_pkey"" AUTOINCREMENT)
					);

					-- Instructions
					DROP TABLE tbl_InstructionCreateCustom;
					CREATE TABLE ""tbl_InstructionCreate"" (
						""inc_id_pkey""	INTEGER,
						""inc_drink_id_fkey""	INTEGER,
						""inc_glass_id_fkey""	INTEGER,
						""inc_activity_id_fkey""	INTEGER,
						""inc_quantity_id_fkey""	INTEGER,
						""inc_ingredient_id_fkey""	INTEGER,
						""inc_order""	INTEGER,
						PRIMARY KEY(""inc_id_pkey"" AUTOINCREMENT)
					);

					-- Drink Packs
					INSERT INTO tbl_DrinkPackData (dpd_pack_key, dpd_has, dpd_has_timestamp)
					VALUES
						(""m1"", 1, ""2019-11-01 12:00:00""),
						(""m2"", 1, ""2019-11-01 12:00:00""),
						(""m3"", 1, ""2019-11-01 12:00:00""),
						(""m4"", 1, ""2019-11-01 12:00:00""),
						(""m5"", 1, ""2019-11-01 12:00:00""),
						(""m6"", 1, ""2019-11-01 12:00:00""),
						(""m7"", 1, ""2019-11-01 12:00:00""),
						(""m8"", 1, ""2019-11-01 12:00:00""),
						(""m9"", 1, ""2019-11-01 12:00:00""),
						(""m10"", 1, ""2019-11-01 12:00:00"");",
			});

			return scripts;
		}
	}
}
