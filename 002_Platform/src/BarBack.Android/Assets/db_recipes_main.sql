-- BarBack recipe database (db_recipes_main), version 59.
-- Plain SQL text; the Android head's build makes it into Assets/db_recipes_main.db with sqlite3.
-- The app keeps the version in its preferences (DatabaseManager.DB_VERSION_MAIN); user_version mirrors it.
-- Encodings (DatabaseQueryResult): REAL columns for ounces, TEXT dates as 'yyyy-MM-dd HH:mm:ss',
-- lists joined with ', ', colours as '#RRGGBB', booleans as INTEGER 0/1.
PRAGMA user_version = 59;
BEGIN TRANSACTION;

CREATE TABLE tbl_DrinkType (dty_id_pkey INTEGER PRIMARY KEY, dty_tag TEXT NOT NULL UNIQUE, dty_name TEXT, dty_desc TEXT);
CREATE TABLE tbl_DrinkTemp (tmp_id_pkey INTEGER PRIMARY KEY, tmp_tag TEXT NOT NULL UNIQUE, tmp_desc TEXT);
CREATE TABLE tbl_DrinkColor (col_id_pkey INTEGER PRIMARY KEY, col_tag TEXT NOT NULL, col_desc TEXT,
    col_hex_1 TEXT, col_hex_2 TEXT, col_hex_3 TEXT, col_parent_color_id_fkey INTEGER);
CREATE TABLE tbl_DrinkPack (dpk_id_pkey INTEGER PRIMARY KEY, dpk_name TEXT, dpk_tag TEXT NOT NULL UNIQUE,
    dpk_timestamp TEXT, dpk_description TEXT, dpk_sub_description TEXT,
    dpk_type INTEGER NOT NULL DEFAULT 0, dpk_is_store_item INTEGER NOT NULL DEFAULT 0);
CREATE TABLE tbl_DrinkPackRelevanceDate (dpd_id_pkey INTEGER PRIMARY KEY, dpd_tag TEXT, dpd_pack_id_fkey INTEGER NOT NULL,
    dpd_start_date_month INTEGER NOT NULL, dpd_start_date_day INTEGER NOT NULL,
    dpd_end_date_month INTEGER NOT NULL, dpd_end_date_day INTEGER NOT NULL);
CREATE TABLE tbl_Drink (dri_id_pkey INTEGER PRIMARY KEY, dri_name TEXT NOT NULL, dri_alt_names TEXT, dri_timestamp TEXT,
    dri_type_id_fkey INTEGER NOT NULL, dri_pack_id_fkey INTEGER NOT NULL, dri_temp_id_fkey INTEGER NOT NULL, dri_color_id_fkey INTEGER NOT NULL);
CREATE TABLE tbl_IngredientType (ity_id_pkey INTEGER PRIMARY KEY, ity_tag TEXT NOT NULL UNIQUE, ity_desc TEXT, ity_avg_proof INTEGER);
CREATE TABLE tbl_Ingredient (ing_id_pkey INTEGER PRIMARY KEY, ing_tag TEXT NOT NULL UNIQUE, ing_name TEXT NOT NULL,
    ing_alt_name TEXT, ing_brands TEXT, ing_type_id_fkey INTEGER NOT NULL, ing_proof INTEGER,
    ing_score_sweet INTEGER, ing_score_bitter INTEGER, ing_score_tart INTEGER, ing_score_fruit INTEGER,
    ing_score_citrus INTEGER, ing_score_herbal INTEGER, ing_score_savor INTEGER, ing_score_smoke INTEGER,
    ing_score_nut INTEGER, ing_score_smooth INTEGER, ing_score_complex INTEGER, ing_score_cream INTEGER,
    ing_score_heat INTEGER, ing_score_cool INTEGER,
    ing_manager_visible INTEGER NOT NULL DEFAULT 1, ing_is_bubbly INTEGER NOT NULL DEFAULT 0);
CREATE TABLE tbl_IngredientAlternative (ial_id_pkey INTEGER PRIMARY KEY, ial_ingredient_id_fkey INTEGER NOT NULL,
    ial_ingredient_alt_id_fkey INTEGER NOT NULL, ial_priority INTEGER NOT NULL DEFAULT 0);
CREATE TABLE tbl_Glass (gls_id_pkey INTEGER PRIMARY KEY, gls_tag TEXT NOT NULL UNIQUE, gls_name TEXT NOT NULL,
    gls_alt_name TEXT, gls_size_ounces REAL NOT NULL);
CREATE TABLE tbl_GlassAlternative (gla_id_pkey INTEGER PRIMARY KEY, gla_glass_id_fkey INTEGER NOT NULL,
    gla_glass_alt_id_fkey INTEGER NOT NULL, gla_priority INTEGER NOT NULL DEFAULT 0);
CREATE TABLE tbl_Activity (act_id_pkey INTEGER PRIMARY KEY, act_tag TEXT NOT NULL UNIQUE, act_desc TEXT, act_text TEXT,
    act_glass_preposition TEXT, act_glass_follows_text INTEGER NOT NULL DEFAULT 0, act_is_shaken INTEGER NOT NULL DEFAULT 0,
    act_transfers_liquid INTEGER NOT NULL DEFAULT 0, act_transfers_ice INTEGER NOT NULL DEFAULT 0);
CREATE TABLE tbl_Quantity (qnt_id_pkey INTEGER PRIMARY KEY, qnt_tag TEXT NOT NULL UNIQUE, qnt_desc TEXT,
    qnt_size_ounces REAL NOT NULL, qnt_instruction_text_imperial TEXT, qnt_instruction_text_metric TEXT);
CREATE TABLE tbl_InstructionCreate (inc_id_pkey INTEGER PRIMARY KEY, inc_drink_id_fkey INTEGER NOT NULL,
    inc_glass_id_fkey INTEGER NOT NULL, inc_activity_id_fkey INTEGER NOT NULL, inc_quantity_id_fkey INTEGER NOT NULL,
    inc_ingredient_id_fkey INTEGER NOT NULL, inc_order INTEGER NOT NULL);
CREATE INDEX idx_inc_drink ON tbl_InstructionCreate(inc_drink_id_fkey);
CREATE TABLE tbl_PersistentData (ptd_id_pkey INTEGER PRIMARY KEY AUTOINCREMENT, ptd_tag TEXT, ptd_timestamp TEXT, ptd_data TEXT);
CREATE TABLE tbl_Quote (quo_id_pkey INTEGER PRIMARY KEY, quo_author TEXT, quo_text TEXT, quo_weekly_order INTEGER NOT NULL);

-- ---------------------------------------------------------------- lookups
INSERT INTO tbl_DrinkType VALUES
    (1, 'DRINKTYPE_COCKTAIL', 'Cocktail', 'A mixed drink, shaken or stirred and served up or on ice'),
    (2, 'DRINKTYPE_HIGHBALL', 'Highball', 'A spirit lengthened with a larger share of mixer, served over ice'),
    (3, 'DRINKTYPE_LOWBALL', 'Lowball', 'A short, spirit-forward drink served in a rocks glass'),
    (4, 'DRINKTYPE_MARTINI', 'Martini', 'A strong drink stirred or shaken and served up in a stemmed glass'),
    (5, 'DRINKTYPE_MARGARITA', 'Margarita', 'Tequila, orange liqueur and lime in their many forms'),
    (6, 'DRINKTYPE_SHOT', 'Shot', 'A small drink meant to be taken in one go'),
    (7, 'DRINKTYPE_SHOOTER', 'Shooter', 'A mixed drink a little larger than a shot, taken quickly'),
    (8, 'DRINKTYPE_TALL', 'Tall', 'A long drink with several ingredients, served in a tall glass'),
    (9, 'DRINKTYPE_CREAM', 'Cream', 'A rich drink made with cream, coconut or cream liqueurs'),
    (10, 'DRINKTYPE_BEER', 'Beer', 'A drink built on beer');

INSERT INTO tbl_DrinkTemp VALUES
    (1, 'DRINKTEMP_ICED', 'Iced'),
    (2, 'DRINKTEMP_CHILLED', 'Chilled'),
    (3, 'DRINKTEMP_ROOM', 'Room'),
    (4, 'DRINKTEMP_WARM', 'Warm'),
    (5, 'DRINKTEMP_FROZEN', 'Frozen');

-- hex_2 and hex_3 only for multi-coloured and layered drinks; the parent is NULL for top-level colours
INSERT INTO tbl_DrinkColor VALUES
    (1, 'DRINKCOLOR_CLEAR', 'Clear', '#E8F1F2', NULL, NULL, NULL),
    (2, 'DRINKCOLOR_RED', 'Red', '#C0182A', NULL, NULL, NULL),
    (3, 'DRINKCOLOR_PINK', 'Pink', '#F27BA5', NULL, NULL, NULL),
    (4, 'DRINKCOLOR_ORANGE', 'Orange', '#F59A23', NULL, NULL, NULL),
    (5, 'DRINKCOLOR_YELLOW', 'Yellow', '#F2DA5E', NULL, NULL, NULL),
    (6, 'DRINKCOLOR_GREEN', 'Green', '#8CC63F', NULL, NULL, NULL),
    (7, 'DRINKCOLOR_BLUE', 'Blue', '#1C8DD9', NULL, NULL, NULL),
    (8, 'DRINKCOLOR_PURPLE', 'Purple', '#7B3F99', NULL, NULL, NULL),
    (9, 'DRINKCOLOR_BROWN', 'Brown', '#8A4B1F', NULL, NULL, NULL),
    (10, 'DRINKCOLOR_WHITE', 'White', '#F7F3E8', NULL, NULL, NULL),
    (11, 'DRINKCOLOR_BLACK', 'Black', '#2B1B12', NULL, NULL, NULL),
    (12, 'DRINKCOLOR_MULTIPLE', 'Multiple', '#F59A23', '#C0182A', '#F2DA5E', NULL),
    (13, 'DRINKCOLOR_RED_ORANGE', 'Red Orange', '#E8552B', NULL, NULL, 4);

INSERT INTO tbl_IngredientType VALUES
    (1, 'INGREDIENTTYPE_SPIRIT', 'Spirits', 80),
    (2, 'INGREDIENTTYPE_LIQUEUR', 'Liqueurs', 50),
    (3, 'INGREDIENTTYPE_MIXER', 'Mixers', 0),
    (4, 'INGREDIENTTYPE_BEER', 'Beers', 10),
    (5, 'INGREDIENTTYPE_GARNISH', 'Garnishes', 0),
    (6, 'INGREDIENTTYPE_OTHER', 'Other', 0),
    (7, 'INGREDIENTTYPE_WINE', 'Wines', 24);

