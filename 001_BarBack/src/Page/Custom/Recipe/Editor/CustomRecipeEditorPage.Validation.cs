/*
 * Validates a custom drink recipe being edited and turns the page's selections into a drink record
 * and an ordered list of instructions. ValidateHighLevelErrors reads the page view model directly
 * for a missing name, missing selections and incomplete ingredient rows. ValidateLowLevelErrors
 * and ValidateWarnings inspect a caller-supplied draft context and report exceeded limits and
 * unusual combinations. FlushDrink writes name, color, type and temperature onto Drink, possibly
 * raising a chilled temperature to frozen or iced from the ice settings. FlushInstructions
 * converts the Setup, Mix and Complete sections into UserDefInstruction rows in a fixed order,
 * numbered from 1, and two lazily built lists supply temperature and color choices.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using BarBack.Core.Context.BarBackContext;
using BarBack.Core.Context.UserDefContext;
using BarBack.Core.Drink;
using BarBack.Core.Flyweight;
using BarBack.Core.Flyweight.Definition;
using BarBack.Core.Model.BarBackModel;
using BarBack.Core.Model.UserDefModel;
using BarBack.Laboratory.Description;
using BarBack.Page.Control.Selector;


namespace BarBack.Page.Custom.Recipe.Editor
{
    public partial class CustomRecipeEditorPage : ContentPage
    {
        //  Comprehensive validation
        public List<EditorMessageEntryViewModel> ValidateHighLevelErrors()
        {
            // Every check runs independently and appends at most one Error message, so the user
            // sees all problems at once; an empty list means no high-level error was found.
            List<EditorMessageEntryViewModel> result_messages = new List<EditorMessageEntryViewModel>();

            // Validate drink name
            if (string.IsNullOrEmpty(NameEditor.Text))
                result_messages.Add(new EditorMessageEntryViewModel(EditorMessageType.Error, "Missing name"));

            // Validate top level selections
            if (!PageViewModel.TemperatureComponent.HasSelectorItem)
                result_messages.Add(new EditorMessageEntryViewModel(EditorMessageType.Error, "Missing drink temperature"));
            if (!PageViewModel.ColorComponent.HasSelectorItem)
                result_messages.Add(new EditorMessageEntryViewModel(EditorMessageType.Error, "Missing drink color"));
            if (!PageViewModel.TypeComponent.HasSelectorItem)
                result_messages.Add(new EditorMessageEntryViewModel(EditorMessageType.Error, "Missing drink type"));
            if (!PageViewModel.GlassComponent.HasSelectorItem)
                result_messages.Add(new EditorMessageEntryViewModel(EditorMessageType.Error, "Missing serving glass"));

            // Validate pouring steps
            if (PageViewModel.HasSetupSteps)
            {
                // The break stops at the first incomplete row, so each section yields at most one
                // message; three muddle rows with two missing quantities still produce a single
                // error.
                foreach (IngredientQuantityEntryViewModel muddle_ingredient in PageViewModel.SetupMuddleItems)
                {
                    // A row is incomplete when either its ingredient or its quantity selector has
                    // no item; FlushInstructions later reads both IDs without checking, so these
                    // rows must pass here first.
                    if(!muddle_ingredient.SelectedIngredient.HasSelectorItem || !muddle_ingredient.SelectedQuantity.HasSelectorItem)
                    {
                        result_messages.Add(new EditorMessageEntryViewModel(EditorMessageType.Error, "Muddle ingredients in Setup missing value(s)"));
                        break;
                    }
                }
            }
            // Mix rows are only checked when the Mix section has steps, matching
            // FlushInstructions, which skips the whole section otherwise.
            if (PageViewModel.HasMixSteps)
            {
                foreach (IngredientQuantityEntryViewModel muddle_ingredient in PageViewModel.MixMuddleItems)
                {
                    if (!muddle_ingredient.SelectedIngredient.HasSelectorItem || !muddle_ingredient.SelectedQuantity.HasSelectorItem)
                    {
                        result_messages.Add(new EditorMessageEntryViewModel(EditorMessageType.Error, "Muddle ingredients in Mix missing value(s)"));
                        break;
                    }
                }
                foreach (IngredientQuantityEntryViewModel liquid_ingredient in PageViewModel.MixLiquidItems)
                {
                    if (!liquid_ingredient.SelectedIngredient.HasSelectorItem || !liquid_ingredient.SelectedQuantity.HasSelectorItem)
                    {
                        result_messages.Add(new EditorMessageEntryViewModel(EditorMessageType.Error, "Liquid ingredients in Mix missing value(s)"));
                        break;
                    }
                }
                // Blended mixes need no transfer selection because FlushInstructions always uses
                // the pour activity for them; non-blended mixes take their transfer activity from
                // TransferComponent.
                if (!PageViewModel.IsBlended && !PageViewModel.TransferComponent.HasSelectorItem)
                {
                    result_messages.Add(new EditorMessageEntryViewModel(EditorMessageType.Error, "Items added to mixer, but no transfer method selected"));
                }
            }
            if (PageViewModel.HasCompleteSteps)
            {
                foreach (IngredientQuantityEntryViewModel liquid_ingredient in PageViewModel.CompleteLiquidPortionedItems)
                {
                    if (!liquid_ingredient.SelectedIngredient.HasSelectorItem || !liquid_ingredient.SelectedQuantity.HasSelectorItem)
                    {
                        result_messages.Add(new EditorMessageEntryViewModel(EditorMessageType.Error, "Liquid (ortioned) ingredients in Complete missing value(s)"));
                        break;
                    }
                }
                foreach (IngredientQuantityEntryViewModel liquid_ingredient in PageViewModel.CompleteLiquidSpoonFloatItems)
                {
                    if (!liquid_ingredient.SelectedIngredient.HasSelectorItem || !liquid_ingredient.SelectedQuantity.HasSelectorItem)
                    {
                        result_messages.Add(new EditorMessageEntryViewModel(EditorMessageType.Error, "Liquid (spoon float) ingredients in Complete missing value(s)"));
                        break;
                    }
                }
                // Fill, top and garnish rows carry only an ingredient selector, so only that
                // selector is checked.
                foreach (IngredientEntryViewModel liquid_ingredient in PageViewModel.CompleteLiquidFillItems)
                {
                    if (!liquid_ingredient.SelectedIngredient.HasSelectorItem)
                    {
                        result_messages.Add(new EditorMessageEntryViewModel(EditorMessageType.Error, "Liquid (fill) ingredients in Complete missing value(s)"));
                        break;
                    }
                }
                foreach (IngredientEntryViewModel liquid_ingredient in PageViewModel.CompleteLiquidTopItems)
                {
                    if (!liquid_ingredient.SelectedIngredient.HasSelectorItem)
                    {
                        result_messages.Add(new EditorMessageEntryViewModel(EditorMessageType.Error, "Liquid (top) ingredients in Complete missing value(s)"));
                        break;
                    }
                }
                foreach (IngredientEntryViewModel garnish_ingredient in PageViewModel.CompleteGarnishItems)
                {
                    if (!garnish_ingredient.SelectedIngredient.HasSelectorItem)
                    {
                        result_messages.Add(new EditorMessageEntryViewModel(EditorMessageType.Error, "Garnish ingredients in Complete missing value(s)"));
                        break;
                    }
                }
            }

            // Validate that at least one instruction is present
            if (!PageViewModel.HasSetupSteps && !PageViewModel.HasMixSteps && !PageViewModel.HasCompleteSteps)
                result_messages.Add(new EditorMessageEntryViewModel(EditorMessageType.Error, "No recipe content entered"));

            // When no section has steps, all the row checks above are skipped and the result holds
            // the no-content error plus any name or selection errors.
            return result_messages;
        }
        /// <summary>
        /// Works on the draft's instruction set instead of the page rows and compares counts
        /// against the class limits; any number of Error messages may result.
        /// </summary>
        public List<EditorMessageEntryViewModel> ValidateLowLevelErrors(UserDefDrinkContext draftContext)
        {
            List<EditorMessageEntryViewModel> result_messages = new List<EditorMessageEntryViewModel>();

            //   Check total # of ingredients
            DrinkInstructions instructions = draftContext.Instructions;
            // The same extraction with the same arguments is used in ValidateWarnings, so both
            // methods judge the same ingredient list.
            List<BarBackIngredientContext> ingredients = instructions.ExtractIngredients(false, false);


            // The comparison is strictly greater, so a recipe with exactly MAX_INGREDIENTS
            // ingredients passes.
            if (ingredients.Count > CustomRecipeEditorPage.MAX_INGREDIENTS)
            {
                result_messages.Add(new EditorMessageEntryViewModel(EditorMessageType.Error, string.Format("Maximmum ingredients ({0}) exceeded. Remove ingredients from the recipe.", CustomRecipeEditorPage.MAX_INGREDIENTS)));
            }



            //   Check total # of instructions
            if (instructions.Count > CustomRecipeEditorPage.MAX_INSTRUCTIONS)
            {
                // Counts every instruction in the draft, not just ingredient rows; exactly
                // MAX_INSTRUCTIONS passes.
                result_messages.Add(new EditorMessageEntryViewModel(EditorMessageType.Error, string.Format("Maximmum instructions ({0}) exceeded. Remove instructions from the recipe.", CustomRecipeEditorPage.MAX_INSTRUCTIONS)));
            }



            //   Check total # of complete fills
            if (PageViewModel.CompleteLiquidFillItems.Count > 2)
            {
                // FlushInstructions only turns one or two fill rows into steps (two become a
                // halfway fill followed by a fill), so more rows are reported here as an error.
                result_messages.Add(new EditorMessageEntryViewModel(EditorMessageType.Error, string.Format("Maximmum fills ({0}) exceeded. Remove entries from the Liquids (Fill) portion of the Complete section.", CustomRecipeEditorPage.MAX_COMPLETE_FILL)));
            }




            // An empty list means no limit was exceeded.
            return result_messages;
        }
        /// <summary>
        /// Produces Warning messages only, each from an independent check, so several may appear
        /// together; it reads the draft's Temperature, ServingGlass, Type and Instructions.
        /// </summary>
        public List<EditorMessageEntryViewModel> ValidateWarnings(UserDefDrinkContext draftContext)
        {
            List<EditorMessageEntryViewModel> result_messages = new List<EditorMessageEntryViewModel>();

            DrinkInstructions instructions = draftContext.Instructions;
            List<BarBackIngredientContext> ingredients = instructions.ExtractIngredients(false, false);



            //  Check for adding cold items, but setting as ice temp or above
            if (draftContext.Temperature.Tag.Equals(BarBackDrinkTemp.TAG_CHILLED) && !PageViewModel.MixAddIce && !PageViewModel.SetupFillWithIce)
            {
                // Chilled warns only when neither the setup glass nor the mixer gets ice; warm and
                // room are handled in the else branch, so the two conditions never both fire.
                result_messages.Add(new EditorMessageEntryViewModel(EditorMessageType.Warning, "Temperature is set to cold, but no ice is added to the glass or used in the mixer"));
            }
            else if (draftContext.Temperature.Tag.Equals(BarBackDrinkTemp.TAG_WARM) || draftContext.Temperature.Tag.Equals(BarBackDrinkTemp.TAG_ROOM))
            {
                if (PageViewModel.MixAddIce || PageViewModel.SetupFillWithIce)
                {
                    // The temperature's name is lowercased into the message, so a name of "Warm"
                    // reads "set to warm".
                    result_messages.Add(new EditorMessageEntryViewModel(EditorMessageType.Warning, "Temperature is set to " + draftContext.Temperature.Name.ToLower() + ", but ice is added to the glass or used in the mixer"));
                }
            }



            // Allows a 20% margin: with a 10 oz glass the warning appears only once
            // TotalSizeOunces exceeds 12 oz.
            if (instructions.TotalSizeOunces > (draftContext.ServingGlass.Model.SizeOunces * 1.20f))
            {
                result_messages.Add(new EditorMessageEntryViewModel(EditorMessageType.Warning, "Recipe content may exceed the size of the glass"));
            }

            if (draftContext.Type.Tag.Equals(BarBackDrinkType.TAG_BEER))
            {
                BarBackFlyweight<BarBackIngredientType> ingredient_type_flyweight = FlyweightManager.GetBarBackFlyweight<BarBackIngredientType>();
                // The beer ingredient type is resolved through its tag so each ingredient's type
                // ID can be compared by number.
                int beer_type_id = ingredient_type_flyweight.GetByTag(BarBackIngredientType.TAG_BEER).ID;

                // Any over an empty ingredient list is false, so a beer-typed recipe with no
                // ingredients also warns.
                if(!ingredients.Any(x => x.Model.IngredientTypeID == beer_type_id))
                {
                    result_messages.Add(new EditorMessageEntryViewModel(EditorMessageType.Warning, "Type is flagged as Beer, but recipe contains no beer"));
                }
            }

            // Exactly 3 consumed ounces does not warn for a Shot; likewise a Tall at exactly 3
            // ounces passes the next check.
            if (draftContext.Type.Tag.Equals(BarBackDrinkType.TAG_SHOT) && instructions.ConsumedSizeOunces > 3)
            {
                result_messages.Add(new EditorMessageEntryViewModel(EditorMessageType.Warning, "Liquid content is larger than expected for a Shot, consider changing the type to Shooter"));
            }
            if (draftContext.Type.Tag.Equals(BarBackDrinkType.TAG_TALL) && instructions.ConsumedSizeOunces < 3)
            {
                result_messages.Add(new EditorMessageEntryViewModel(EditorMessageType.Warning, "Liquid content is smaller than expected for a Tall, consider changing the type"));
            }

            if (draftContext.Type.Tag.Equals(BarBackDrinkType.TAG_CREAM))
            {
                // The cream score can be absent, which the next condition treats the same as too
                // low.
                float? creamy_score = instructions.ScoreSet.GetScore(Core.Score.ScoreSet.TAG_CREAM);

                // The threshold is the cream score of the "a little creamy" description; the null
                // test comes first, so .Value on creamy_score is only read when a score exists.
                if(creamy_score == null || (DescriptionLaboratory.DESCRIPTION_SCORE_A_LITTLE_CREAMY.ScoreSet.GetScore(Core.Score.ScoreSet.TAG_CREAM).Value > creamy_score.Value))
                {
                    result_messages.Add(new EditorMessageEntryViewModel(EditorMessageType.Warning, "Creaminess is lower than expected for a Cream, consider changing the type"));
                }
            }



            // Proof is read once here and used only by the non-alcoholic check below.
            float? proof = instructions.ScoreSet.GetScore(Core.Score.ScoreSet.TAG_PROOF);

            // Worked ratio: 1 oz of alcohol in 4 consumed ounces gives 0.25, below 0.5, so a
            // Lowball or Martini warns; 2 oz in 4 gives exactly 0.5 and passes.
            if ((draftContext.Type.Tag.Equals(BarBackDrinkType.TAG_LOWBALL) || draftContext.Type.Tag.Equals(BarBackDrinkType.TAG_MARTINI)) &&
                (((float)(instructions.AlcoholSizeOunces / instructions.ConsumedSizeOunces)) < 0.5f))
            {
                result_messages.Add(new EditorMessageEntryViewModel(EditorMessageType.Warning, "Alcohol content lower than expected for a " + draftContext.Type.Name  +", consider changing the type"));
            }
            // Applies to every drink type; a missing proof score counts as non-alcoholic.
            if (proof == null || proof <= 0f)
            {
                result_messages.Add(new EditorMessageEntryViewModel(EditorMessageType.Warning, "Recipe is non-alcoholic, which may result in unexpected behavior when using the app"));
            }

            // More than seven extracted ingredients warns for these three types; exactly seven
            // passes.
            if ((draftContext.Type.Tag.Equals(BarBackDrinkType.TAG_HIGHBALL) || draftContext.Type.Tag.Equals(BarBackDrinkType.TAG_MARTINI) || draftContext.Type.Tag.Equals(BarBackDrinkType.TAG_LOWBALL)) && (ingredients.Count > 7))
            {
                result_messages.Add(new EditorMessageEntryViewModel(EditorMessageType.Warning, "Amount of ingredients higher than expected for a " + draftContext.Type.Name + ", consider changing the type to Cocktail"));
            }

            // Only DrinkUnits strictly above 5.0 triggers the over-consumption warning.
            if (instructions.DrinkUnits > 5.0f)
            {
                result_messages.Add(new EditorMessageEntryViewModel(EditorMessageType.Warning, "The amount of alcohol is high for a single cocktail. Consider lowering the quantities to prevent over-consumption"));
            }


            // Only relevant when ice goes into both the serving glass and the mixer; the question
            // is whether the mixer's ice also reaches the glass.
            if (PageViewModel.SetupFillWithIce && PageViewModel.MixAddIce)
            {
                // A blended mix pours its ice along with the drink, so blending alone counts as
                // watering down.
                bool watered_down = PageViewModel.IsBlended;

                if(!watered_down && PageViewModel.TransferComponent.HasSelectorItem)
                {
                    BarBackFlyweight<BarBackActivity> activity_flyweight = FlyweightManager.GetBarBackFlyweight<BarBackActivity>();
                    // For non-blended mixes the selected transfer activity decides: its
                    // TransfersIce flag says whether the mixer ice ends up in the glass.
                    watered_down = activity_flyweight.GetByID(PageViewModel.TransferComponent.SelectorItem.ID).TransfersIce;
                }
                if(watered_down)
                {
                    result_messages.Add(new EditorMessageEntryViewModel(EditorMessageType.Warning, "Ice is added to the serving glass at multiple stages, which may cause an ice overload"));
                }
            }


            // Warnings do not block anything here; the caller decides how to present them.
            return result_messages;
        }




        /// <summary>
        /// Copies the page's text and selector values onto Drink; it reads SelectorItem.ID on the
        /// color, type and temperature selectors directly, so each needs an item, which
        /// ValidateHighLevelErrors reports when missing.
        /// </summary>
        private void FlushDrink()
        {
            // Text categories
            Drink.Name = (NameEditor.Text == null) ? String.Empty : NameEditor.Text.Trim();

            // Trims the text and removes Environment.NewLine, so lines typed on separate rows are
            // joined with no separator; a null editor text becomes an empty string.
            Drink.AltName = (AltNamesEditor.Text == null) ? String.Empty : AltNamesEditor.Text.Trim().Replace(Environment.NewLine, ""); ;

            // Color 
            Drink.DrinkColorID = PageViewModel.ColorComponent.SelectorItem.ID;

            // Type
            Drink.DrinkTypeID = PageViewModel.TypeComponent.SelectorItem.ID;

            // Temperature
            Drink.DrinkTempID = PageViewModel.TemperatureComponent.SelectorItem.ID;
            // Temperature override applies only to chilled: mixer ice plus blending gives frozen;
            // mixer ice with a transfer whose TransfersIce is set gives iced; mixer ice with any
            // other transfer stays chilled even if the glass was filled with ice, because the else
            // branch is then skipped; no mixer ice but a setup ice fill gives iced.
            BarBackFlyweight<BarBackDrinkTemp> temperature_flyweight = FlyweightManager.GetBarBackFlyweight<BarBackDrinkTemp>();
            if(temperature_flyweight.GetByID(Drink.DrinkTempID).Tag.Equals(BarBackDrinkTemp.TAG_CHILLED))
            {
                if(PageViewModel.MixAddIce)
                {
                    if(PageViewModel.IsBlended)
                    {
                        Drink.DrinkTempID = temperature_flyweight.GetByTag(BarBackDrinkTemp.TAG_FROZEN).ID;
                    }
                    else if(PageViewModel.TransferComponent.HasSelectorItem)
                    {
                        BarBackFlyweight<BarBackActivity> activity_flyweight = FlyweightManager.GetBarBackFlyweight<BarBackActivity>();
                        if (activity_flyweight.GetByID(PageViewModel.TransferComponent.SelectorItem.ID).TransfersIce)
                        {
                            Drink.DrinkTempID = temperature_flyweight.GetByTag(BarBackDrinkTemp.TAG_ICED).ID;
                        }
                    }

                }
                else if(PageViewModel.SetupFillWithIce)
                {
                    Drink.DrinkTempID = temperature_flyweight.GetByTag(BarBackDrinkTemp.TAG_ICED).ID;
                }
            }
        }
        /// <summary>
        /// Builds the instruction rows inside Task.Run and returns the list after the await, so it
        /// is complete when returned; every selected row's ingredient and quantity must have an
        /// item, since their IDs are read without checks.
        /// </summary>
        private async System.Threading.Tasks.Task<List<UserDefInstruction>> FlushInstructions()
        {
            List<UserDefInstruction> instructions = new List<UserDefInstruction>();

            await System.Threading.Tasks.Task.Run(() => 
            {
                // Instruction categories
                BarBackFlyweight<BarBackActivity> activity_flyweight = FlyweightManager.GetBarBackFlyweight<BarBackActivity>();
                // Flyweights are looked up once per call and shared by all sections below.
                BarBackFlyweight<BarBackQuantity> quantity_flyweight = FlyweightManager.GetBarBackFlyweight<BarBackQuantity>();
                BarBackFlyweight<BarBackIngredient> ingredient_flyweight = FlyweightManager.GetBarBackFlyweight<BarBackIngredient>();
                BarBackFlyweight<BarBackGlass> glass_flyweight = FlyweightManager.GetBarBackFlyweight<BarBackGlass>();

                // Cache certain activities
                BarBackActivity ACTIVITY_MUDDLE = activity_flyweight.GetByTag(BarBackActivity.TAG_MUDDLE);
                // These activities are reused by several loops, so they are resolved once instead
                // of per row.
                BarBackActivity ACTIVITY_ADD = activity_flyweight.GetByTag(BarBackActivity.TAG_ADD);
                BarBackActivity ACTIVITY_GARNISH = activity_flyweight.GetByTag(BarBackActivity.TAG_GARNISH);

                // Cache certain quantities
                BarBackQuantity QUANTITY_NONE = quantity_flyweight.GetByTag(BarBackQuantity.TAG_GARNISH);

                // Cache ingredients
                BarBackIngredient INGREDIENT_ICE = ingredient_flyweight.GetByTag(BarBackIngredient.TAG_ICE);

                // Cache certain glasses
                BarBackGlass GLASS_MIXER = glass_flyweight.GetByTag(BarBackGlass.TAG_MIXING_GLASS); // default container for pouring

                // Setup list
                if(PageViewModel.HasSetupSteps)
                {
                    // generic rim item
                    if(PageViewModel.RimComponent.SelectorItem != null)
                    {
                        // The rim step uses the garnish quantity, the rim activity and the rim
                        // selection as its ingredient, applied to the serving glass.
                        UserDefInstruction to_add = new UserDefInstruction();
                        to_add.QuantityID  = quantity_flyweight.GetByTag(BarBackQuantity.TAG_GARNISH).ID;
                        to_add.ActivityID  = activity_flyweight.GetByTag(BarBackActivity.TAG_RIM).ID;
                        to_add.IngredientID = PageViewModel.RimComponent.SelectorItem.ID;
                        to_add.GlassID = PageViewModel.GlassComponent.SelectorItem.ID;
                        instructions.Add(to_add);
                    }

                    // wash component
                    if(PageViewModel.WashComponent.SelectorItem != null)
                    {
                        // The wash step follows the rim step, using the wash quantity and activity
                        // on the serving glass.
                        UserDefInstruction to_add = new UserDefInstruction();
                        to_add.QuantityID = quantity_flyweight.GetByTag(BarBackQuantity.TAG_WASH).ID;
                        to_add.ActivityID = activity_flyweight.GetByTag(BarBackActivity.TAG_WASH).ID;
                        to_add.IngredientID = PageViewModel.WashComponent.SelectorItem.ID;
                        to_add.GlassID = PageViewModel.GlassComponent.SelectorItem.ID;
                        instructions.Add(to_add);
                    }

                    // generic setup muddle items
                    foreach (IngredientQuantityEntryViewModel item in PageViewModel.SetupMuddleItems)
                    {
                        // Setup muddle rows are always recorded with the muddle activity in the
                        // serving glass, whatever the row holds.
                        UserDefInstruction to_add = new UserDefInstruction();
                        to_add.QuantityID = item.SelectedQuantity.SelectorItem.ID;
                        to_add.ActivityID = ACTIVITY_MUDDLE.ID; // MUDDLE forced
                        to_add.IngredientID = item.SelectedIngredient.SelectorItem.ID;
                        to_add.GlassID = PageViewModel.GlassComponent.SelectorItem.ID;
                        instructions.Add(to_add);
                    }
                

                    // generic setup item with fixed values
                    if (PageViewModel.SetupFillWithIce)
                    {
                        // Ice fill is emitted last in Setup, so the order is rim, wash, muddle
                        // rows, then ice.
                        UserDefInstruction to_add = new UserDefInstruction();
                        to_add.QuantityID = quantity_flyweight.GetByTag(BarBackQuantity.TAG_FILL_ICE).ID;
                        to_add.ActivityID = activity_flyweight.GetByTag(BarBackActivity.TAG_FILL).ID;
                        to_add.IngredientID = INGREDIENT_ICE.ID;
                        to_add.GlassID = PageViewModel.GlassComponent.SelectorItem.ID;
                        instructions.Add(to_add);
                    }
                }

                // Mix List
                if(PageViewModel.HasMixSteps)
                {
                    // Mix steps go into the mixing glass by default and into the blender when
                    // IsBlended is set; every mix row uses this target.
                    int target_glass_id = GLASS_MIXER.ID;

                    if(PageViewModel.IsBlended)
                    {
                        target_glass_id = glass_flyweight.GetByTag(BarBackGlass.TAG_BLENDER).ID; 
                    }
                    // generic mix items
                    foreach (IngredientQuantityEntryViewModel item in PageViewModel.MixMuddleItems)
                    {
                        UserDefInstruction to_add = new UserDefInstruction();
                        to_add.QuantityID = item.SelectedQuantity.SelectorItem.ID;
                        // In a blender, muddle rows become plain add steps, since muddling is only
                        // recorded for the mixing glass.
                        to_add.ActivityID = PageViewModel.IsBlended ? ACTIVITY_ADD.ID : ACTIVITY_MUDDLE.ID; // ADD if blended
                        to_add.IngredientID = item.SelectedIngredient.SelectorItem.ID;
                        to_add.GlassID = target_glass_id;
                        instructions.Add(to_add);
                    }

                    // commom item with fixed values
                    if (PageViewModel.MixAddIce)
                    {
                        // Mixer ice is added after the muddle rows and before the liquids, so
                        // liquids are poured over ice.
                        UserDefInstruction to_add = new UserDefInstruction();
                        to_add.QuantityID = quantity_flyweight.GetByTag(BarBackQuantity.TAG_MIXING_ICE).ID;
                        to_add.ActivityID = ACTIVITY_ADD.ID;
                        to_add.IngredientID = INGREDIENT_ICE.ID;
                        to_add.GlassID = target_glass_id;
                        instructions.Add(to_add);
                    }


                    // generic mix items
                    foreach (IngredientQuantityEntryViewModel item in PageViewModel.MixLiquidItems)
                    {
                        // Liquid rows always use the add activity and the mix target glass.
                        UserDefInstruction to_add = new UserDefInstruction();
                        to_add.QuantityID = item.SelectedQuantity.SelectorItem.ID;
                        to_add.ActivityID = ACTIVITY_ADD.ID;
                        to_add.IngredientID = item.SelectedIngredient.SelectorItem.ID;
                        to_add.GlassID = target_glass_id;
                        instructions.Add(to_add);
                    }


                    // blend step
                    if (PageViewModel.IsBlended)
                    {
                        // Blend instruction
                        UserDefInstruction to_add = new UserDefInstruction();
                        // The blend step carries the none quantity and the null-tagged ingredient
                        // because blending moves no ingredient of its own.
                        to_add.QuantityID = quantity_flyweight.GetByTag(BarBackQuantity.TAG_NONE).ID;
                        to_add.ActivityID = activity_flyweight.GetByTag(BarBackActivity.TAG_BLEND).ID;
                        to_add.IngredientID = ingredient_flyweight.GetByTag(BarBackIngredient.TAG_NULL).ID;
                        to_add.GlassID = target_glass_id;
                        instructions.Add(to_add);
                    }


                    // pour forward step
                    {
                        // Blended mixes always pour forward; otherwise the selected transfer
                        // activity's ID is used, which requires TransferComponent to have an item,
                        // as ValidateHighLevelErrors checks for non-blended mixes.
                        int transfer_activity_id = activity_flyweight.GetByTag(BarBackActivity.TAG_POUR).ID;
                        if (!PageViewModel.IsBlended)
                        {
                            transfer_activity_id = PageViewModel.TransferComponent.SelectorItem.ID; 
                        }
                        // Pour instruction
                        UserDefInstruction to_add = new UserDefInstruction();
                        // This step moves the mix into the serving glass, with the glass-tagged
                        // ingredient standing as its object, and it always closes the Mix section.
                        to_add.QuantityID = quantity_flyweight.GetByTag(BarBackQuantity.TAG_INTO).ID;
                        to_add.ActivityID = transfer_activity_id;
                        to_add.IngredientID = ingredient_flyweight.GetByTag(BarBackIngredient.TAG_GLASS).ID;
                        to_add.GlassID = PageViewModel.GlassComponent.SelectorItem.ID;
                        instructions.Add(to_add);
                    }
                }




                // Complete list
                if(PageViewModel.HasCompleteSteps)
                {
                    // Portioned liquids
                    foreach (IngredientQuantityEntryViewModel item in PageViewModel.CompleteLiquidPortionedItems)
                    {
                        // Portioned liquids are added straight into the serving glass before any
                        // float, fill, top or garnish.
                        UserDefInstruction to_add = new UserDefInstruction();
                        to_add.QuantityID = item.SelectedQuantity.SelectorItem.ID;
                        to_add.ActivityID = ACTIVITY_ADD.ID;
                        to_add.IngredientID = item.SelectedIngredient.SelectorItem.ID;
                        to_add.GlassID = PageViewModel.GlassComponent.SelectorItem.ID;
                        instructions.Add(to_add);
                    }

                    // When any spoon float rows exist, fill and top rows are not emitted at all,
                    // even though validation still checked them.
                    if (PageViewModel.HasCompleteLiquidSpoonFloatItems)
                    {
                        BarBackActivity ACTIVITY_SPOON_FLOAT_LIGHT = activity_flyweight.GetByTag(BarBackActivity.TAG_SPOON_FLOAT_LIGHT);
                        foreach (IngredientQuantityEntryViewModel item in PageViewModel.CompleteLiquidSpoonFloatItems)
                        {
                            UserDefInstruction to_add = new UserDefInstruction();
                            to_add.QuantityID = item.SelectedQuantity.SelectorItem.ID;
                            to_add.ActivityID = ACTIVITY_SPOON_FLOAT_LIGHT.ID;
                            to_add.IngredientID = item.SelectedIngredient.SelectorItem.ID;
                            to_add.GlassID = PageViewModel.GlassComponent.SelectorItem.ID;
                            instructions.Add(to_add);
                        }
                    }
                    else // fill/top are mutually exclusive to spoon floats
                    {
                        // Fill
                        if (PageViewModel.HasCompleteLiquidFillItems)
                        {
                            // Exactly two fills become a halfway fill with the first row and a
                            // fill with the second; any other count emits only the first row as a
                            // single fill, so a third row would be dropped, which
                            // ValidateLowLevelErrors reports.
                            if (PageViewModel.CompleteLiquidFillItems.Count == 2)
                            {
                                // split fill
                                UserDefInstruction to_add = new UserDefInstruction();
                                to_add.QuantityID = quantity_flyweight.GetByTag(BarBackQuantity.TAG_HALFWAY_FILL).ID;
                                to_add.ActivityID = activity_flyweight.GetByTag(BarBackActivity.TAG_FILL).ID;
                                // The fill collection's items are cast to IngredientEntryViewModel
                                // to reach their ingredient selector.
                                to_add.IngredientID = ((IngredientEntryViewModel)PageViewModel.CompleteLiquidFillItems[0]).SelectedIngredient.SelectorItem.ID;
                                to_add.GlassID = PageViewModel.GlassComponent.SelectorItem.ID;
                                instructions.Add(to_add);

                                UserDefInstruction to_add2 = new UserDefInstruction();
                                to_add2.QuantityID = quantity_flyweight.GetByTag(BarBackQuantity.TAG_FILL).ID;
                                to_add2.ActivityID = activity_flyweight.GetByTag(BarBackActivity.TAG_FILL).ID;
                                to_add2.IngredientID = ((IngredientEntryViewModel)PageViewModel.CompleteLiquidFillItems[1]).SelectedIngredient.SelectorItem.ID;
                                to_add2.GlassID = PageViewModel.GlassComponent.SelectorItem.ID;
                                instructions.Add(to_add2);
                            }
                            else
                            {
                                // single fill
                                UserDefInstruction to_add = new UserDefInstruction();
                                to_add.QuantityID = quantity_flyweight.GetByTag(BarBackQuantity.TAG_FILL).ID;
                                to_add.ActivityID = activity_flyweight.GetByTag(BarBackActivity.TAG_FILL).ID;
                                to_add.IngredientID = ((IngredientEntryViewModel)PageViewModel.CompleteLiquidFillItems[0]).SelectedIngredient.SelectorItem.ID;
                                to_add.GlassID = PageViewModel.GlassComponent.SelectorItem.ID;
                                instructions.Add(to_add);
                            }
                        }

                        // Top
                        if (PageViewModel.HasCompleteLiquidTopItems)
                        {
                            // The top activity and quantity are resolved once and shared by every
                            // top row.
                            BarBackActivity ACTIVITY_TOP = activity_flyweight.GetByTag(BarBackActivity.TAG_TOP);
                            BarBackQuantity QUANTITY_TOP = quantity_flyweight.GetByTag(BarBackQuantity.TAG_TOP);
                            foreach (IngredientEntryViewModel item in PageViewModel.CompleteLiquidTopItems)
                            {
                                UserDefInstruction to_add = new UserDefInstruction();
                                to_add.QuantityID = QUANTITY_TOP.ID;
                                to_add.ActivityID = ACTIVITY_TOP.ID;
                                to_add.IngredientID = item.SelectedIngredient.SelectorItem.ID;
                                to_add.GlassID = PageViewModel.GlassComponent.SelectorItem.ID;
                                instructions.Add(to_add);
                            }
                        }
                    }

                    // Garnishes
                    foreach (IngredientEntryViewModel item in PageViewModel.CompleteGarnishItems)
                    {
                        // Garnish rows use QUANTITY_NONE, which was resolved from the garnish
                        // quantity tag, and come last in the list.
                        UserDefInstruction to_add = new UserDefInstruction();
                        to_add.QuantityID = QUANTITY_NONE.ID;
                        to_add.ActivityID = ACTIVITY_GARNISH.ID;
                        to_add.IngredientID = item.SelectedIngredient.SelectorItem.ID;
                        to_add.GlassID = PageViewModel.GlassComponent.SelectorItem.ID;
                        instructions.Add(to_add);
                    }
                }



                //  Update sort order
                for(int mdx=0; mdx<instructions.Count; mdx++)
                {
                    // Order is 1-based and follows insertion order, so five instructions get
                    // orders 1 through 5 in the sequence setup, mix, complete.
                    instructions[mdx].Order = (mdx + 1);
                }
            });

            // The task has finished by this point, so the list holds every built row.
            return instructions;
        }





        /// <summary>
        /// Built once on first access and cached in m_TemperatureSelectorItems; offers chilled
        /// (shown as "Cold"), room and warm in that order, while frozen and iced are only set by
        /// FlushDrink.
        /// </summary>
        private List<SelectorItemViewModel> TemperatureSelectorItems
        {
            get
            {
                if(m_TemperatureSelectorItems == null)
                {
                    m_TemperatureSelectorItems = new List<SelectorItemViewModel>();
                    BarBackFlyweight<BarBackDrinkTemp> flyweight = FlyweightManager.GetBarBackFlyweight<BarBackDrinkTemp>();
                    BarBackDrinkTemp temp = flyweight.GetByTag(BarBackDrinkTemp.TAG_CHILLED);
                    m_TemperatureSelectorItems.Add(new SelectorItemViewModel(temp.ID, "Cold"));
                    temp = flyweight.GetByTag(BarBackDrinkTemp.TAG_ROOM);
                    // Room and warm use their own names, unlike chilled, which gets the fixed
                    // label.
                    m_TemperatureSelectorItems.Add(new SelectorItemViewModel(temp.ID, temp.Name));
                    temp = flyweight.GetByTag(BarBackDrinkTemp.TAG_WARM);
                    m_TemperatureSelectorItems.Add(new SelectorItemViewModel(temp.ID, temp.Name));
                }
                return m_TemperatureSelectorItems;
            }
        }
        /// <summary>
        /// Built once on first access and cached; lists colors that have no parent and are not
        /// multi-colored, sorted by name.
        /// </summary>
        private List<SelectorItemViewModel> ColorSelectorItems
        {
            get
            {
                if(m_ColorSelectorItems == null)
                {
                    m_ColorSelectorItems = new List<SelectorItemViewModel>();

                    // Do not include multi-color options here, use a post-load override
                    List <BarBackDrinkColor> colors = FlyweightManager.GetBarBackFlyweight<BarBackDrinkColor>().GetAll().Where(x => (!x.HasParent && !x.IsMultiColored)).OrderBy(x => x.Name).ToList();
                    foreach (BarBackDrinkColor color in colors)
                    {
                        // Each entry's left-side swatch comes from the color's first hex value.
                        Color pouring_gradriant_color = Color.FromHex(color.Hex1);
                        m_ColorSelectorItems.Add(new SelectorItemViewModel(color.ID, color.Name) { LeftSideContentBackGroundColor = pouring_gradriant_color });
                    }
                }
                return m_ColorSelectorItems;
            }
        }
    }
}
