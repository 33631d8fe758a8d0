-- BarBack user database (db_recipes_user_data), shipped at version 1.
-- Plain SQL text; the Android head's build makes it into Assets/db_recipes_user_data.db with sqlite3.
-- This is exactly the version 1 shape: the app's own scripts (DatabaseUpdateManager) bring it to version 3
-- on first start (v2 adds tbl_DrinkData.drd_notes; v3 re-keys the data tables by context key ('m' || id),
-- replaces tbl_DrinkCustom and tbl_InstructionCreateCustom with tbl_Drink, tbl_DrinkPack and
-- tbl_InstructionCreate, and owns main packs m1..m10). Keep tbl_DrinkPackData empty: v3 inserts the owned packs.
PRAGMA user_version = 1;
BEGIN TRANSACTION;

CREATE TABLE tbl_DrinkData (drd_id_pkey INTEGER PRIMARY KEY AUTOINCREMENT, drd_drink_id_fkey INTEGER,
    drd_bookmark INTEGER, drd_bookmark_timestamp TEXT);
CREATE TABLE tbl_DrinkPackData (dpd_id_pkey INTEGER PRIMARY KEY AUTOINCREMENT, dpd_pack_id_fkey INTEGER,
    dpd_has INTEGER, dpd_timestamp TEXT);
CREATE TABLE tbl_IngredientData (igd_id_pkey INTEGER PRIMARY KEY AUTOINCREMENT, igd_ingredient_id_fkey INTEGER,
    igd_has INTEGER, igd_has_timestamp TEXT);
CREATE TABLE tbl_GlassData (gld_id_pkey INTEGER PRIMARY KEY AUTOINCREMENT, gld_glass_id_fkey INTEGER,
    gld_has INTEGER, gld_has_timestamp TEXT);
CREATE TABLE tbl_DrinkCustom (dri_id_pkey INTEGER PRIMARY KEY AUTOINCREMENT, dri_name TEXT, dri_alt_names TEXT,
    dri_timestamp TEXT, dri_type_id_fkey INTEGER, dri_pack_id_fkey INTEGER, dri_temp_id_fkey INTEGER, dri_color_id_fkey INTEGER);
CREATE TABLE tbl_InstructionCreateCustom (inc_id_pkey INTEGER PRIMARY KEY AUTOINCREMENT, inc_drink_id_fkey INTEGER,
    inc_glass_id_fkey INTEGER, inc_activity_id_fkey INTEGER, inc_quantity_id_fkey INTEGER,
    inc_ingredient_id_fkey INTEGER, inc_order INTEGER);

-- A starter bar (main database ids): enough for four highballs to be in stock on a fresh install
-- (Screwdriver, Cape Codder, Cuba Libre, Gin and Tonic).
INSERT INTO tbl_IngredientData (igd_ingredient_id_fkey, igd_has, igd_has_timestamp) VALUES
    (1, 1, '2019-11-01 12:00:00'),      -- Ice
    (4, 1, '2019-11-01 12:00:00'),      -- Vodka
    (5, 1, '2019-11-01 12:00:00'),      -- Gin
    (6, 1, '2019-11-01 12:00:00'),      -- Light Rum
    (25, 1, '2019-11-01 12:00:00'),     -- Orange Juice
    (26, 1, '2019-11-01 12:00:00'),     -- Cranberry Juice
    (30, 1, '2019-11-01 12:00:00'),     -- Cola
    (31, 1, '2019-11-01 12:00:00'),     -- Tonic Water
    (52, 1, '2019-11-01 12:00:00'),     -- Lime Wedge
    (54, 1, '2019-11-01 12:00:00');     -- Orange Slice

INSERT INTO tbl_GlassData (gld_glass_id_fkey, gld_has, gld_has_timestamp) VALUES
    (5, 1, '2019-11-01 12:00:00');      -- Highball Glass

COMMIT;