-- gls_alt_name is the short name; a glass with one is listed in the Inventory
INSERT INTO tbl_Glass VALUES
    (1, 'GLASS_MIXING_TIN', 'Shaker Tin', 'Mixing Tin', 28.0),
    (2, 'GLASS_MIXING_GLASS', 'Mixing Glass', 'Mixing Glass', 18.0),
    (3, 'GLASS_BLENDER', 'Blender', 'Blender', 48.0),
    (4, 'GLASS_ROCKS', 'Rocks Glass', 'Rocks', 10.0),
    (5, 'GLASS_HIGHBALL', 'Highball Glass', 'Highball', 12.0),
    (6, 'GLASS_COLLINS', 'Collins Glass', 'Collins', 14.0),
    (7, 'GLASS_MARTINI', 'Martini Glass', 'Martini', 8.0),
    (8, 'GLASS_MARGARITA', 'Margarita Glass', 'Margarita', 12.0),
    (9, 'GLASS_SHOT', 'Shot Glass', 'Shot', 1.5),
    (10, 'GLASS_SHOOTERS', 'Shooter Glass', 'Shooter', 3.0),
    (11, 'GLASS_CHAMPAGNE_FLUTE', 'Champagne Flute', 'Flute', 6.0),
    (12, 'GLASS_COPPER_MUG', 'Copper Mug', 'Copper Mug', 14.0),
    (13, 'GLASS_HURRICANE', 'Hurricane Glass', 'Hurricane', 20.0),
    (14, 'GLASS_IRISH_COFFEE_MUG', 'Irish Coffee Mug', 'Coffee Mug', 8.0),
    (15, 'GLASS_PINT', 'Pint Glass', 'Pint', 16.0),
    (16, 'GLASS_COUPE', 'Coupe Glass', 'Coupe', 6.0);

INSERT INTO tbl_GlassAlternative (gla_glass_id_fkey, gla_glass_alt_id_fkey, gla_priority) VALUES
    (6, 5, 1),      -- Collins -> Highball
    (5, 6, 1),      -- Highball -> Collins
    (16, 7, 1),     -- Coupe -> Martini
    (7, 16, 1),     -- Martini -> Coupe
    (12, 5, 1),     -- Copper Mug -> Highball
    (12, 4, 2),     -- Copper Mug -> Rocks
    (13, 6, 1),     -- Hurricane -> Collins
    (13, 5, 2),     -- Hurricane -> Highball
    (9, 10, 1),     -- Shot -> Shooter
    (8, 16, 1),     -- Margarita -> Coupe
    (14, 4, 1),     -- Irish Coffee Mug -> Rocks
    (15, 6, 1);     -- Pint -> Collins

-- an instruction reads: act_text, quantity text and ingredient, then act_glass_preposition and the glass
-- ("Add 2 oz Vodka to the Highball Glass"); with act_glass_follows_text the glass comes right after the text
-- ("Fill the Highball Glass with Ice")
INSERT INTO tbl_Activity VALUES
    (1, 'ACTIVITY_ADD', 'Add', 'Add', 'to the', 0, 0, 0, 0),
    (2, 'ACTIVITY_BLEND', 'Blend', 'Blend', 'in the', 0, 0, 0, 0),
    (3, 'ACTIVITY_FILL', 'Fill', 'Fill', 'the', 1, 0, 0, 0),
    (4, 'ACTIVITY_GARNISH', 'Garnish', 'Garnish', 'the', 1, 0, 0, 0),
    (5, 'ACTIVITY_MUDDLE', 'Muddle', 'Muddle', 'in the', 0, 0, 0, 0),
    (6, 'ACTIVITY_RIM', 'Rim', 'Rim', 'the', 1, 0, 0, 0),
    (7, 'ACTIVITY_SPOON_FLOAT_LIGHT', 'Float', 'Gently float', 'on top of the drink in the', 0, 0, 0, 0),
    (8, 'ACTIVITY_SPOON_FLOAT_HEAVY', 'Sink', 'Slowly pour', 'down the side of the', 0, 0, 0, 0),
    (9, 'ACTIVITY_TOP', 'Top', 'Top', 'the', 1, 0, 0, 0),
    (10, 'ACTIVITY_WASH', 'Rinse', 'Rinse', 'the', 1, 0, 0, 0),
    (11, 'ACTIVITY_POUR', 'Pour', 'Pour', 'into the', 0, 0, 1, 1),
    (12, 'ACTIVITY_SWIRL_AND_STRAIN', 'Swirl and strain', 'Swirl and strain', 'into the', 0, 0, 1, 0),
    (13, 'ACTIVITY_SWIRL_AND_POUR', 'Swirl and pour', 'Swirl and pour', 'into the', 0, 0, 1, 1),
    (14, 'ACTIVITY_STIR_AND_STRAIN', 'Stir and strain', 'Stir and strain', 'into the', 0, 0, 1, 0),
    (15, 'ACTIVITY_STIR_AND_POUR', 'Stir and pour', 'Stir and pour', 'into the', 0, 0, 1, 1),
    (16, 'ACTIVITY_SHAKE_AND_STRAIN', 'Shake and strain', 'Shake and strain', 'into the', 0, 1, 1, 0),
    (17, 'ACTIVITY_SHAKE_AND_POUR', 'Shake and pour', 'Shake and pour', 'into the', 0, 1, 1, 1);

-- sizes in ounces (REAL); steps that carry no liquid are 0.0; FILL, HALFWAY_FILL and TOP are nominal
INSERT INTO tbl_Quantity (qnt_tag, qnt_desc, qnt_size_ounces, qnt_instruction_text_imperial, qnt_instruction_text_metric) VALUES
    ('QUANTITY_NONE', 'None', 0.0, '', ''),
    ('QUANTITY_INTO', 'Into', 0.0, '', ''),
    ('QUANTITY_GARNISH', 'Garnish', 0.0, 'with', 'with'),
    ('QUANTITY_MIXING_ICE', 'Mixing ice', 0.0, 'a scoop of', 'a scoop of'),
    ('QUANTITY_WHISPER', 'Whisper', 0.05, 'a whisper of', 'a whisper of'),
    ('QUANTITY_FILL', 'Fill', 4.0, 'with', 'with'),
    ('QUANTITY_FILL_ICE', 'Fill with ice', 0.0, 'with', 'with'),
    ('QUANTITY_HALFWAY_FILL', 'Halfway fill', 2.0, 'halfway with', 'halfway with'),
    ('QUANTITY_1-2_DROPS', '1-2 drops', 0.02, '1-2 drops', '1-2 drops'),
    ('QUANTITY_2-4_DROPS', '2-4 drops', 0.04, '2-4 drops', '2-4 drops'),
    ('QUANTITY_4-6_DROPS', '4-6 drops', 0.07, '4-6 drops', '4-6 drops'),
    ('QUANTITY_6-8_DROPS', '6-8 drops', 0.1, '6-8 drops', '6-8 drops'),
    ('QUANTITY_HALF_SMALL', 'Half (small)', 0.0, '1/2', '1/2'),
    ('QUANTITY_ONE_SMALL', 'One (small)', 0.0, '1', '1'),
    ('QUANTITY_HALF_MEDIUM', 'Half (medium)', 0.0, '1/2', '1/2'),
    ('QUANTITY_ONE_MEDIUM', 'One (medium)', 0.0, '1', '1'),
    ('QUANTITY_HALF_LARGE', 'Half (large)', 0.0, '1/2', '1/2'),
    ('QUANTITY_ONE_LARGE', 'One (large)', 0.0, '1', '1'),
    ('QUANTITY_HALF_XLARGE', 'Half (extra large)', 0.0, '1/2', '1/2'),
    ('QUANTITY_ONE_XLARGE', 'One (extra large)', 0.0, '1', '1'),
    ('QUANTITY_1/2_TEASPOON', '1/2 teaspoon', 0.08, '1/2 tsp', '1/2 tsp'),
    ('QUANTITY_TEASPOON', 'Teaspoon', 0.17, '1 tsp', '1 tsp'),
    ('QUANTITY_2_TEASPOONS', '2 teaspoons', 0.33, '2 tsp', '2 tsp'),
    ('QUANTITY_TABLESPOON', 'Tablespoon', 0.5, '1 tbsp', '1 tbsp'),
    ('QUANTITY_SHOT', 'Shot', 1.5, '1 shot', '1 shot'),
    ('QUANTITY_FEW', 'A few', 0.0, 'a few', 'a few'),
    ('QUANTITY_DOUBLE_SHOT', 'Double shot', 3.0, '2 shots', '2 shots'),
    ('QUANTITY_HALF_PINT', 'Half pint', 8.0, '1/2 pint', '25 cl'),
    ('QUANTITY_PINT', 'Pint', 16.0, '1 pint', '50 cl'),
    ('QUANTITY_SCOOP', 'Scoop', 4.0, '1 scoop', '1 scoop'),
    ('QUANTITY_TOP', 'Top', 1.0, 'with', 'with'),
    ('QUANTITY_DASH', 'Dash', 0.03, 'a dash of', 'a dash of'),
    ('QUANTITY_SPLASH', 'Splash', 0.25, 'a splash of', 'a splash of'),
    ('QUANTITY_1/4_OUNCE', '1/4 ounce', 0.25, '1/4 oz', '0.75 cl'),
    ('QUANTITY_1/3_OUNCE', '1/3 ounce', 0.33, '1/3 oz', '1 cl'),
    ('QUANTITY_1/2_OUNCE', '1/2 ounce', 0.5, '1/2 oz', '1.5 cl'),
    ('QUANTITY_2/3_OUNCE', '2/3 ounce', 0.67, '2/3 oz', '2 cl'),
    ('QUANTITY_3/4_OUNCE', '3/4 ounce', 0.75, '3/4 oz', '2.25 cl'),
    ('QUANTITY_1_OUNCE', '1 ounce', 1.0, '1 oz', '3 cl'),
    ('QUANTITY_1_1/4_OUNCES', '1 1/4 ounces', 1.25, '1 1/4 oz', '3.75 cl'),
    ('QUANTITY_1_1/3_OUNCES', '1 1/3 ounces', 1.33, '1 1/3 oz', '4 cl'),
    ('QUANTITY_1_1/2_OUNCES', '1 1/2 ounces', 1.5, '1 1/2 oz', '4.5 cl'),
    ('QUANTITY_1_2/3_OUNCES', '1 2/3 ounces', 1.67, '1 2/3 oz', '5 cl'),
    ('QUANTITY_1_3/4_OUNCES', '1 3/4 ounces', 1.75, '1 3/4 oz', '5.25 cl'),
    ('QUANTITY_2_OUNCES', '2 ounces', 2.0, '2 oz', '6 cl'),
    ('QUANTITY_2_1/4_OUNCES', '2 1/4 ounces', 2.25, '2 1/4 oz', '6.75 cl'),
    ('QUANTITY_2_1/3_OUNCES', '2 1/3 ounces', 2.33, '2 1/3 oz', '7 cl'),
    ('QUANTITY_2_1/2_OUNCES', '2 1/2 ounces', 2.5, '2 1/2 oz', '7.5 cl'),
    ('QUANTITY_2_2/3_OUNCES', '2 2/3 ounces', 2.67, '2 2/3 oz', '8 cl'),
    ('QUANTITY_2_3/4_OUNCES', '2 3/4 ounces', 2.75, '2 3/4 oz', '8.25 cl'),
    ('QUANTITY_3_OUNCES', '3 ounces', 3.0, '3 oz', '9 cl'),
    ('QUANTITY_3_1/4_OUNCES', '3 1/4 ounces', 3.25, '3 1/4 oz', '9.75 cl'),
    ('QUANTITY_3_1/3_OUNCES', '3 1/3 ounces', 3.33, '3 1/3 oz', '10 cl'),
    ('QUANTITY_3_1/2_OUNCES', '3 1/2 ounces', 3.5, '3 1/2 oz', '10.5 cl'),
    ('QUANTITY_3_2/3_OUNCES', '3 2/3 ounces', 3.67, '3 2/3 oz', '11 cl'),
    ('QUANTITY_3_3/4_OUNCES', '3 3/4 ounces', 3.75, '3 3/4 oz', '11.25 cl'),
    ('QUANTITY_4_OUNCES', '4 ounces', 4.0, '4 oz', '12 cl'),
    ('QUANTITY_WASH', 'Wash', 0.0, 'with', 'with');

