/*
 * Provides the row view models for a custom recipe editor, where the user picks an ingredient, and
 * optionally a quantity, through popup selectors. An ingredient row shares its list of rows with
 * the page. It uses that list to hide ingredients other rows have already chosen, and to remove
 * itself on delete before asking the page view model to refresh. The quantity row runs the
 * ingredient pick first. It then narrows the quantity choices through an ingredient-to-quantity
 * map, clears a quantity that is no longer allowed, fills in a lone option, and may open the
 * quantity popup at once.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using BarBack.Common.ViewModel;
using BarBack.Page.Control.Selector;
using Rg.Plugins.Popup.Services;
using BarBack.Common;
using Rg.Plugins.Popup.Pages;

namespace BarBack.Page.Custom.Recipe.Editor
{
    public class IngredientEntryViewModel : BaseViewModel
    {
        protected CustomRecipeEditorPageViewModel PageViewModel { get; }
        /// <summary>
        /// The page's shared collection of rows, which may mix row types. It is read to exclude
        /// chosen ingredients and changed when this row deletes itself.
        /// </summary>
        protected ObservableCollection<BaseViewModel> List { get; }
        protected List<SelectorItemViewModel> IngredientSelectorItems { get; set; }

        public EditorSelectedComponent SelectedIngredient { get; private set; }

        public ICommand OnIngredientClickCommand { get; protected set; }
        public ICommand OnDeleteClickCommand { get; protected set; }

        public IngredientEntryViewModel(CustomRecipeEditorPageViewModel pageVM, ObservableCollection<BaseViewModel> list,
            List<SelectorItemViewModel> ingredients)
        {
            SelectedIngredient = new EditorSelectedComponent("Select ingredient...");
            OnIngredientClickCommand = new Command(OnIngredientClick);
            OnDeleteClickCommand = new Command(OnDeleteClick);

            PageViewModel = pageVM;
            List = list;
            IngredientSelectorItems = ingredients;
        }

        private async void OnIngredientClick()
        {
            await SelectIngredient();
        }

        private void OnDeleteClick()
        {
            // The row removes itself from the shared list first, so the page refresh sees the list
            // without it.
            List.Remove(this);
            PageViewModel.Refresh();
        }

        protected virtual async Task<bool> SelectIngredient()
        {
            // The full choice list is copied so that RemoveAll below never shrinks the shared
            // ingredient list that other rows also use.
            var items = new List<SelectorItemViewModel>(IngredientSelectorItems);
            if (List != null)
            {
                // Because this row is itself in List, its own current ingredient is hidden too.
                // For example, if rows hold IDs 3 and 7, both are missing from this popup.
                items.RemoveAll(x => List.Any(y => (y is IngredientEntryViewModel a) &&
                    a.SelectedIngredient?.SelectorItem != null && x.ID == a.SelectedIngredient.SelectorItem.ID));
            }

            // The third argument is true only when more than 20 choices remain after exclusion.
            SelectorPopup popup = new SelectorPopup(items, "Ingredient", items.Count > 20, false);
            await PopupNavigation.Instance.PushAsync(popup);
            // The row waits here until the popup completes its Result task with the user's choice.
            SelectorResult selection = await popup.Result.Task;

            // A cancelled popup, or a pick of the same ID, leaves the current selection untouched
            // and reports false.
            if (!selection.WasSelectedMade ||
                (SelectedIngredient?.SelectorItem != null && SelectedIngredient.SelectorItem.ID == selection.ID))
            {
                return false;
            }

            SelectedIngredient.SelectorItem = items.Where(x => x.ID.Equals(selection.ID)).First();
            return true;
        }
    }

    public class IngredientQuantityEntryViewModel : IngredientEntryViewModel
    {
        private List<SelectorItemViewModel> QuantitySelectorItems { get; set; }
        /// <summary>
        /// The key is an ingredient ID and the value lists the quantity IDs allowed for it. When
        /// the map is null, or an ingredient has no entry, every quantity is offered.
        /// </summary>
        private Dictionary<int, List<int>> OptionsMap { get; set; }
        private List<SelectorItemViewModel> QuantitySelectorItemsForIngredient { get; set; }

        public EditorSelectedComponent SelectedQuantity { get; private set; }

        public ICommand OnQuantityClickCommand { get; }

        public IngredientQuantityEntryViewModel(CustomRecipeEditorPageViewModel pageVM, ObservableCollection<BaseViewModel> list,
            List<SelectorItemViewModel> ingredients, List<SelectorItemViewModel> quantities, 
            Dictionary<int, List<int>> optionsMap = null) : base(pageVM, list, ingredients)
        {
            SelectedQuantity = new EditorSelectedComponent("...");

            OnQuantityClickCommand = new Command(OnQuantityClick);

            QuantitySelectorItems = quantities;
            OptionsMap = optionsMap;
        }

        /// <summary>
        /// Make a selection in ingredient selector.
        /// <para>Update selectable quantity list and change the selected quantity if needed.</para>
        /// <para>If valid, open quantity selector.</para>
        /// </summary>
        protected override async Task<bool> SelectIngredient()
        {
            // The base result is ignored, so the quantity state below is recomputed even when the
            // ingredient pick was cancelled.
            await base.SelectIngredient();

            QuantitySelectorItemsForIngredient = GetSelectableQuantitiesForIngredient(SelectedIngredient);

            // A quantity that the newly chosen ingredient does not allow is dropped. For example,
            // quantity 5 is cleared when the ingredient allows only 1 and 2.
            if (SelectedQuantity?.SelectorItem != null &&
                !QuantitySelectorItemsForIngredient.Any(x => x.ID == SelectedQuantity.SelectorItem.ID))
            {
                SelectedQuantity.SelectorItem = null;
            }

            // With no quantity selected, the placeholder and border reflect why. It shows "..."
            // when there is no ingredient, "N/A" when nothing is allowed, the only option when
            // exactly one is allowed, and a red "Select..." prompt when several are allowed.
            if (SelectedQuantity?.SelectorItem == null)
            {
                if (QuantitySelectorItemsForIngredient == null || SelectedIngredient?.SelectorItem == null)
                {
                    SelectedQuantity.DefaultText = "...";
                    SelectedQuantity.BorderColorNoValue = "COLOR_BACKGROUND_DT_LIGHT";
                }
                else if (QuantitySelectorItemsForIngredient.Count == 0)
                {
                    SelectedQuantity.DefaultText = "N/A";
                    SelectedQuantity.BorderColorNoValue = "COLOR_BACKGROUND_DT_LIGHT";
                }
                else if (QuantitySelectorItemsForIngredient.Count == 1)
                {
                    SelectedQuantity.SelectorItem = QuantitySelectorItemsForIngredient[0];
                }
                else
                {
                    SelectedQuantity.DefaultText = "Select...";
                    SelectedQuantity.BorderColorNoValue = "COLOR_TRASHRED";
                }
            }

            // This tests the unfiltered quantity count. SelectQuantity still returns early unless
            // more than one quantity is allowed for the ingredient, so the popup opens only then.
            if (SelectedIngredient?.SelectorItem != null && QuantitySelectorItems.Count > 1)
            {
                // The call is not awaited, so this method returns true while the quantity popup
                // may still be open.
                OnQuantityClick();
            }

            return true;
        }

        /// <summary>
        /// Make a selection in the quantity picker.
        /// </summary>
        protected virtual async Task<bool> SelectQuantity()
        {
            QuantitySelectorItemsForIngredient = GetSelectableQuantitiesForIngredient(SelectedIngredient);

            // The picker is skipped when no ingredient is chosen or at most one quantity applies,
            // since the step above already handled those cases.
            if (SelectedIngredient?.SelectorItem == null || QuantitySelectorItemsForIngredient == null ||
                QuantitySelectorItemsForIngredient.Count <= 1)
            {
                return false;
            }

            SelectorPopup popup = new SelectorPopup(QuantitySelectorItemsForIngredient, "Quantity");
            await PopupNavigation.Instance.PushAsync(popup);
            SelectorResult selection = await popup.Result.Task;

            if (!selection.WasSelectedMade ||
                (SelectedQuantity?.SelectorItem != null && SelectedQuantity.SelectorItem.ID == selection.ID))
            {
                return false;
            }

            SelectedQuantity.SelectorItem = QuantitySelectorItemsForIngredient.Where(x => x.ID.Equals(selection.ID)).First();
            return true;
        }

        protected async void OnQuantityClick()
        {
            await SelectQuantity();
        }

        /// <summary>
        /// Returns the shared full list itself when there is nothing to filter, and otherwise a new
        /// filtered list. For example, with quantities 1, 2 and 3 and the map {10: [2, 3]},
        /// ingredient 10 yields 2 and 3, while ingredient 11 yields all three.
        /// </summary>
        private List<SelectorItemViewModel> GetSelectableQuantitiesForIngredient(EditorSelectedComponent ingredient)
        {
            if (OptionsMap == null || ingredient?.SelectorItem == null ||
                !OptionsMap.ContainsKey(ingredient.SelectorItem.ID))
            {
                return QuantitySelectorItems;
            }

            var options = OptionsMap[ingredient.SelectorItem.ID];
            return QuantitySelectorItems.Where(x => options.Contains(x.ID)).ToList();
        }
    }
}
