/*
 * Event handlers and helpers for the custom recipe editor page, all working on a single
 * CustomRecipeEditorPageViewModel that the XAML binds to. The constructor fills that view model
 * from the drink, either the stored copy or a blank new one. Attribute buttons open a selector
 * popup and write the choice into an editor component. Ingredient buttons create entry view
 * models, add them to the matching collection and refresh the view model. The toolbar handlers
 * import, validate, preview or save. Preview and save always validate first and then flush the
 * editor state into Drink. Each long action pushes a loading popup and pops it when done.
 */
using BarBack.Common.Enum;
using BarBack.Common.ViewModel;
using BarBack.Core.Context;
using BarBack.Core.Context.BarBackContext;
using BarBack.Core.Context.UserDefContext;
using BarBack.Core.Drink;
using BarBack.Core.Drink.Interface;
using BarBack.Core.Flyweight;
using BarBack.Core.Flyweight.Definition;
using BarBack.Core.Model.BarBackModel;
using BarBack.Core.Model.UserDefModel;
using BarBack.Page.Control;
using BarBack.Page.Control.Selector;
using BarBack.Page.Load;
using BarBack.Page.Recipe;
using BarBack.Page.Recipe.Info;
using BarBack.Page.Root;
using BarBack.Storage;
using BarBack.Utility;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace BarBack.Page.Custom.Recipe.Editor
{
    public partial class CustomRecipeEditorPage : ContentPage
    {
        /// <summary>
        /// Built on first read and then cached, so later reads return the same list instance. The
        /// list is not rebuilt if the flyweight data changes afterwards.
        /// </summary>
        private List<SelectorItemViewModel> LiquidIngredientSelectorItems
        {
            get
            {
                if (m_LiquidIngredientSelectorItems == null)
                {
                    m_LiquidIngredientSelectorItems = new List<SelectorItemViewModel>();

                    var context = FlyweightManager.GetBarBackFlyweight<BarBackIngredientType>();

                    // Gathers the IDs of every ingredient type tagged as spirit, liqueur, mixer,
                    // wine or beer. Only ingredients of those types can be picked as liquids.
                    var types = context.GetByTag(new List<string>() {
                        BarBackIngredientType.TAG_SPIRIT,
                        BarBackIngredientType.TAG_LIQUEUR,
                        BarBackIngredientType.TAG_MIXER,
                        BarBackIngredientType.TAG_WINE,
                        BarBackIngredientType.TAG_BEER
                    }).Select(x => x.ID).ToList();
                    // Keeps the ingredients whose type is in that ID set and sorts them by
                    // AltName. AltName is also the text shown for each item.
                    var items = FlyweightManager.GetBarBackFlyweight<BarBackIngredient>().GetAll().Where(x => types.Contains(x.IngredientTypeID)).ToList().OrderBy(x => x.AltName).ToList();

                    foreach (var item in items)
                    {
                        m_LiquidIngredientSelectorItems.Add(new SelectorItemViewModel(item.ID, item.AltName));
                    }
                }

                return m_LiquidIngredientSelectorItems;
            }
        }

        /// <summary>
        /// Cached the same way as the ingredient list. The labels are fixed when the list is first
        /// built, so changing MeasurementUnit later does not relabel them on this page.
        /// </summary>
        private List<SelectorItemViewModel> LiquidQuantitySelectorItems
        {
            get
            {
                if (m_LiquidQuantitySelectorItems == null)
                {
                    m_LiquidQuantitySelectorItems = new List<SelectorItemViewModel>();

                    var context = FlyweightManager.GetBarBackFlyweight<BarBackQuantity>();
                    // Merges the drop-tagged and ounce-tagged quantities into one list, sorted by
                    // SizeOunces, so drops come before larger measures whenever their SizeOunces
                    // is smaller.
                    var drops = context.GetByTag(BarBackQuantity.TagsDrops);
                    drops.AddRange(context.GetByTag(BarBackQuantity.TagsOunces));
                    var items = drops.OrderBy(x => x.SizeOunces).ToList();

                    foreach (var item in items)
                    {
                        var text = item.Description ?? "";
                        // Under the metric preference, non-drop quantities show a converted
                        // centiliter value with a " cl" suffix. Drops always keep their
                        // Description, and a null Description becomes an empty label.
                        if (PreferenceManager.MeasurementUnit == MeasurementUnit.Metric && !BarBackQuantity.TagsDrops.Contains(item.Tag))
                        {
                            text = $"{MathUtility.ConvertOuncesToCentiliterPretty(item.SizeOunces)} cl";
                        }

                        m_LiquidQuantitySelectorItems.Add(new SelectorItemViewModel(item.ID, text));
                    }
                }

                return m_LiquidQuantitySelectorItems;
            }
        }

        /// <summary>
        /// Every factory binds the new entry to the page view model and to the collection it will
        /// join. The muddle entry passes MuddleMap, while the liquid quantity entry passes null in
        /// that slot.
        /// </summary>
        private IngredientQuantityEntryViewModel CreateMuddleEntry(System.Collections.ObjectModel.ObservableCollection<BaseViewModel> assignedList)
        {
            return new IngredientQuantityEntryViewModel(PageViewModel, assignedList, MuddleIngredientSelectorItems, MuddleQuantitySelectorItems, MuddleMap);
        }

        private IngredientQuantityEntryViewModel CreateLiquidQuantityEntry(System.Collections.ObjectModel.ObservableCollection<BaseViewModel> assignedList)
        {
            return new IngredientQuantityEntryViewModel(PageViewModel, assignedList, LiquidIngredientSelectorItems, LiquidQuantitySelectorItems, null);
        }

        /// <summary>
        /// Fill, top and garnish entries carry no quantity selector list, only the ingredient
        /// choices.
        /// </summary>
        private IngredientEntryViewModel CreateLiquidEntry(System.Collections.ObjectModel.ObservableCollection<BaseViewModel> assignedList)
        {
            return new IngredientEntryViewModel(PageViewModel, assignedList, LiquidIngredientSelectorItems);
        }

        private IngredientEntryViewModel CreateGarnishEntry(System.Collections.ObjectModel.ObservableCollection<BaseViewModel> assignedList)
        {
            return new IngredientEntryViewModel(PageViewModel, assignedList, GarnishSelectorItems);
        }

        private CustomRecipeEditorPageViewModel PageViewModel { get; }

        /// <summary>
        /// Drink is assigned before InitializeComponent and before the drink's data is loaded into
        /// the view model.
        /// </summary>
        public CustomRecipeEditorPage(UserDefDrink drink)
        {
            //if editing a recipe, the recipe must be instantiated already
            Drink = drink;

            PageViewModel = new CustomRecipeEditorPageViewModel();

            InitializeComponent();

            //Editing an existing drink
            if (drink.ExistsInDataBase)
            {
                // Removes the first toolbar item, the one the Android branch below gives the
                // upload icon, so editing a stored drink offers no import.
                Title = "Edit Custom Recipe";
                ToolbarItems.Remove(ToolbarItems[0]);

                // Reloads the drink context from the flyweight by ID rather than using the passed
                // object. Its instructions then feed SynchronizeWithDrink, which fills the view
                // model.
                var context = FlyweightManager.GetContextFlyweight<UserDefDrinkContext, UserDefDrink>().GetByID(Drink.ID);
                var instructionParser = context.Instructions;
                SynchronizeWithDrink(context, instructionParser);
            }
            //Making a new drink
            //Set the import button icon
            else if (Device.RuntimePlatform == Device.Android)
            {
                var item = ((MenuItem)ToolbarItems[0]);
                // A light app theme gets the light icon. Any other theme value gets the dark one.
                item.IconImageSource = Application.Current.UserAppTheme == OSAppTheme.Light ? "ic_upload_lt.png" : "ic_upload_dt.png";
            }

            // Seeds the message list so the validator panel is not empty before the first
            // validation.
            PageViewModel.ValidatorMessages.Add(new EditorMessageEntryViewModel(EditorMessageType.Info, "Press validate to check recipe"));

            // The binding context is set only after the view model is filled.
            BindingContext = PageViewModel;
        }

        #region EDITOR & VALIDATOR EVENTS

        /// <summary>
        /// Strips newlines on every change so the name stays on one line. Assigning Text raises
        /// TextChanged again, but that second pass finds nothing to replace and stops there. The
        /// counter reads like "12/40": the current length over MaxLength.
        /// </summary>
        protected void NameEditorTextChanged(object sender, TextChangedEventArgs e)
        {
            var newCount = 0;
            if (!string.IsNullOrEmpty(NameEditor.Text))
            {
                NameEditor.Text = NameEditor.Text.Replace(Environment.NewLine, "");
                newCount = NameEditor.Text.Length;
            }

            NameEditorRemainingText.Text = $"{newCount}/{NameEditor.MaxLength}";
        }

        protected void AltNamesEditorTextChanged(object sender, TextChangedEventArgs e)
        {
            var newCount = 0;
            if (!string.IsNullOrEmpty(AltNamesEditor.Text))
            {
                AltNamesEditor.Text = AltNamesEditor.Text.Replace(Environment.NewLine, "");
                newCount = AltNamesEditor.Text.Length;
            }

            AltNamesEditorRemainingText.Text = $"{newCount}/{AltNamesEditor.MaxLength}";
        }

        /// <summary>
        /// The attribute handlers await the shared selector helper, which writes the chosen item
        /// into the given component. The returned ID is ignored.
        /// </summary>
        protected async void OnTempClick(object sender, EventArgs e)
        {
            await OpenSelectorPopup("Temperature", TemperatureSelectorItems, PageViewModel.TemperatureComponent);
        }

        protected async void OnColorClick(object sender, EventArgs e)
        {
            await OpenSelectorPopup("Color", ColorSelectorItems, PageViewModel.ColorComponent);
        }

        protected async void OnTypeClick(object sender, EventArgs e)
        {
            await OpenSelectorPopup("Drink Type", DrinkTypeSelectorItems, PageViewModel.TypeComponent);
        }

        protected async void OnGlassClick(object sender, EventArgs e)
        {
            await OpenSelectorPopup("Serving glass", ServingGlassSelectorItems, PageViewModel.GlassComponent);
        }

        /// <summary>
        /// Rim, wash and transfer pass true for the clear button, so the user can set them back to
        /// no selection.
        /// </summary>
        protected async void OnRimClick(object sender, EventArgs e)
        {
            await OpenSelectorPopup("Rim", RimSelectorItems, PageViewModel.RimComponent, true);
        }

        protected async void OnWashClick(object sender, EventArgs e)
        {
            await OpenSelectorPopup("Wash", WashSelectorItems, PageViewModel.WashComponent, true);
        }

        /// <summary>
        /// The entry's ingredient command runs before the entry is added. The entry joins the list
        /// right after that command is started, whatever is then selected.
        /// </summary>
        protected void OnSetupMuddleClick(object sender, EventArgs e)
        {
            var entry = CreateMuddleEntry(PageViewModel.SetupMuddleItems);
            entry.OnIngredientClickCommand.Execute(null);

            PageViewModel.SetupMuddleItems.Add(entry);

            //Refresh setup label and lists effecting UI
            if (PageViewModel.SetupMuddleItems.Count == 1)
                PageViewModel.Refresh();
        }

        protected void OnMixMuddleClick(object sender, EventArgs e)
        {
            var entry = CreateMuddleEntry(PageViewModel.MixMuddleItems);
            entry.OnIngredientClickCommand.Execute(null);

            PageViewModel.MixMuddleItems.Add(entry);

            //Refresh setup label and lists effecting UI
            if (PageViewModel.MixMuddleItems.Count == 1)
                PageViewModel.Refresh();
        }

        protected void OnMixLiquidClick(object sender, EventArgs e)
        {
            var entry = CreateLiquidQuantityEntry(PageViewModel.MixLiquidItems);
            entry.OnIngredientClickCommand.Execute(null);

            PageViewModel.MixLiquidItems.Add(entry);

            //Refresh setup label and lists effecting UI
            if (PageViewModel.MixLiquidItems.Count == 1)
                PageViewModel.Refresh();
        }

        protected async void OnTransferClick(object sender, EventArgs e)
        {
            await OpenSelectorPopup("Transfer", TransferSelectorItems, PageViewModel.TransferComponent, true);
        }
        /// <summary>
        /// Unlike the setup and mix handlers, the complete-section handlers refresh the view model
        /// after every addition.
        /// </summary>
        protected void OnCompleteLiquidPortionedClick(object sender, EventArgs e)
        {
            var entry = CreateLiquidQuantityEntry(PageViewModel.CompleteLiquidPortionedItems);
            entry.OnIngredientClickCommand.Execute(null);

            PageViewModel.CompleteLiquidPortionedItems.Add(entry);
            PageViewModel.Refresh();
        }

        protected void OnCompleteLiquidSpoonFloatClick(object sender, EventArgs e)
        {
            var entry = CreateLiquidQuantityEntry(PageViewModel.CompleteLiquidSpoonFloatItems);
            entry.OnIngredientClickCommand.Execute(null);

            PageViewModel.CompleteLiquidSpoonFloatItems.Add(entry);
            PageViewModel.Refresh();
        }

        protected void OnCompleteLiquidFillClick(object sender, EventArgs e)
        {
            var entry = CreateLiquidEntry(PageViewModel.CompleteLiquidFillItems);
            entry.OnIngredientClickCommand.Execute(null);

            PageViewModel.CompleteLiquidFillItems.Add(entry);
            PageViewModel.Refresh();
        }
        protected void OnCompleteLiquidTopClick(object sender, EventArgs e)
        {
            var entry = CreateLiquidEntry(PageViewModel.CompleteLiquidTopItems);
            entry.OnIngredientClickCommand.Execute(null);

            PageViewModel.CompleteLiquidTopItems.Add(entry);
            PageViewModel.Refresh();
        }

        protected void OnCompleteGarnishClick(object sender, EventArgs e)
        {
            var entry = CreateGarnishEntry(PageViewModel.CompleteGarnishItems);
            entry.OnIngredientClickCommand.Execute(null);

            PageViewModel.CompleteGarnishItems.Add(entry);
            PageViewModel.Refresh();
        }

        #endregion

        #region TOOLBAR ITEMS EVENTS

        /// <summary>
        /// Awaits the popup's result task. A null result, or a missing drink or instruction list,
        /// ends the import with the editor unchanged.
        /// </summary>
        protected async void OnImportClick(object sender, EventArgs e)
        {
            //Open the popup and await res
            var popup = new CustomRecipeImportPopup();
            await PopupNavigation.Instance.PushAsync(popup);

            var res = await popup.PopupImportResult.Task;
            if (res == null || res.Item1 == null || res.Item2 == null)
                return;

            var instructionContexts = new List<IDrinkInstruction>();
            foreach (var instruction in res.Item2)
            {
                instructionContexts.Add(new UserDefInstructionContext(instruction));
            }

            // The imported drink replaces Drink, but the current DrinkPackID is carried over so
            // the recipe stays in the same pack.
            var packID = Drink.DrinkPackID;
            Drink = res.Item1;
            Drink.DrinkPackID = packID;

            // The context gets null for its instructions. The parsed instructions are handed to
            // SynchronizeWithDrink separately instead.
            var context = new UserDefDrinkContext(res.Item1, null);
            var parser = new DrinkInstructions(instructionContexts);

            SynchronizeWithDrink(context, parser);
            PageViewModel.Refresh();

            MessageUtility.ShortMessage("Import successful");
        }

        /// <summary>
        /// The loading popup is pushed without animation. PopAllAsync then clears every popup on
        /// the stack, not only the loader, and the count check skips that call when the stack is
        /// already empty.
        /// </summary>
        protected async void OnValidateClick(object sender, EventArgs e)
        {
            // Add loading icon
            await PopupNavigation.Instance.PushAsync(new LoadingPopup(true), false);
            
            await ValidateAndUpdateList();

            //Remove loading icon
            if (PopupNavigation.Instance.PopupStack.Count > 0)
            {
                await PopupNavigation.Instance.PopAllAsync(false);
            }
        }

        /// <summary>
        /// On failure the loader is cleared before the error popup is shown, so the error popup is
        /// not removed along with it.
        /// </summary>
        protected async void OnPreviewClick(object sender, EventArgs e)
        {
            // Add loading icon
            await PopupNavigation.Instance.PushAsync(new LoadingPopup(true), false);

            //Guard: invalid recipe
            if (!await ValidateAndUpdateList())
            {
                //Remove loading icon
                if (PopupNavigation.Instance.PopupStack.Count > 0)
                {
                    await PopupNavigation.Instance.PopAllAsync(false);
                }

                await PopupNavigation.Instance.PushAsync(new InfoPopup("Preview failed", "There are one or more errors in the recipe. Please review the messages and correct any issues."));
                return;
            }

            // Builds an uncommitted context from the current editor state. The details page opens
            // on the RootPage's detail navigation with IsPreview set. The cast requires MainPage
            // to be a RootPage.
            var context = await CreateDraftDrinkContextAsync();
            var viewModel = new RecipeViewModel(context) { IsPreview = true };

            await ((RootPage)Application.Current.MainPage).Detail.Navigation.PushAsync(new RecipeDetailsPage(viewModel));

            //Remove loading icon
            if (PopupNavigation.Instance.PopupStack.Count > 0)
            {
                await PopupNavigation.Instance.PopAllAsync(false);
            }
        }

        /// <summary>
        /// Order matters here. Validation gates everything, FlushDrink writes the editor fields
        /// into Drink, FlushInstructions builds the instruction records, and CommitWithInstructions
        /// stores both and reports success as a bool.
        /// </summary>
        protected async void OnSaveClick(object sender, EventArgs e)
        {
            // Loading
            await PopupNavigation.Instance.PushAsync(new LoadingPopup(true), false);

            //Guard: invalid recipe
            if (!await ValidateAndUpdateList())
            {
                //Remove loading icon
                if (PopupNavigation.Instance.PopupStack.Count > 0)
                {
                    await PopupNavigation.Instance.PopAllAsync(false);
                }

                await PopupNavigation.Instance.PushAsync(new InfoPopup("Save failed", "There are one or more errors in the recipe. Please review the messages and correct any issues."));
                return;
            }

            var flyweight = FlyweightManager.GetUserDefFlyweight<UserDefInstruction>();

            //Save drink
            FlushDrink();

            //Save drink instructions
            var instructions = await FlushInstructions();

            //Save drink to db
            bool res = Drink.CommitWithInstructions(instructions);

            //Remove loading icon
            if (PopupNavigation.Instance.PopupStack.Count > 0)
            {
                await PopupNavigation.Instance.PopAllAsync(false);
            }

            //Remove import button
            if (ToolbarItems.Count > 0)
            {
                ToolbarItems.Remove(ImportToolbarItem);
            }

            if (!res)
            {
                await PopupNavigation.Instance.PushAsync(new InfoPopup("Save failed", "Something went wrong. Please try again."));
                return;
            }

            MessageUtility.ShortMessage("Recipe saved");
        }

        #endregion

        #region HELPERS

        /// <summary>
        /// The popup gets true for its third argument when the list holds more than 20 items. The
        /// method awaits the popup's result task and applies the outcome to the component.
        /// </summary>
        private async Task<int> OpenSelectorPopup(string title, List<SelectorItemViewModel> items, EditorSelectedComponent component, bool withClearButton = false)
        {
            //Open the popup and await selection
            var popup = new SelectorPopup(items, title, items.Count > 20, withClearButton);
            await PopupNavigation.Instance.PushAsync(popup);

            var selection = await popup.Result.Task;

            //If a selection was made, grab the selected ID, find the item, then update
            if (selection.WasSelectedMade)
            {
                // Looks up the returned ID in the same list the popup showed. An ID not in the
                // list leaves the component unchanged.
                var cancelSelection = items.Where(x => x.ID == selection.ID).FirstOrDefault();
                if (cancelSelection != null)
                    component.SelectorItem = cancelSelection;
            }
            //If a clear was requested, clear the selection
            else if (selection.WasClearSelected)
            {
                component.SelectorItem = null;
            }

            // Returns the popup's ID even when nothing was selected or the selection was cleared.
            return selection.ID;
        }

        private async Task<bool> ValidateAndUpdateList()
        {
            // Sorts messages by the numeric order of EditorMessageType. OrderBy is stable, so
            // messages of the same type keep the order ValidateAsync gave them.
            List<EditorMessageEntryViewModel> messages = await ValidateAsync();

            messages = messages.OrderBy(x => x.Type).ToList();


            //Get bool if any errors exist
            var hasErrors = messages.Any(x => x.Type == EditorMessageType.Error);

            //Add completion message
            if (!hasErrors)
            {
                messages.Add(new EditorMessageEntryViewModel(EditorMessageType.Acknowledgement, $"No errors found"));
            }

            //Update UI list
            PageViewModel.ValidatorMessages.Clear();
            foreach (var viewModel in messages)
            {
                PageViewModel.ValidatorMessages.Add(viewModel);
            }

            //Refresh UI
            PageViewModel.Refresh();

            return !hasErrors;
        }

        /// <summary>
        /// Blocks the calling thread until the async version finishes. Running it through Task.Run
        /// keeps its awaits off the caller's context, and a failure surfaces as an
        /// AggregateException from Result.
        /// </summary>
        private UserDefDrinkContext CreateDraftDrinkContext()
        {
            return Task.Run(async () => await CreateDraftDrinkContextAsync()).Result;
        }

        /// <summary>
        /// Writes the editor state into Drink and wraps each flushed instruction in a
        /// UserDefInstructionContext. The context is returned without calling
        /// CommitWithInstructions, so nothing is committed here.
        /// </summary>
        private async Task<UserDefDrinkContext> CreateDraftDrinkContextAsync()
        {
            FlushDrink();

            //Save drink instructions
            var instructions = await FlushInstructions();
            var instrContexts = new List<IDrinkInstruction>();
            foreach (var instruction in instructions)
            {
                instrContexts.Add(new UserDefInstructionContext(instruction));
            }

            //convert to context
            return new UserDefDrinkContext(Drink, new DrinkInstructions(instrContexts));
        }

        #endregion
    }
}