-- ---------------------------------------------------------------- ingredients
-- scores 0..10:  sweet bitter tart fruit citrus herbal savor smoke nut smooth complex cream heat cool
-- proof 0..200; ICE/GLASS/NULL are unscored; GLASS (the contents of the glass) and NULL are hidden from the manager
INSERT INTO tbl_Ingredient (ing_id_pkey, ing_tag, ing_name, ing_alt_name, ing_brands, ing_type_id_fkey, ing_proof,
    ing_score_sweet, ing_score_bitter, ing_score_tart, ing_score_fruit, ing_score_citrus, ing_score_herbal, ing_score_savor,
    ing_score_smoke, ing_score_nut, ing_score_smooth, ing_score_complex, ing_score_cream, ing_score_heat, ing_score_cool,
    ing_manager_visible, ing_is_bubbly) VALUES
    -- other: the pseudo-ingredients
    (1, 'INGREDIENT_ICE', 'Ice', NULL, NULL, 6, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, 1, 0),
    (2, 'INGREDIENT_GLASS', 'Contents', NULL, NULL, 6, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, 0, 0),
    (3, 'INGREDIENT_NULL', 'Nothing', NULL, NULL, 6, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, 0, 0),
    -- spirits                                                                          sw bi ta fr ci he sa sm nu so co cr he co
    (4, 'INGREDIENT_VODKA', 'Vodka', NULL, 'Absolut, Smirnoff, Tito''s', 1, 80,          0, 0, 0, 0, 0, 0, 0, 0, 0, 5, 1, 0, 4, 0, 1, 0),
    (5, 'INGREDIENT_GIN', 'Gin', 'London Dry Gin', 'Beefeater, Bombay Sapphire, Tanqueray', 1, 90, 0, 2, 0, 1, 3, 9, 1, 0, 0, 3, 6, 0, 4, 1, 1, 0),
    (6, 'INGREDIENT_LIGHT_RUM', 'Light Rum', 'White Rum', 'Bacardi Superior, Havana Club 3', 1, 80, 3, 0, 0, 1, 0, 0, 0, 0, 0, 5, 2, 0, 3, 0, 1, 0),
    (7, 'INGREDIENT_GOLD_RUM', 'Gold Rum', NULL, 'Appleton Estate, Mount Gay', 1, 80,     4, 0, 0, 2, 0, 1, 0, 1, 1, 6, 5, 0, 3, 0, 1, 0),
    (8, 'INGREDIENT_DARK_RUM', 'Dark Rum', NULL, 'Gosling''s Black Seal, Myers''s', 1, 80, 6, 1, 0, 2, 0, 1, 0, 3, 2, 5, 6, 0, 3, 0, 1, 0),
    (9, 'INGREDIENT_SILVER_TEQUILA', 'Silver Tequila', 'Blanco Tequila', 'Espolon Blanco, Patron Silver', 1, 80, 1, 1, 0, 0, 1, 5, 4, 1, 0, 2, 4, 0, 5, 0, 1, 0),
    (10, 'INGREDIENT_GOLD_TEQUILA', 'Gold Tequila', 'Reposado Tequila', 'Jose Cuervo Especial, Sauza Gold', 1, 80, 2, 1, 0, 0, 0, 3, 3, 2, 0, 3, 5, 0, 5, 0, 1, 0),
    (11, 'INGREDIENT_BOURBON', 'Bourbon', 'Bourbon Whiskey', 'Buffalo Trace, Maker''s Mark, Woodford Reserve', 1, 90, 4, 1, 0, 1, 0, 1, 1, 3, 3, 5, 7, 0, 5, 0, 1, 0),
    (12, 'INGREDIENT_SCOTCH', 'Scotch', 'Scotch Whisky', 'Glenfiddich, Johnnie Walker, Laphroaig', 1, 86, 2, 2, 0, 1, 0, 2, 3, 8, 2, 3, 8, 0, 5, 0, 1, 0),
    (13, 'INGREDIENT_IRISH_WHISKEY', 'Irish Whiskey', NULL, 'Jameson, Bushmills, Tullamore D.E.W.', 1, 80, 3, 1, 0, 1, 0, 1, 0, 1, 2, 7, 5, 0, 4, 0, 1, 0),
    (14, 'INGREDIENT_BRANDY', 'Brandy', 'Cognac', 'Hennessy, Remy Martin', 1, 80,          3, 1, 0, 4, 0, 1, 0, 1, 2, 6, 6, 0, 4, 0, 1, 0),
    -- liqueurs
    (15, 'INGREDIENT_TRIPLE_SEC', 'Triple Sec', 'Orange Liqueur', 'Cointreau, DeKuyper', 2, 60, 7, 1, 1, 4, 8, 0, 0, 0, 0, 3, 2, 0, 2, 0, 1, 0),
    (16, 'INGREDIENT_GRAND_MARNIER', 'Grand Marnier', NULL, 'Grand Marnier', 2, 80,     6, 1, 0, 4, 7, 0, 0, 1, 1, 5, 5, 0, 3, 0, 1, 0),
    (17, 'INGREDIENT_COFFEE_LIQUEUR', 'Coffee Liqueur', NULL, 'Kahlua, Tia Maria', 2, 40, 8, 4, 0, 0, 0, 0, 0, 2, 2, 5, 4, 1, 0, 0, 1, 0),
    (18, 'INGREDIENT_IRISH_CREAM', 'Irish Cream', NULL, 'Baileys, Carolans', 2, 34,    8, 0, 0, 0, 0, 0, 0, 0, 3, 8, 2, 9, 0, 0, 1, 0),
    (19, 'INGREDIENT_AMARETTO', 'Amaretto', NULL, 'Disaronno, Lazzaroni', 2, 56,        8, 1, 0, 2, 0, 0, 0, 0, 9, 6, 3, 0, 1, 0, 1, 0),
    (20, 'INGREDIENT_BITTERS', 'Aromatic Bitters', 'Bitters', 'Angostura, Peychaud''s', 2, 90, 1, 9, 0, 1, 1, 7, 1, 0, 0, 0, 8, 0, 3, 0, 1, 0),
    (21, 'INGREDIENT_CAMPARI', 'Campari', NULL, 'Campari', 2, 48,                       4, 9, 1, 3, 4, 6, 0, 0, 0, 2, 7, 0, 1, 0, 1, 0),
    (22, 'INGREDIENT_BLUE_CURACAO', 'Blue Curacao', NULL, 'Bols, DeKuyper', 2, 40,     7, 1, 1, 3, 6, 0, 0, 0, 0, 3, 1, 0, 1, 0, 1, 0),
    (23, 'INGREDIENT_WHITE_CREME_DE_CACAO', 'White Creme de Cacao', NULL, 'Marie Brizard, Tempus Fugit', 2, 50, 8, 1, 0, 0, 0, 0, 0, 0, 2, 6, 2, 3, 1, 0, 1, 0),
    (24, 'INGREDIENT_CREME_DE_CASSIS', 'Creme de Cassis', 'Blackcurrant Liqueur', 'Lejay, Giffard', 2, 30, 8, 1, 3, 9, 0, 0, 0, 0, 0, 4, 3, 0, 0, 0, 1, 0),
    -- mixers
    (25, 'INGREDIENT_ORANGE_JUICE', 'Orange Juice', NULL, NULL, 3, 0,                   6, 0, 3, 7, 8, 0, 0, 0, 0, 3, 1, 0, 0, 1, 1, 0),
    (26, 'INGREDIENT_CRANBERRY_JUICE', 'Cranberry Juice', NULL, 'Ocean Spray', 3, 0,   4, 1, 7, 8, 1, 0, 0, 0, 0, 2, 1, 0, 0, 1, 1, 0),
    (27, 'INGREDIENT_PINEAPPLE_JUICE', 'Pineapple Juice', NULL, 'Dole', 3, 0,           7, 0, 4, 9, 2, 0, 0, 0, 0, 4, 1, 1, 0, 1, 1, 0),
    (28, 'INGREDIENT_LIME_JUICE', 'Lime Juice', NULL, NULL, 3, 0,                       0, 1, 9, 2, 10, 1, 0, 0, 0, 0, 1, 0, 0, 2, 1, 0),
    (29, 'INGREDIENT_LEMON_JUICE', 'Lemon Juice', NULL, NULL, 3, 0,                     1, 1, 9, 2, 9, 0, 0, 0, 0, 0, 1, 0, 0, 2, 1, 0),
    (30, 'INGREDIENT_COLA', 'Cola', NULL, 'Coca-Cola, Pepsi', 3, 0,                     8, 1, 1, 0, 1, 1, 0, 0, 1, 3, 2, 0, 0, 2, 1, 1),
    (31, 'INGREDIENT_TONIC_WATER', 'Tonic Water', 'Tonic', 'Fever-Tree, Schweppes', 3, 0, 3, 6, 1, 0, 2, 1, 0, 0, 0, 2, 2, 0, 0, 3, 1, 1),
    (32, 'INGREDIENT_GINGER_BEER', 'Ginger Beer', NULL, 'Fever-Tree, Gosling''s, Bundaberg', 3, 0, 5, 1, 1, 0, 1, 2, 0, 0, 0, 2, 3, 0, 5, 1, 1, 1),
    (33, 'INGREDIENT_CLUB_SODA', 'Club Soda', 'Soda Water', 'Schweppes, Canada Dry', 3, 0, 0, 0, 0, 0, 0, 0, 1, 0, 0, 3, 0, 0, 0, 3, 1, 1),
    (34, 'INGREDIENT_SWEET_AND_SOUR', 'Sweet and Sour Mix', 'Sour Mix', 'Mr & Mrs T', 3, 0, 6, 0, 6, 2, 7, 0, 0, 0, 0, 2, 1, 0, 0, 1, 1, 0),
    (35, 'INGREDIENT_CREAM', 'Heavy Cream', 'Cream', NULL, 3, 0,                        1, 0, 0, 0, 0, 0, 0, 0, 1, 8, 1, 10, 0, 0, 1, 0),
    (36, 'INGREDIENT_GRENADINE', 'Grenadine', NULL, 'Rose''s', 3, 0,                    9, 0, 2, 6, 0, 0, 0, 0, 0, 3, 1, 0, 0, 0, 1, 0),
    (37, 'INGREDIENT_LEMONADE', 'Lemonade', NULL, 'Simply Lemonade', 3, 0,             7, 0, 6, 2, 7, 0, 0, 0, 0, 2, 1, 0, 0, 2, 1, 0),
    (38, 'INGREDIENT_COCONUT_CREAM', 'Coconut Cream', 'Cream of Coconut', 'Coco Lopez', 3, 0, 8, 0, 0, 3, 0, 0, 0, 0, 3, 7, 1, 8, 0, 0, 1, 0),
    (39, 'INGREDIENT_HOT_COFFEE', 'Hot Coffee', 'Coffee', NULL, 3, 0,                   0, 6, 1, 0, 0, 0, 1, 4, 2, 3, 4, 0, 1, 0, 1, 0),
    -- beers
    (40, 'INGREDIENT_STOUT', 'Stout', NULL, 'Guinness, Murphy''s', 4, 8,               2, 6, 0, 0, 0, 1, 2, 4, 3, 6, 5, 4, 0, 0, 1, 1),
    (41, 'INGREDIENT_LAGER', 'Lager', 'Beer', 'Heineken, Stella Artois, Corona', 4, 10, 2, 3, 0, 1, 1, 2, 1, 0, 0, 4, 1, 0, 0, 3, 1, 1),
    -- wines
    (42, 'INGREDIENT_CHAMPAGNE', 'Champagne', 'Sparkling Wine', 'Moet & Chandon, Veuve Clicquot', 7, 24, 2, 1, 4, 3, 2, 0, 0, 0, 1, 3, 3, 0, 0, 2, 1, 1),
    (43, 'INGREDIENT_SWEET_VERMOUTH', 'Sweet Vermouth', 'Rosso Vermouth', 'Carpano Antica, Martini Rosso', 7, 32, 6, 4, 0, 3, 1, 6, 0, 0, 1, 4, 6, 0, 1, 0, 1, 0),
    (44, 'INGREDIENT_DRY_VERMOUTH', 'Dry Vermouth', NULL, 'Dolin Dry, Noilly Prat', 7, 36, 1, 3, 2, 1, 2, 6, 2, 0, 0, 3, 4, 0, 1, 0, 1, 0),
    -- other
    (45, 'INGREDIENT_SIMPLE_SYRUP', 'Simple Syrup', NULL, NULL, 6, 0,                 10, 0, 0, 0, 0, 0, 0, 0, 0, 4, 0, 0, 0, 0, 1, 0),
    (46, 'INGREDIENT_SUGAR', 'Sugar', NULL, NULL, 6, 0,                               10, 0, 0, 0, 0, 0, 0, 0, 0, 2, 0, 0, 0, 0, 1, 0),
    (47, 'INGREDIENT_SALT', 'Salt', NULL, NULL, 6, 0,                                  0, 0, 0, 0, 0, 0, 10, 0, 0, 0, 1, 0, 0, 0, 1, 0),
    (48, 'INGREDIENT_HONEY', 'Honey', NULL, NULL, 6, 0,                                9, 0, 0, 2, 0, 1, 0, 0, 1, 5, 3, 1, 0, 0, 1, 0),
    (49, 'INGREDIENT_HOT_WATER', 'Hot Water', NULL, NULL, 6, 0,                        0, 0, 0, 0, 0, 0, 0, 0, 0, 3, 0, 0, 1, 0, 1, 0),
    (50, 'INGREDIENT_COLD_WATER', 'Cold Water', NULL, NULL, 6, 0,                      0, 0, 0, 0, 0, 0, 0, 0, 0, 3, 0, 0, 0, 2, 1, 0),
    (51, 'INGREDIENT_BROWN_SUGAR', 'Brown Sugar', NULL, NULL, 6, 0,                    9, 0, 0, 0, 0, 0, 0, 1, 1, 3, 2, 0, 0, 0, 1, 0),
    -- garnishes
    (52, 'INGREDIENT_LIME_WEDGE', 'Lime Wedge', NULL, NULL, 5, 0,                      0, 0, 3, 1, 4, 0, 0, 0, 0, 0, 0, 0, 0, 1, 1, 0),
    (53, 'INGREDIENT_LEMON_WEDGE', 'Lemon Wedge', NULL, NULL, 5, 0,                    0, 0, 3, 1, 4, 0, 0, 0, 0, 0, 0, 0, 0, 1, 1, 0),
    (54, 'INGREDIENT_ORANGE_SLICE', 'Orange Slice', NULL, NULL, 5, 0,                  1, 0, 1, 2, 3, 0, 0, 0, 0, 0, 0, 0, 0, 0, 1, 0),
    (55, 'INGREDIENT_CHERRY', 'Cherry', 'Maraschino Cherry', 'Luxardo', 5, 0,         3, 0, 0, 3, 0, 0, 0, 0, 1, 0, 0, 0, 0, 0, 1, 0),
    (56, 'INGREDIENT_OLIVE', 'Olive', 'Cocktail Olive', NULL, 5, 0,                    0, 1, 0, 0, 0, 1, 5, 0, 0, 0, 1, 0, 0, 0, 1, 0),
    (57, 'INGREDIENT_LEMON_TWIST', 'Lemon Twist', NULL, NULL, 5, 0,                    0, 1, 1, 0, 3, 0, 0, 0, 0, 0, 1, 0, 0, 0, 1, 0),
    (58, 'INGREDIENT_ORANGE_PEEL', 'Orange Peel', NULL, NULL, 5, 0,                    1, 1, 0, 1, 3, 0, 0, 0, 0, 0, 1, 0, 0, 0, 1, 0),
    (59, 'INGREDIENT_PINEAPPLE_SLICE', 'Pineapple Slice', NULL, NULL, 5, 0,            2, 0, 1, 3, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 1, 0),
    (60, 'INGREDIENT_MINT_LEAVES', 'Mint Leaves', 'Mint', NULL, 5, 0,                  0, 0, 0, 0, 0, 8, 0, 0, 0, 1, 1, 0, 0, 8, 1, 0),
    (61, 'INGREDIENT_STRAWBERRY', 'Strawberry', NULL, NULL, 5, 0,                      5, 0, 2, 8, 0, 0, 0, 0, 0, 2, 0, 0, 0, 0, 1, 0),
    (62, 'INGREDIENT_FLAG', 'Orange and Cherry Flag', 'Flag', NULL, 5, 0,            3, 0, 1, 4, 2, 0, 0, 0, 0, 0, 0, 0, 0, 0, 1, 0),
    (63, 'INGREDIENT_CINNAMON', 'Cinnamon Stick', 'Cinnamon', NULL, 5, 0,              1, 1, 0, 0, 0, 2, 1, 1, 1, 0, 3, 0, 3, 0, 1, 0);

