/*
 * Loads a stored user-defined drink and its instruction list into the recipe editor's view model,
 * resets that view model, and validates the editor's contents in stages. SynchronizeWithDrink
 * calls Clear first. It then copies the header fields: name, alternate names, color, type, glass
 * and temperature. After that it walks the instructions and places each one into at most one
 * editor section by testing activity, quantity, ingredient and glass tags in a fixed order.
 * ValidateAsync runs its checks on a background task in three stages, high-level errors, then
 * low-level errors, then warnings, and stops at the first stage that reports anything.
 */
using BarBack.Page.Control;
using BarBack.Page.Control.Selector;
using BarBack.Core.Context;
using BarBack.Core.Context.UserDefContext;
using BarBack.Core.Flyweight;
using BarBack.Core.Model.BarBackModel;
using BarBack.Core.Model.UserDefModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BarBack.Core.Drink;
using BarBack.Core.Drink.Interface;

namespace BarBack.Page.Custom.Recipe.Editor
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomRecipeEditorPage : ContentPage
    {
        private List<SelectorItemViewModel> m_TemperatureSelectorItems;
        private List<SelectorItemViewModel> m_ColorSelectorItems;
        private List<SelectorItemViewModel> m_DrinkTypeSelectorItems;
        private List<SelectorItemViewModel> m_ServingGlassSelectorItems;
        private List<SelectorItemViewModel> m_RimSelectorItems;
        private List<SelectorItemViewModel> m_WashSelectorItems;
        private List<SelectorItemViewModel> m_TransferSelectorItems;
        private List<SelectorItemViewModel> m_GarnishSelectorItems;
        private List<SelectorItemViewModel> m_MuddleIngredientSelectorItems;
        private List<SelectorItemViewModel> m_MuddleQuantitySelectorItems;
        private Dictionary<int, List<int>> m_MuddleMap;
        private List<SelectorItemViewModel> m_LiquidIngredientSelectorItems;
        private List<SelectorItemViewModel> m_LiquidQuantitySelectorItems;

        private UserDefDrink Drink { get; set; }

        /// <summary>
        /// Rebuilds the editor from a drink context and its instructions. Each selector is set by
        /// matching the stored ID against that selector's item list, and the repeated step sections
        /// are filled by appending new entries.
        /// </summary>
        private void SynchronizeWithDrink(UserDefDrinkContext drinkContext, DrinkInstructions instructions)
        {
            // A null context returns before Clear, so whatever the editor already showed stays on
            // screen.
            if (drinkContext == null)
            {
                return;
            }

            // Clearing first matters because the loop below only appends entries. Syncing twice
            // without it would duplicate every muddle, liquid and garnish row.
            Clear();

            NameEditor.Text = drinkContext.Model.Name;
            AltNamesEditor.Text = drinkContext.Model.AltName;

            // FirstOrDefault yields null when no item has the stored ID, which leaves that
            // selector empty instead of throwing.
            PageViewModel.ColorComponent.SelectorItem = ColorSelectorItems
                .Where(x => x.ID == drinkContext.Model.DrinkColorID)
                .FirstOrDefault();

            PageViewModel.TypeComponent.SelectorItem = DrinkTypeSelectorItems
                .Where(x => x.ID == drinkContext.Model.DrinkTypeID)
                .FirstOrDefault();

            // The serving glass is read from the glass of the final instruction. With no
            // instructions the glass selector stays cleared.
            if (instructions != null && instructions.Count > 0)
            {
                PageViewModel.GlassComponent.SelectorItem = ServingGlassSelectorItems
                    .Where(x => x.ID == instructions.Last().Glass.ID)
                    .FirstOrDefault();
            }

            var tempFlyweight = FlyweightManager.GetBarBackFlyweight<BarBackDrinkTemp>();

            // Only room and warm drinks keep the model's own temperature ID. Every other
            // temperature is shown as the chilled selector item, looked up by tag through the
            // flyweight fetched above.
            if (drinkContext.Temperature.Tag.Equals(BarBackDrinkTemp.TAG_ROOM) || drinkContext.Temperature.Tag.Equals(BarBackDrinkTemp.TAG_WARM))
            {
                PageViewModel.TemperatureComponent.SelectorItem = TemperatureSelectorItems
                    .Where(x => x.ID == drinkContext.Model.DrinkTempID)
                    .FirstOrDefault();
            }
            else
            {
                PageViewModel.TemperatureComponent.SelectorItem = TemperatureSelectorItems
                       .Where(x => x.ID == tempFlyweight.GetByTag(BarBackDrinkTemp.TAG_CHILLED).ID)
                       .FirstOrDefault();
            }

            var ActivityFlyweight = FlyweightManager.GetBarBackFlyweight<BarBackActivity>();
            var QuantityFlyweight = FlyweightManager.GetBarBackFlyweight<BarBackQuantity>();
            var IngredientFlyweight = FlyweightManager.GetBarBackFlyweight<BarBackIngredient>();
            var GlassFlyweight = FlyweightManager.GetBarBackFlyweight<BarBackGlass>();

            var muddleActivity = ActivityFlyweight.GetByTag(BarBackActivity.TAG_MUDDLE);
            var addActivity = ActivityFlyweight.GetByTag(BarBackActivity.TAG_ADD);
            var garnishActivity = ActivityFlyweight.GetByTag(BarBackActivity.TAG_GARNISH);
            var garnishQuantity = QuantityFlyweight.GetByTag(BarBackQuantity.TAG_GARNISH);
            var iceIngredient = IngredientFlyweight.GetByTag(BarBackIngredient.TAG_ICE);
            var mixingGlass = GlassFlyweight.GetByTag(BarBackGlass.TAG_MIXING_GLASS);

            // A null instruction list ends here after the header fields are set, so every step
            // section stays empty as Clear left it.
            if (instructions == null)
            {
                return;
            }

            // Every branch ends in continue, so the first test that matches decides where an
            // instruction goes. The order of the tests is therefore part of the mapping. An
            // instruction that matches no test is not shown anywhere in the editor.
            foreach (var instr in instructions)
            {
                var activity = instr.Activity;
                var quantity = instr.Quantity;
                // The ingredient and glass are cast to their concrete types so their Tag and ID
                // can be read. Activity and quantity are used through the instruction's own
                // properties.
                var ingredient = (BarBackIngredient)instr.Ingredient;
                var glass = (BarBackGlass)instr.Glass;

                // Rim and wash are single selectors, so when several rim or wash instructions
                // exist, the last one wins.
                if (activity.Tag.Equals(BarBackActivity.TAG_RIM))
                {
                    // RIM
                    PageViewModel.RimComponent.SelectorItem = RimSelectorItems
                        .Where(x => x.ID == ingredient.ID)
                        .FirstOrDefault();

                    continue;
                }

                if (activity.Tag.Equals(BarBackActivity.TAG_WASH))
                {
                    // WASH
                    PageViewModel.WashComponent.SelectorItem = WashSelectorItems
                        .Where(x => x.ID == ingredient.ID)
                        .FirstOrDefault();

                    continue;
                }

                // Ice is told apart by glass. Filling ice into anything but the mixing glass sets
                // the setup flag, while mixing ice in the mixing glass is handled further down.
                if (quantity.Tag.Equals(BarBackQuantity.TAG_FILL_ICE) && !glass.Tag.Equals(BarBackGlass.TAG_MIXING_GLASS))
                {
                    // SETUP FILL WITH ICE
                    PageViewModel.SetupFillWithIce = true;

                    continue;
                }

                // Muddling outside the mixing glass is a setup step. The same activity inside the
                // mixing glass reaches the mix muddle branch below instead.
                if (activity.Tag.Equals(BarBackActivity.TAG_MUDDLE) && !glass.Tag.Equals(BarBackGlass.TAG_MIXING_GLASS))
                {
                    // SETUP MUDDLE
                    var entry = CreateMuddleEntry(PageViewModel.SetupMuddleItems);

                    // Both selections are made on the new entry before it is appended to the setup
                    // muddle list.
                    entry.SelectedIngredient.SelectorItem = MuddleIngredientSelectorItems
                        .Where(x => x.ID == ingredient.ID)
                        .FirstOrDefault();
                    entry.SelectedQuantity.SelectorItem = MuddleQuantitySelectorItems
                        .Where(x => x.ID == quantity.ID)
                        .FirstOrDefault();

                    PageViewModel.SetupMuddleItems.Add(entry);

                    continue;
                }

                // This sets only a flag. The ingredient and quantity of the ice instruction are
                // not carried into the editor.
                if (quantity.Tag.Equals(BarBackQuantity.TAG_MIXING_ICE) && glass.Tag.Equals(BarBackGlass.TAG_MIXING_GLASS))
                {
                    // MIX: ADD ICE
                    PageViewModel.MixAddIce = true;

                    continue;
                }

                // Blending is recorded as a flag regardless of glass or ingredient, since this
                // test only looks at the activity.
                if (activity.Tag.Equals(BarBackActivity.TAG_BLEND))
                {
                    // BLEND
                    PageViewModel.IsBlended = true;

                    continue;
                }

                // A transfer is recognised by an ingredient tagged as a glass. The selector is
                // matched by the activity's ID, not the ingredient's, so the transfer list is
                // keyed by activity.
                if (ingredient.Tag.Equals(BarBackIngredient.TAG_GLASS))
                {
                    // TRANSFER
                    PageViewModel.TransferComponent.SelectorItem = TransferSelectorItems
                        .Where(x => x.ID == activity.ID)
                        .FirstOrDefault();

                    continue;
                }

                // This runs after the transfer test. A muddle step whose ingredient carries the
                // glass tag is therefore shown as a transfer, not a muddle.
                if (activity.Tag.Equals(BarBackActivity.TAG_MUDDLE) && glass.Tag.Equals(BarBackGlass.TAG_MIXING_GLASS))
                {
                    // MIX: MUDDLE
                    var entry = CreateMuddleEntry(PageViewModel.MixMuddleItems);

                    entry.SelectedIngredient.SelectorItem = MuddleIngredientSelectorItems
                        .Where(x => x.ID == ingredient.ID)
                        .FirstOrDefault();
                    entry.SelectedQuantity.SelectorItem = MuddleQuantitySelectorItems
                        .Where(x => x.ID == quantity.ID)
                        .FirstOrDefault();

                    PageViewModel.MixMuddleItems.Add(entry);

                    continue;
                }

                // An ADD into the mixing glass stops here. An ADD into any other glass falls past
                // TOP, FILL, GARNISH and spoon/float until it reaches the portioned branch at the
                // end.
                if (activity.Tag.Equals(BarBackActivity.TAG_ADD) && glass.Tag.Equals(BarBackGlass.TAG_MIXING_GLASS))
                {
                    // MIX: ADD LIQUID
                    var entry = CreateLiquidQuantityEntry(PageViewModel.MixLiquidItems);

                    entry.SelectedIngredient.SelectorItem = LiquidIngredientSelectorItems
                        .Where(x => x.ID == ingredient.ID)
                        .FirstOrDefault();

                    entry.SelectedQuantity.SelectorItem = LiquidQuantitySelectorItems
                        .Where(x => x.ID == quantity.ID)
                        .FirstOrDefault();

                    PageViewModel.MixLiquidItems.Add(entry);

                    continue;
                }

                // Top and fill entries carry only an ingredient. The instruction's quantity is not
                // copied for either.
                if (activity.Tag.Equals(BarBackActivity.TAG_TOP))
                {
                    // COMPLETE: TOP LIQUID
                    var entry = CreateLiquidEntry(PageViewModel.CompleteLiquidTopItems);

                    entry.SelectedIngredient.SelectorItem = LiquidIngredientSelectorItems
                        .Where(x => x.ID == ingredient.ID)
                        .FirstOrDefault();

                    PageViewModel.CompleteLiquidTopItems.Add(entry);

                    continue;
                }

                if (activity.Tag.Equals(BarBackActivity.TAG_FILL))
                {
                    // COMPLETE: FILL LIQUID
                    var entry = CreateLiquidEntry(PageViewModel.CompleteLiquidFillItems);

                    entry.SelectedIngredient.SelectorItem = LiquidIngredientSelectorItems
                        .Where(x => x.ID == ingredient.ID)
                        .FirstOrDefault();

                    PageViewModel.CompleteLiquidFillItems.Add(entry);

                    continue;
                }

                if (activity.Tag.Equals(BarBackActivity.TAG_GARNISH))
                {
                    // COMPLETE: GARNISH
                    var entry = CreateGarnishEntry(PageViewModel.CompleteGarnishItems);

                    // Garnish entries use their own garnish selector list rather than the liquid
                    // list, and keep no quantity.
                    entry.SelectedIngredient.SelectorItem = GarnishSelectorItems
                        .Where(x => x.ID == ingredient.ID)
                        .FirstOrDefault();

                    PageViewModel.CompleteGarnishItems.Add(entry);

                    continue;
                }

                // Light and heavy spoon/float steps land in the same list. The editor does not
                // record which of the two a step was.
                if (activity.Tag.Equals(BarBackActivity.TAG_SPOON_FLOAT_LIGHT) || activity.Tag.Equals(BarBackActivity.TAG_SPOON_FLOAT_HEAVY))
                {
                    // COMPLETE: SPOON/FLOAT LIQUID
                    var entry = CreateLiquidQuantityEntry(PageViewModel.CompleteLiquidSpoonFloatItems);

                    entry.SelectedIngredient.SelectorItem = LiquidIngredientSelectorItems
                        .Where(x => x.ID == ingredient.ID)
                        .FirstOrDefault();
                    entry.SelectedQuantity.SelectorItem = LiquidQuantitySelectorItems
                        .Where(x => x.ID == quantity.ID)
                        .FirstOrDefault();

                    PageViewModel.CompleteLiquidSpoonFloatItems.Add(entry);

                    continue;
                }

                // Reached only by ADD instructions outside the mixing glass, because ADD inside it
                // was taken at the mix branch above.
                if (activity.Tag.Equals(BarBackActivity.TAG_ADD))
                {
                    // COMPLETE: PORTIONED LIQUID
                    var entry = CreateLiquidQuantityEntry(PageViewModel.CompleteLiquidPortionedItems);

                    entry.SelectedIngredient.SelectorItem = LiquidIngredientSelectorItems
                        .Where(x => x.ID == ingredient.ID)
                        .FirstOrDefault();
                    entry.SelectedQuantity.SelectorItem = LiquidQuantitySelectorItems
                        .Where(x => x.ID == quantity.ID)
                        .FirstOrDefault();

                    PageViewModel.CompleteLiquidPortionedItems.Add(entry);

                    continue;
                }
            }
        }

        /// <summary>
        /// Resets every field and list that SynchronizeWithDrink can set. Selectors go to null,
        /// flags to false and entry lists to empty, so a later sync starts from a blank editor.
        /// </summary>
        private void Clear()
        {
            NameEditor.Text = null;
            AltNamesEditor.Text = null;
            PageViewModel.ColorComponent.SelectorItem = null;
            PageViewModel.TypeComponent.SelectorItem = null;
            PageViewModel.GlassComponent.SelectorItem = null;
            PageViewModel.TemperatureComponent.SelectorItem = null;
            PageViewModel.RimComponent.SelectorItem = null;
            PageViewModel.WashComponent.SelectorItem = null;
            PageViewModel.SetupFillWithIce = false;
            PageViewModel.SetupMuddleItems.Clear();
            PageViewModel.MixAddIce = false;
            PageViewModel.IsBlended = false;
            PageViewModel.TransferComponent.SelectorItem = null;
            PageViewModel.MixMuddleItems.Clear();
            PageViewModel.MixLiquidItems.Clear();
            PageViewModel.CompleteLiquidTopItems.Clear();
            PageViewModel.CompleteLiquidFillItems.Clear();
            PageViewModel.CompleteGarnishItems.Clear();
            PageViewModel.CompleteLiquidSpoonFloatItems.Clear();
            PageViewModel.CompleteLiquidPortionedItems.Clear();
        }

        /// <summary>
        /// Returns the messages from the first validation stage that produces any. An empty list
        /// means high-level checks, low-level checks and warnings all came back empty.
        /// </summary>
        private async Task<List<EditorMessageEntryViewModel>> ValidateAsync()
        {
            var result = new List<EditorMessageEntryViewModel>();

            // The lambda adds to the captured result list. Because the task is awaited, the list
            // is complete before it is returned.
            await Task.Run(() =>
            {
                var highLevelResult = ValidateHighLevelErrors();

                if (highLevelResult.Count > 0)
                {
                    result.AddRange(highLevelResult);
                    // This return leaves only the lambda. The draft context is never built when
                    // high-level errors exist.
                    return;
                }

                // The draft context is shared by the low-level check and the warning check, so it
                // is created only once.
                var ctx = CreateDraftDrinkContext();

                var lowLevelResult = ValidateLowLevelErrors(ctx);

                if (lowLevelResult.Count > 0)
                {
                    result.AddRange(lowLevelResult);
                    return;
                }

                // Warnings are gathered only after both error stages are empty, so errors and
                // warnings never appear together.
                result.AddRange(ValidateWarnings(ctx));
            });

            return result;
        }
    }
}