INSERT INTO tbl_IngredientAlternative (ial_ingredient_id_fkey, ial_ingredient_alt_id_fkey, ial_priority) VALUES
    (28, 29, 1),    -- Lime Juice -> Lemon Juice
    (29, 28, 1),    -- Lemon Juice -> Lime Juice
    (6, 7, 1),      -- Light Rum -> Gold Rum
    (7, 6, 1),      -- Gold Rum -> Light Rum
    (8, 7, 1),      -- Dark Rum -> Gold Rum
    (9, 10, 1),     -- Silver Tequila -> Gold Tequila
    (10, 9, 1),     -- Gold Tequila -> Silver Tequila
    (15, 16, 1),    -- Triple Sec -> Grand Marnier
    (16, 15, 1),    -- Grand Marnier -> Triple Sec
    (45, 46, 1),    -- Simple Syrup -> Sugar
    (46, 45, 1),    -- Sugar -> Simple Syrup
    (52, 53, 1),    -- Lime Wedge -> Lemon Wedge
    (53, 52, 1),    -- Lemon Wedge -> Lime Wedge
    (57, 53, 1),    -- Lemon Twist -> Lemon Wedge
    (58, 54, 1),    -- Orange Peel -> Orange Slice
    (62, 54, 1),    -- Flag -> Orange Slice
    (62, 55, 2),    -- Flag -> Cherry
    (13, 11, 1),    -- Irish Whiskey -> Bourbon
    (34, 29, 1);    -- Sweet and Sour -> Lemon Juice

-- ---------------------------------------------------------------- packs
-- dpk_type: 0 Premium, 1 Expansion, 2 Free, 4 Custom. Packs 1..10 are owned on a fresh install (user database script v3);
-- a store pack's product id is lower('DRINK_PACK_' || dpk_tag)
INSERT INTO tbl_DrinkPack VALUES
    (1, 'Classics', 'CLASSICS_1', '2019-01-01 00:00:00', 'The drinks every bar should know how to make.', 'Twenty-three timeless recipes', 2, 0),
    (2, 'Happy Hour', 'HAPPY_HOUR_1', '2019-06-01 00:00:00', 'Easy crowd-pleasers, from shots to frozen favorites.', 'Eleven party recipes', 2, 0),
    (11, 'Pop Culture', 'POP_CULTURE', '2020-06-01 00:00:00', 'Drinks made famous by the movies.', 'Shaken, not stirred', 0, 1),
    (12, 'Holiday Cheer', 'HOLIDAY_CHEER', '2020-11-15 00:00:00', 'Warm drinks and bubbles for the holidays.', 'A free gift from the BarBack', 2, 1),
    (13, 'Tiki Time', 'TIKI_1', '2021-03-01 00:00:00', 'Rum, fruit and a little island magic.', 'Two tropical recipes', 1, 1),
    (14, 'Brunch Club', 'BRUNCH_1', '2021-05-01 00:00:00', 'Bright, easy drinks for a slow weekend morning.', 'Two brunch recipes', 0, 1);

INSERT INTO tbl_DrinkPackRelevanceDate VALUES
    (1, 'RELEVANCE_POP_CULTURE_SUMMER', 11, 6, 1, 8, 31),
    (2, 'RELEVANCE_HOLIDAY_CHEER_WINTER', 12, 11, 15, 12, 31);

-- ---------------------------------------------------------------- drinks
-- types: 1 Cocktail 2 Highball 3 Lowball 4 Martini 5 Margarita 6 Shot 7 Shooter 8 Tall 9 Cream 10 Beer
-- temps: 1 Iced 2 Chilled 3 Room 4 Warm 5 Frozen
-- colours: 1 Clear 2 Red 3 Pink 4 Orange 5 Yellow 6 Green 7 Blue 8 Purple 9 Brown 10 White 11 Black 12 Multiple 13 Red Orange
INSERT INTO tbl_Drink VALUES
    -- pack 1: Classics
    (1, 'Screwdriver', NULL, '2019-01-01 00:00:00', 2, 1, 1, 4),
    (2, 'Cape Codder', 'Vodka Cranberry', '2019-01-01 00:00:00', 2, 1, 1, 2),
    (3, 'Cuba Libre', 'Rum and Coke', '2019-01-01 00:00:00', 2, 1, 1, 9),
    (4, 'Gin and Tonic', 'G&T', '2019-01-01 00:00:00', 2, 1, 1, 1),
    (5, 'Daiquiri', NULL, '2019-01-01 00:00:00', 1, 1, 2, 1),
    (6, 'Margarita', NULL, '2019-01-01 00:00:00', 5, 1, 2, 5),
    (7, 'Dry Martini', 'Martini', '2019-01-01 00:00:00', 4, 1, 2, 1),
    (8, 'Old Fashioned', NULL, '2019-01-01 00:00:00', 3, 1, 1, 9),
    (9, 'Manhattan', NULL, '2019-01-01 00:00:00', 4, 1, 2, 13),
    (10, 'Mojito', NULL, '2019-01-01 00:00:00', 8, 1, 1, 6),
    (11, 'Whiskey Sour', NULL, '2019-01-01 00:00:00', 3, 1, 1, 5),
    (12, 'Tom Collins', NULL, '2019-01-01 00:00:00', 8, 1, 1, 1),
    (13, 'Tequila Sunrise', NULL, '2019-01-01 00:00:00', 2, 1, 1, 12),
    (14, 'Cosmopolitan', 'Cosmo', '2019-01-01 00:00:00', 4, 1, 2, 3),
    (15, 'Negroni', NULL, '2019-01-01 00:00:00', 3, 1, 1, 2),
    (33, 'Mint Julep', NULL, '2019-01-01 00:00:00', 3, 1, 1, 9),
    (34, 'Dark ''n'' Stormy', 'Dark and Stormy', '2019-01-01 00:00:00', 2, 1, 1, 9),
    (35, 'Rob Roy', NULL, '2019-01-01 00:00:00', 4, 1, 2, 13),
    (36, 'Sidecar', NULL, '2019-01-01 00:00:00', 1, 1, 2, 4),
    (37, 'Boulevardier', NULL, '2019-01-01 00:00:00', 3, 1, 1, 2),
    (38, 'Bee''s Knees', NULL, '2019-01-01 00:00:00', 1, 1, 2, 5),
    (39, 'French 75', NULL, '2019-01-01 00:00:00', 1, 1, 2, 5),
    (40, 'Gin Rickey', NULL, '2019-01-01 00:00:00', 2, 1, 1, 1),
    -- pack 2: Happy Hour
    (16, 'Moscow Mule', 'Vodka Buck', '2019-06-01 00:00:00', 2, 2, 1, 5),
    (17, 'Mimosa', NULL, '2019-06-01 00:00:00', 1, 2, 2, 4),
    (18, 'Long Island Iced Tea', 'Long Island', '2019-06-01 00:00:00', 8, 2, 1, 9),
    (19, 'Pina Colada', NULL, '2019-06-01 00:00:00', 9, 2, 5, 10),
    (20, 'Strawberry Daiquiri', 'Frozen Strawberry Daiquiri', '2019-06-01 00:00:00', 1, 2, 5, 2),
    (21, 'Lemon Drop', 'Lemon Drop Shot', '2019-06-01 00:00:00', 6, 2, 2, 5),
    (22, 'B-52', NULL, '2019-06-01 00:00:00', 6, 2, 3, 12),
    (23, 'Black Russian', NULL, '2019-06-01 00:00:00', 3, 2, 1, 11),
    (24, 'Blue Lagoon', NULL, '2019-06-01 00:00:00', 2, 2, 1, 7),
    (25, 'Black Velvet', NULL, '2019-06-01 00:00:00', 10, 2, 2, 11),
    (26, 'Shandy', 'Lager Shandy', '2019-06-01 00:00:00', 10, 2, 2, 5),
    -- pack 11: Pop Culture (paid)
    (27, 'Vesper', 'Vesper Martini', '2020-06-01 00:00:00', 4, 11, 2, 1),
    (28, 'White Russian', 'The Dude', '2020-06-01 00:00:00', 9, 11, 1, 10),
    (29, 'Gimlet', NULL, '2020-06-01 00:00:00', 1, 11, 2, 6),
    -- pack 12: Holiday Cheer (free)
    (30, 'Hot Toddy', NULL, '2020-11-15 00:00:00', 1, 12, 4, 9),
    (31, 'Irish Coffee', NULL, '2020-11-15 00:00:00', 9, 12, 4, 12),
    (32, 'Kir Royale', NULL, '2020-11-15 00:00:00', 1, 12, 2, 8),
    -- pack 13: Tiki Time (expansion)
    (41, 'Mai Tai', NULL, '2021-03-01 00:00:00', 3, 13, 1, 4),
    (42, 'Painkiller', NULL, '2021-03-01 00:00:00', 8, 13, 1, 5),
    -- pack 14: Brunch Club (paid)
    (43, 'Madras', NULL, '2021-05-01 00:00:00', 2, 14, 1, 2),
    (44, 'Champagne Cocktail', NULL, '2021-05-01 00:00:00', 1, 14, 2, 5);

-- ---------------------------------------------------------------- instructions
-- written by tag (glass, activity, quantity, ingredient without their prefixes) and resolved to ids below;
-- the last step's glass is the serving glass
CREATE TEMP TABLE recipe (drink INTEGER, step INTEGER, glass TEXT, activity TEXT, quantity TEXT, ingredient TEXT);
INSERT INTO recipe VALUES
    (1, 1, 'HIGHBALL', 'FILL', 'FILL_ICE', 'ICE'),
    (1, 2, 'HIGHBALL', 'ADD', '2_OUNCES', 'VODKA'),
    (1, 3, 'HIGHBALL', 'FILL', 'FILL', 'ORANGE_JUICE'),
    (1, 4, 'HIGHBALL', 'GARNISH', 'GARNISH', 'ORANGE_SLICE'),

    (2, 1, 'HIGHBALL', 'FILL', 'FILL_ICE', 'ICE'),
    (2, 2, 'HIGHBALL', 'ADD', '2_OUNCES', 'VODKA'),
    (2, 3, 'HIGHBALL', 'FILL', 'FILL', 'CRANBERRY_JUICE'),
    (2, 4, 'HIGHBALL', 'GARNISH', 'GARNISH', 'LIME_WEDGE'),

    (3, 1, 'HIGHBALL', 'FILL', 'FILL_ICE', 'ICE'),
    (3, 2, 'HIGHBALL', 'ADD', '2_OUNCES', 'LIGHT_RUM'),
    (3, 3, 'HIGHBALL', 'FILL', 'FILL', 'COLA'),
    (3, 4, 'HIGHBALL', 'GARNISH', 'GARNISH', 'LIME_WEDGE'),

    (4, 1, 'HIGHBALL', 'FILL', 'FILL_ICE', 'ICE'),
    (4, 2, 'HIGHBALL', 'ADD', '2_OUNCES', 'GIN'),
    (4, 3, 'HIGHBALL', 'FILL', 'FILL', 'TONIC_WATER'),
    (4, 4, 'HIGHBALL', 'GARNISH', 'GARNISH', 'LIME_WEDGE'),

    (5, 1, 'MIXING_TIN', 'ADD', 'MIXING_ICE', 'ICE'),
    (5, 2, 'MIXING_TIN', 'ADD', '2_OUNCES', 'LIGHT_RUM'),
    (5, 3, 'MIXING_TIN', 'ADD', '1_OUNCE', 'LIME_JUICE'),
    (5, 4, 'MIXING_TIN', 'ADD', '3/4_OUNCE', 'SIMPLE_SYRUP'),
    (5, 5, 'COUPE', 'SHAKE_AND_STRAIN', 'INTO', 'GLASS'),
    (5, 6, 'COUPE', 'GARNISH', 'GARNISH', 'LIME_WEDGE'),

    (6, 1, 'MARGARITA', 'RIM', 'GARNISH', 'SALT'),
    (6, 2, 'MIXING_TIN', 'ADD', 'MIXING_ICE', 'ICE'),
    (6, 3, 'MIXING_TIN', 'ADD', '2_OUNCES', 'SILVER_TEQUILA'),
    (6, 4, 'MIXING_TIN', 'ADD', '1_OUNCE', 'TRIPLE_SEC'),
    (6, 5, 'MIXING_TIN', 'ADD', '1_OUNCE', 'LIME_JUICE'),
    (6, 6, 'MARGARITA', 'SHAKE_AND_STRAIN', 'INTO', 'GLASS'),
    (6, 7, 'MARGARITA', 'GARNISH', 'GARNISH', 'LIME_WEDGE'),

    (7, 1, 'MIXING_GLASS', 'ADD', 'MIXING_ICE', 'ICE'),
    (7, 2, 'MIXING_GLASS', 'ADD', '2_1/2_OUNCES', 'GIN'),
    (7, 3, 'MIXING_GLASS', 'ADD', '1/2_OUNCE', 'DRY_VERMOUTH'),
    (7, 4, 'MARTINI', 'STIR_AND_STRAIN', 'INTO', 'GLASS'),
    (7, 5, 'MARTINI', 'GARNISH', 'GARNISH', 'OLIVE'),

    (8, 1, 'ROCKS', 'ADD', '1/4_OUNCE', 'SIMPLE_SYRUP'),
    (8, 2, 'ROCKS', 'ADD', '2-4_DROPS', 'BITTERS'),
    (8, 3, 'ROCKS', 'FILL', 'FILL_ICE', 'ICE'),
    (8, 4, 'ROCKS', 'ADD', '2_OUNCES', 'BOURBON'),
    (8, 5, 'ROCKS', 'GARNISH', 'GARNISH', 'ORANGE_PEEL'),
    (8, 6, 'ROCKS', 'GARNISH', 'GARNISH', 'CHERRY'),

    (9, 1, 'MIXING_GLASS', 'ADD', 'MIXING_ICE', 'ICE'),
    (9, 2, 'MIXING_GLASS', 'ADD', '2_OUNCES', 'BOURBON'),
    (9, 3, 'MIXING_GLASS', 'ADD', '1_OUNCE', 'SWEET_VERMOUTH'),
    (9, 4, 'MIXING_GLASS', 'ADD', '2-4_DROPS', 'BITTERS'),
    (9, 5, 'MARTINI', 'STIR_AND_STRAIN', 'INTO', 'GLASS'),
    (9, 6, 'MARTINI', 'GARNISH', 'GARNISH', 'CHERRY'),

    (10, 1, 'COLLINS', 'MUDDLE', 'FEW', 'MINT_LEAVES'),
    (10, 2, 'COLLINS', 'ADD', '3/4_OUNCE', 'SIMPLE_SYRUP'),
    (10, 3, 'COLLINS', 'ADD', '1_OUNCE', 'LIME_JUICE'),
    (10, 4, 'COLLINS', 'FILL', 'FILL_ICE', 'ICE'),
    (10, 5, 'COLLINS', 'ADD', '2_OUNCES', 'LIGHT_RUM'),
    (10, 6, 'COLLINS', 'TOP', 'TOP', 'CLUB_SODA'),
    (10, 7, 'COLLINS', 'GARNISH', 'GARNISH', 'LIME_WEDGE'),

    (11, 1, 'MIXING_TIN', 'ADD', 'MIXING_ICE', 'ICE'),
    (11, 2, 'MIXING_TIN', 'ADD', '2_OUNCES', 'BOURBON'),
    (11, 3, 'MIXING_TIN', 'ADD', '3/4_OUNCE', 'LEMON_JUICE'),
    (11, 4, 'MIXING_TIN', 'ADD', '3/4_OUNCE', 'SIMPLE_SYRUP'),
    (11, 5, 'ROCKS', 'FILL', 'FILL_ICE', 'ICE'),
    (11, 6, 'ROCKS', 'SHAKE_AND_STRAIN', 'INTO', 'GLASS'),
    (11, 7, 'ROCKS', 'GARNISH', 'GARNISH', 'FLAG'),

    (12, 1, 'COLLINS', 'FILL', 'FILL_ICE', 'ICE'),
    (12, 2, 'COLLINS', 'ADD', '2_OUNCES', 'GIN'),
    (12, 3, 'COLLINS', 'ADD', '1_OUNCE', 'LEMON_JUICE'),
    (12, 4, 'COLLINS', 'ADD', '1/2_OUNCE', 'SIMPLE_SYRUP'),
    (12, 5, 'COLLINS', 'FILL', 'FILL', 'CLUB_SODA'),
    (12, 6, 'COLLINS', 'GARNISH', 'GARNISH', 'LEMON_WEDGE'),

    (13, 1, 'HIGHBALL', 'FILL', 'FILL_ICE', 'ICE'),
    (13, 2, 'HIGHBALL', 'ADD', '2_OUNCES', 'SILVER_TEQUILA'),
    (13, 3, 'HIGHBALL', 'FILL', 'FILL', 'ORANGE_JUICE'),
    (13, 4, 'HIGHBALL', 'SPOON_FLOAT_HEAVY', '1/2_OUNCE', 'GRENADINE'),
    (13, 5, 'HIGHBALL', 'GARNISH', 'GARNISH', 'FLAG'),

    (14, 1, 'MIXING_TIN', 'ADD', 'MIXING_ICE', 'ICE'),
    (14, 2, 'MIXING_TIN', 'ADD', '1_1/2_OUNCES', 'VODKA'),
    (14, 3, 'MIXING_TIN', 'ADD', '1/2_OUNCE', 'TRIPLE_SEC'),
    (14, 4, 'MIXING_TIN', 'ADD', '1/2_OUNCE', 'LIME_JUICE'),
    (14, 5, 'MIXING_TIN', 'ADD', '1_OUNCE', 'CRANBERRY_JUICE'),
    (14, 6, 'MARTINI', 'SHAKE_AND_STRAIN', 'INTO', 'GLASS'),
    (14, 7, 'MARTINI', 'GARNISH', 'GARNISH', 'ORANGE_PEEL'),

    (15, 1, 'ROCKS', 'FILL', 'FILL_ICE', 'ICE'),
    (15, 2, 'ROCKS', 'ADD', '1_OUNCE', 'GIN'),
    (15, 3, 'ROCKS', 'ADD', '1_OUNCE', 'CAMPARI'),
    (15, 4, 'ROCKS', 'ADD', '1_OUNCE', 'SWEET_VERMOUTH'),
    (15, 5, 'ROCKS', 'GARNISH', 'GARNISH', 'ORANGE_PEEL'),

    (16, 1, 'COPPER_MUG', 'FILL', 'FILL_ICE', 'ICE'),
    (16, 2, 'COPPER_MUG', 'ADD', '2_OUNCES', 'VODKA'),
    (16, 3, 'COPPER_MUG', 'ADD', '1/2_OUNCE', 'LIME_JUICE'),
    (16, 4, 'COPPER_MUG', 'FILL', 'FILL', 'GINGER_BEER'),
    (16, 5, 'COPPER_MUG', 'GARNISH', 'GARNISH', 'LIME_WEDGE'),

    (17, 1, 'CHAMPAGNE_FLUTE', 'FILL', 'HALFWAY_FILL', 'CHAMPAGNE'),
    (17, 2, 'CHAMPAGNE_FLUTE', 'FILL', 'FILL', 'ORANGE_JUICE'),
    (17, 3, 'CHAMPAGNE_FLUTE', 'GARNISH', 'GARNISH', 'ORANGE_SLICE'),

    (18, 1, 'COLLINS', 'FILL', 'FILL_ICE', 'ICE'),
    (18, 2, 'COLLINS', 'ADD', '1/2_OUNCE', 'VODKA'),
    (18, 3, 'COLLINS', 'ADD', '1/2_OUNCE', 'GIN'),
    (18, 4, 'COLLINS', 'ADD', '1/2_OUNCE', 'LIGHT_RUM'),
    (18, 5, 'COLLINS', 'ADD', '1/2_OUNCE', 'SILVER_TEQUILA'),
    (18, 6, 'COLLINS', 'ADD', '1/2_OUNCE', 'TRIPLE_SEC'),
    (18, 7, 'COLLINS', 'ADD', '1_OUNCE', 'SWEET_AND_SOUR'),
    (18, 8, 'COLLINS', 'TOP', 'TOP', 'COLA'),
    (18, 9, 'COLLINS', 'GARNISH', 'GARNISH', 'LEMON_WEDGE'),

    (19, 1, 'BLENDER', 'ADD', '2_OUNCES', 'LIGHT_RUM'),
    (19, 2, 'BLENDER', 'ADD', '3_OUNCES', 'PINEAPPLE_JUICE'),
    (19, 3, 'BLENDER', 'ADD', '1_OUNCE', 'COCONUT_CREAM'),
    (19, 4, 'BLENDER', 'ADD', 'MIXING_ICE', 'ICE'),
    (19, 5, 'BLENDER', 'BLEND', 'NONE', 'NULL'),
    (19, 6, 'HURRICANE', 'POUR', 'INTO', 'GLASS'),
    (19, 7, 'HURRICANE', 'GARNISH', 'GARNISH', 'PINEAPPLE_SLICE'),
    (19, 8, 'HURRICANE', 'GARNISH', 'GARNISH', 'CHERRY'),

    (20, 1, 'BLENDER', 'ADD', 'ONE_MEDIUM', 'STRAWBERRY'),
    (20, 2, 'BLENDER', 'ADD', '2_OUNCES', 'LIGHT_RUM'),
    (20, 3, 'BLENDER', 'ADD', '1_OUNCE', 'LIME_JUICE'),
    (20, 4, 'BLENDER', 'ADD', '1/2_OUNCE', 'SIMPLE_SYRUP'),
    (20, 5, 'BLENDER', 'ADD', 'MIXING_ICE', 'ICE'),
    (20, 6, 'BLENDER', 'BLEND', 'NONE', 'NULL'),
    (20, 7, 'MARGARITA', 'POUR', 'INTO', 'GLASS'),
    (20, 8, 'MARGARITA', 'GARNISH', 'GARNISH', 'STRAWBERRY'),

    (21, 1, 'SHOT', 'RIM', 'GARNISH', 'SUGAR'),
    (21, 2, 'MIXING_TIN', 'ADD', 'MIXING_ICE', 'ICE'),
    (21, 3, 'MIXING_TIN', 'ADD', '1_OUNCE', 'VODKA'),
    (21, 4, 'MIXING_TIN', 'ADD', '1/4_OUNCE', 'TRIPLE_SEC'),
    (21, 5, 'MIXING_TIN', 'ADD', '1/4_OUNCE', 'LEMON_JUICE'),
    (21, 6, 'SHOT', 'SHAKE_AND_STRAIN', 'INTO', 'GLASS'),

    (22, 1, 'SHOT', 'ADD', '1/2_OUNCE', 'COFFEE_LIQUEUR'),
    (22, 2, 'SHOT', 'SPOON_FLOAT_LIGHT', '1/2_OUNCE', 'IRISH_CREAM'),
    (22, 3, 'SHOT', 'SPOON_FLOAT_LIGHT', '1/2_OUNCE', 'GRAND_MARNIER'),

    (23, 1, 'ROCKS', 'FILL', 'FILL_ICE', 'ICE'),
    (23, 2, 'ROCKS', 'ADD', '2_OUNCES', 'VODKA'),
    (23, 3, 'ROCKS', 'ADD', '1_OUNCE', 'COFFEE_LIQUEUR'),

    (24, 1, 'HIGHBALL', 'FILL', 'FILL_ICE', 'ICE'),
    (24, 2, 'HIGHBALL', 'ADD', '1_OUNCE', 'VODKA'),
    (24, 3, 'HIGHBALL', 'ADD', '1_OUNCE', 'BLUE_CURACAO'),
    (24, 4, 'HIGHBALL', 'FILL', 'FILL', 'LEMONADE'),
    (24, 5, 'HIGHBALL', 'GARNISH', 'GARNISH', 'LEMON_WEDGE'),

    (25, 1, 'CHAMPAGNE_FLUTE', 'FILL', 'HALFWAY_FILL', 'CHAMPAGNE'),
    (25, 2, 'CHAMPAGNE_FLUTE', 'FILL', 'FILL', 'STOUT'),

    (26, 1, 'PINT', 'FILL', 'HALFWAY_FILL', 'LAGER'),
    (26, 2, 'PINT', 'FILL', 'FILL', 'LEMONADE'),
    (26, 3, 'PINT', 'GARNISH', 'GARNISH', 'LEMON_WEDGE'),

    (27, 1, 'MIXING_TIN', 'ADD', 'MIXING_ICE', 'ICE'),
    (27, 2, 'MIXING_TIN', 'ADD', '3_OUNCES', 'GIN'),
    (27, 3, 'MIXING_TIN', 'ADD', '1_OUNCE', 'VODKA'),
    (27, 4, 'MIXING_TIN', 'ADD', '1/2_OUNCE', 'DRY_VERMOUTH'),
    (27, 5, 'MARTINI', 'SHAKE_AND_STRAIN', 'INTO', 'GLASS'),
    (27, 6, 'MARTINI', 'GARNISH', 'GARNISH', 'LEMON_TWIST'),

    (28, 1, 'ROCKS', 'FILL', 'FILL_ICE', 'ICE'),
    (28, 2, 'ROCKS', 'ADD', '2_OUNCES', 'VODKA'),
    (28, 3, 'ROCKS', 'ADD', '1_OUNCE', 'COFFEE_LIQUEUR'),
    (28, 4, 'ROCKS', 'SPOON_FLOAT_LIGHT', '1_OUNCE', 'CREAM'),

    (29, 1, 'MIXING_TIN', 'ADD', 'MIXING_ICE', 'ICE'),
    (29, 2, 'MIXING_TIN', 'ADD', '2_OUNCES', 'GIN'),
    (29, 3, 'MIXING_TIN', 'ADD', '3/4_OUNCE', 'LIME_JUICE'),
    (29, 4, 'MIXING_TIN', 'ADD', '3/4_OUNCE', 'SIMPLE_SYRUP'),
    (29, 5, 'COUPE', 'SHAKE_AND_STRAIN', 'INTO', 'GLASS'),
    (29, 6, 'COUPE', 'GARNISH', 'GARNISH', 'LIME_WEDGE'),

    (30, 1, 'IRISH_COFFEE_MUG', 'ADD', 'TABLESPOON', 'HONEY'),
    (30, 2, 'IRISH_COFFEE_MUG', 'ADD', '1/2_OUNCE', 'LEMON_JUICE'),
    (30, 3, 'IRISH_COFFEE_MUG', 'ADD', '2_OUNCES', 'BOURBON'),
    (30, 4, 'IRISH_COFFEE_MUG', 'FILL', 'FILL', 'HOT_WATER'),
    (30, 5, 'IRISH_COFFEE_MUG', 'GARNISH', 'GARNISH', 'CINNAMON'),

    (31, 1, 'IRISH_COFFEE_MUG', 'ADD', 'TEASPOON', 'BROWN_SUGAR'),
    (31, 2, 'IRISH_COFFEE_MUG', 'ADD', '1_1/2_OUNCES', 'IRISH_WHISKEY'),
    (31, 3, 'IRISH_COFFEE_MUG', 'FILL', 'FILL', 'HOT_COFFEE'),
    (31, 4, 'IRISH_COFFEE_MUG', 'SPOON_FLOAT_LIGHT', '1_OUNCE', 'CREAM'),

    (32, 1, 'CHAMPAGNE_FLUTE', 'ADD', '1/2_OUNCE', 'CREME_DE_CASSIS'),
    (32, 2, 'CHAMPAGNE_FLUTE', 'FILL', 'FILL', 'CHAMPAGNE'),
    (32, 3, 'CHAMPAGNE_FLUTE', 'GARNISH', 'GARNISH', 'LEMON_TWIST'),

    (33, 1, 'ROCKS', 'MUDDLE', 'FEW', 'MINT_LEAVES'),
    (33, 2, 'ROCKS', 'ADD', '1/2_OUNCE', 'SIMPLE_SYRUP'),
    (33, 3, 'ROCKS', 'FILL', 'FILL_ICE', 'ICE'),
    (33, 4, 'ROCKS', 'ADD', '2_1/2_OUNCES', 'BOURBON'),
    (33, 5, 'ROCKS', 'GARNISH', 'GARNISH', 'MINT_LEAVES'),

    (34, 1, 'HIGHBALL', 'FILL', 'FILL_ICE', 'ICE'),
    (34, 2, 'HIGHBALL', 'ADD', '1/2_OUNCE', 'LIME_JUICE'),
    (34, 3, 'HIGHBALL', 'FILL', 'FILL', 'GINGER_BEER'),
    (34, 4, 'HIGHBALL', 'SPOON_FLOAT_LIGHT', '2_OUNCES', 'DARK_RUM'),
    (34, 5, 'HIGHBALL', 'GARNISH', 'GARNISH', 'LIME_WEDGE'),

    (35, 1, 'MIXING_GLASS', 'ADD', 'MIXING_ICE', 'ICE'),
    (35, 2, 'MIXING_GLASS', 'ADD', '2_OUNCES', 'SCOTCH'),
    (35, 3, 'MIXING_GLASS', 'ADD', '1_OUNCE', 'SWEET_VERMOUTH'),
    (35, 4, 'MIXING_GLASS', 'ADD', '2-4_DROPS', 'BITTERS'),
    (35, 5, 'MARTINI', 'STIR_AND_STRAIN', 'INTO', 'GLASS'),
    (35, 6, 'MARTINI', 'GARNISH', 'GARNISH', 'CHERRY'),

    (36, 1, 'COUPE', 'RIM', 'GARNISH', 'SUGAR'),
    (36, 2, 'MIXING_TIN', 'ADD', 'MIXING_ICE', 'ICE'),
    (36, 3, 'MIXING_TIN', 'ADD', '2_OUNCES', 'BRANDY'),
    (36, 4, 'MIXING_TIN', 'ADD', '3/4_OUNCE', 'TRIPLE_SEC'),
    (36, 5, 'MIXING_TIN', 'ADD', '3/4_OUNCE', 'LEMON_JUICE'),
    (36, 6, 'COUPE', 'SHAKE_AND_STRAIN', 'INTO', 'GLASS'),
    (36, 7, 'COUPE', 'GARNISH', 'GARNISH', 'ORANGE_PEEL'),

    (37, 1, 'MIXING_GLASS', 'ADD', 'MIXING_ICE', 'ICE'),
    (37, 2, 'MIXING_GLASS', 'ADD', '1_1/2_OUNCES', 'BOURBON'),
    (37, 3, 'MIXING_GLASS', 'ADD', '1_OUNCE', 'CAMPARI'),
    (37, 4, 'MIXING_GLASS', 'ADD', '1_OUNCE', 'SWEET_VERMOUTH'),
    (37, 5, 'ROCKS', 'FILL', 'FILL_ICE', 'ICE'),
    (37, 6, 'ROCKS', 'STIR_AND_STRAIN', 'INTO', 'GLASS'),
    (37, 7, 'ROCKS', 'GARNISH', 'GARNISH', 'ORANGE_PEEL'),

    (38, 1, 'MIXING_TIN', 'ADD', 'MIXING_ICE', 'ICE'),
    (38, 2, 'MIXING_TIN', 'ADD', '2_OUNCES', 'GIN'),
    (38, 3, 'MIXING_TIN', 'ADD', '3/4_OUNCE', 'LEMON_JUICE'),
    (38, 4, 'MIXING_TIN', 'ADD', '3/4_OUNCE', 'HONEY'),
    (38, 5, 'COUPE', 'SHAKE_AND_STRAIN', 'INTO', 'GLASS'),
    (38, 6, 'COUPE', 'GARNISH', 'GARNISH', 'LEMON_TWIST'),

    (39, 1, 'MIXING_TIN', 'ADD', 'MIXING_ICE', 'ICE'),
    (39, 2, 'MIXING_TIN', 'ADD', '1_OUNCE', 'GIN'),
    (39, 3, 'MIXING_TIN', 'ADD', '1/2_OUNCE', 'LEMON_JUICE'),
    (39, 4, 'MIXING_TIN', 'ADD', '1/2_OUNCE', 'SIMPLE_SYRUP'),
    (39, 5, 'CHAMPAGNE_FLUTE', 'SHAKE_AND_STRAIN', 'INTO', 'GLASS'),
    (39, 6, 'CHAMPAGNE_FLUTE', 'TOP', 'TOP', 'CHAMPAGNE'),
    (39, 7, 'CHAMPAGNE_FLUTE', 'GARNISH', 'GARNISH', 'LEMON_TWIST'),

    (40, 1, 'HIGHBALL', 'FILL', 'FILL_ICE', 'ICE'),
    (40, 2, 'HIGHBALL', 'ADD', '2_OUNCES', 'GIN'),
    (40, 3, 'HIGHBALL', 'ADD', '1/2_OUNCE', 'LIME_JUICE'),
    (40, 4, 'HIGHBALL', 'FILL', 'FILL', 'CLUB_SODA'),
    (40, 5, 'HIGHBALL', 'GARNISH', 'GARNISH', 'LIME_WEDGE'),

    (41, 1, 'MIXING_TIN', 'ADD', 'MIXING_ICE', 'ICE'),
    (41, 2, 'MIXING_TIN', 'ADD', '1_OUNCE', 'LIGHT_RUM'),
    (41, 3, 'MIXING_TIN', 'ADD', '1/2_OUNCE', 'TRIPLE_SEC'),
    (41, 4, 'MIXING_TIN', 'ADD', '1/2_OUNCE', 'AMARETTO'),
    (41, 5, 'MIXING_TIN', 'ADD', '3/4_OUNCE', 'LIME_JUICE'),
    (41, 6, 'ROCKS', 'FILL', 'FILL_ICE', 'ICE'),
    (41, 7, 'ROCKS', 'SHAKE_AND_STRAIN', 'INTO', 'GLASS'),
    (41, 8, 'ROCKS', 'SPOON_FLOAT_LIGHT', '1_OUNCE', 'DARK_RUM'),
    (41, 9, 'ROCKS', 'GARNISH', 'GARNISH', 'MINT_LEAVES'),

    (42, 1, 'MIXING_TIN', 'ADD', 'MIXING_ICE', 'ICE'),
    (42, 2, 'MIXING_TIN', 'ADD', '2_OUNCES', 'DARK_RUM'),
    (42, 3, 'MIXING_TIN', 'ADD', '4_OUNCES', 'PINEAPPLE_JUICE'),
    (42, 4, 'MIXING_TIN', 'ADD', '1_OUNCE', 'ORANGE_JUICE'),
    (42, 5, 'MIXING_TIN', 'ADD', '1_OUNCE', 'COCONUT_CREAM'),
    (42, 6, 'HURRICANE', 'SHAKE_AND_POUR', 'INTO', 'GLASS'),
    (42, 7, 'HURRICANE', 'GARNISH', 'GARNISH', 'PINEAPPLE_SLICE'),

    (43, 1, 'HIGHBALL', 'FILL', 'FILL_ICE', 'ICE'),
    (43, 2, 'HIGHBALL', 'ADD', '1_1/2_OUNCES', 'VODKA'),
    (43, 3, 'HIGHBALL', 'ADD', '3_OUNCES', 'CRANBERRY_JUICE'),
    (43, 4, 'HIGHBALL', 'FILL', 'FILL', 'ORANGE_JUICE'),
    (43, 5, 'HIGHBALL', 'GARNISH', 'GARNISH', 'LIME_WEDGE'),

    (44, 1, 'CHAMPAGNE_FLUTE', 'ADD', 'TEASPOON', 'SUGAR'),
    (44, 2, 'CHAMPAGNE_FLUTE', 'ADD', 'DASH', 'BITTERS'),
    (44, 3, 'CHAMPAGNE_FLUTE', 'FILL', 'FILL', 'CHAMPAGNE'),
    (44, 4, 'CHAMPAGNE_FLUTE', 'GARNISH', 'GARNISH', 'LEMON_TWIST');

INSERT INTO tbl_InstructionCreate (inc_drink_id_fkey, inc_glass_id_fkey, inc_activity_id_fkey, inc_quantity_id_fkey,
    inc_ingredient_id_fkey, inc_order)
SELECT r.drink, g.gls_id_pkey, a.act_id_pkey, q.qnt_id_pkey, i.ing_id_pkey, r.step
FROM recipe r
    JOIN tbl_Glass g ON g.gls_tag = 'GLASS_' || r.glass
    JOIN tbl_Activity a ON a.act_tag = 'ACTIVITY_' || r.activity
    JOIN tbl_Quantity q ON q.qnt_tag = 'QUANTITY_' || r.quantity
    JOIN tbl_Ingredient i ON i.ing_tag = 'INGREDIENT_' || r.ingredient
ORDER BY r.drink, r.step;

DROP TABLE recipe;

-- ---------------------------------------------------------------- persistent data (the app only updates these rows)
INSERT INTO tbl_PersistentData (ptd_tag, ptd_timestamp, ptd_data) VALUES
    ('PERSISTENTDATA_DRINK_OF_THE_DAY', '2019-01-01 00:00:00', 'm1'),
    ('PERSISTENTDATA_DRINK_OF_THE_DAY_SUMMARY', '2019-01-01 00:00:00', NULL),
    ('PERSISTENTDATA_RECENTLY_VIEWED', '2019-01-01 00:00:00', NULL),
    ('PERSISTENTDATA_LAST_INVENTORY_UPDATE', '2019-01-01 00:00:00', NULL),
    ('PERSISTENTDATA_LAST_ASK_THE_BARBACK', '2019-01-01 00:00:00', NULL),
    ('PERSISTENTDATA_LAST_DRINK_PACK_ACQUIRED', '2019-01-01 00:00:00', NULL);

-- ---------------------------------------------------------------- quotes (one per week of the year, 1..53)
INSERT INTO tbl_Quote (quo_author, quo_text, quo_weekly_order) VALUES
    ('Ernest Hemingway', 'Always do sober what you said you''d do drunk. That will teach you to keep your mouth shut.', 1),
    ('Frank Sinatra', 'Alcohol may be man''s worst enemy, but the Bible says love your enemy.', 2),
    ('W. C. Fields', 'I cook with wine; sometimes I even add it to the food.', 3),
    ('Dorothy Parker', 'I like to have a martini, two at the very most. After three I''m under the table, after four I''m under my host.', 4),
    ('Mark Twain', 'Too much of anything is bad, but too much good whiskey is barely enough.', 5),
    ('Benjamin Franklin', 'In wine there is wisdom, in beer there is freedom, in water there is bacteria.', 6),
    ('Winston Churchill', 'I have taken more out of alcohol than alcohol has taken out of me.', 7),
    ('Oscar Wilde', 'Work is the curse of the drinking classes.', 8),
    ('Raymond Chandler', 'Alcohol is like love. The first kiss is magic, the second is intimate, the third is routine.', 9),
    ('F. Scott Fitzgerald', 'First you take a drink, then the drink takes a drink, then the drink takes you.', 10),
    ('Humphrey Bogart', 'The problem with the world is that everyone is a few drinks behind.', 11),
    ('Dean Martin', 'You''re not drunk if you can lie on the floor without holding on.', 12),
    ('Homer Simpson', 'To alcohol! The cause of, and solution to, all of life''s problems.', 13),
    ('Napoleon Bonaparte', 'Champagne! In victory one deserves it; in defeat one needs it.', 14),
    ('Lord Byron', 'Let us have wine and women, mirth and laughter, sermons and soda-water the day after.', 15),
    ('Kingsley Amis', 'No pleasure is worth giving up for the sake of two more years in a geriatric home.', 16),
    ('H. L. Mencken', 'The martini is the only American invention as perfect as the sonnet.', 17),
    ('Bette Davis', 'There comes a time in every woman''s life when the only thing that helps is a glass of champagne.', 18),
    ('Coco Chanel', 'I only drink champagne on two occasions: when I am in love and when I am not.', 19),
    ('Groucho Marx', 'I drink to make other people more interesting.', 20),
    ('Joan Collins', 'Drinking champagne is like drinking stars.', 21),
    ('George Bernard Shaw', 'Alcohol is the anesthesia by which we endure the operation of life.', 22),
    ('Charles Dickens', 'Wine is the glass of the mind.', 23),
    ('Plato', 'He was a wise man who invented beer.', 24),
    ('Aristophanes', 'Quickly, bring me a beaker of wine, so that I may wet my mind and say something clever.', 25),
    ('Hunter S. Thompson', 'I hate to advocate drugs, alcohol, violence, or insanity to anyone, but they''ve always worked for me.', 26),
    ('Billy Carter', 'I''m not a heavy drinker, I can sometimes go for hours without touching a drop.', 27),
    ('Ogden Nash', 'Candy is dandy, but liquor is quicker.', 28),
    ('Frank Zappa', 'You can''t be a real country unless you have a beer and an airline.', 29),
    ('Jimmy Buffett', 'It''s five o''clock somewhere.', 30),
    ('Luis Bunuel', 'A dry martini should resemble the ideal of Thomist love.', 31),
    ('James Bond', 'Shaken, not stirred.', 32),
    ('Ian Fleming', 'Three measures of Gordon''s, one of vodka, half a measure of Kina Lillet. Shake it very well until it''s ice-cold.', 33),
    ('Alfred Hitchcock', 'Martini: the only American invention as perfect as the sonnet.', 34),
    ('Julia Child', 'I enjoy cooking with wine, sometimes I even put it in the food I''m cooking.', 35),
    ('Mae West', 'I generally avoid temptation unless I can''t resist it.', 36),
    ('Ronald Reagan', 'Champagne has the taste of an apple peeled with a steel knife.', 37),
    ('Thomas Jefferson', 'Good wine is a necessity of life for me.', 38),
    ('Johann Wolfgang von Goethe', 'Life is too short to drink mediocre wine.', 39),
    ('Robert Louis Stevenson', 'Wine is bottled poetry.', 40),
    ('Galileo Galilei', 'Wine is sunlight, held together by water.', 41),
    ('Louis Pasteur', 'A bottle of wine contains more philosophy than all the books in the world.', 42),
    ('Martin Luther', 'Beer is made by men, wine by God.', 43),
    ('Abraham Lincoln', 'It has been my experience that folks who have no vices have very few virtues.', 44),
    ('Paracelsus', 'The dose makes the poison.', 45),
    ('Old Irish Toast', 'May your glass be ever full, may the roof over your head be always strong.', 46),
    ('Old Scottish Toast', 'Here''s tae us, wha''s like us? Damn few, and they''re a'' deid.', 47),
    ('Anonymous', 'Here''s to alcohol, the rose colored glasses of life.', 48),
    ('Anonymous', 'A party without cocktails is just a meeting.', 49),
    ('Anonymous', 'Life happens, cocktails help.', 50),
    ('Anonymous', 'Keep calm and stir it up.', 51),
    ('Anonymous', 'The best research is done at the bar.', 52),
    ('Anonymous', 'Good friends, good drinks, good times.', 53);

COMMIT;
