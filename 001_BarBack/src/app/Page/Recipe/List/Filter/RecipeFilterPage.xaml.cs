/*
 * Builds a scrollable filter screen in code: two labels, two switches and nine wrapping flex
 * layouts, each bound by property name to the view model. No BindingContext is set here, so the
 * controls stay empty until one is assigned whose properties match these names.
 */
using BarBack.Page.Recipe.Detail;
using System.Collections.Generic;
using Xamarin.Forms;
using Rg.Plugins.Popup.Pages;
using BarBack.Common.ViewModel;
using BarBack.Component;
using Syncfusion.SfChart.XForms;
using System.Diagnostics;
using BarBack.Platform.Context;
using BarBack.Common.Helper;
using BarBack.Component.Toast;

namespace BarBack.Page.Recipe.List.Filter
{
    public class RecipeFilterPage : ContentPage
    {
        public RecipeFilterPage()
        {
            // The view tree is built once in the constructor; later view model changes reach the
            // controls through their bindings rather than by rebuilding.
            Content = CreateContent();
        }

        private View CreateContent()
        {
            var filtersAppliedLabel = new Label();
            filtersAppliedLabel.SetBinding(Label.TextProperty, nameof(RecipeFilterPageViewModel.FiltersApplied), BindingMode.TwoWay);

            var drinksAvailableLabel = new Label();
            drinksAvailableLabel.SetBinding(Label.TextProperty, nameof(RecipeFilterPageViewModel.DrinksAvailable), BindingMode.TwoWay);

            var inStockSwitch = new Switch();
            // Because the mode is TwoWay, toggling the switch writes the new bool back to InStock,
            // and changes to InStock move the switch.
            inStockSwitch.SetBinding(Switch.IsToggledProperty, nameof(RecipeFilterPageViewModel.InStock), BindingMode.TwoWay);

            var bookmarkSwitch = new Switch();
            bookmarkSwitch.SetBinding(Switch.IsToggledProperty, nameof(RecipeFilterPageViewModel.Bookmark), BindingMode.TwoWay);

            var layout = new StackLayout
            {
                Children =
                {
                    filtersAppliedLabel,
                    drinksAvailableLabel,
                    inStockSwitch,
                    bookmarkSwitch,
                    CreateHighlightLayout(nameof(RecipeFilterPageViewModel.SizesHighlight)),
                    CreateHighlightLayout(nameof(RecipeFilterPageViewModel.StrengthsHighlight)),
                    CreateHighlightLayout(nameof(RecipeFilterPageViewModel.TempsHighlight)),
                    CreateHighlightLayout(nameof(RecipeFilterPageViewModel.ColorsHighlight)),
                    CreateHighlightLayout(nameof(RecipeFilterPageViewModel.TypesHighlight)),
                    CreateHighlightLayout(nameof(RecipeFilterPageViewModel.PacksHighlight)),
                    CreateHighlightLayout(nameof(RecipeFilterPageViewModel.HeroesHighlight)),
                    CreateHighlightLayout(nameof(RecipeFilterPageViewModel.IngredientsHighlight)),
                    CreateHighlightLayout(nameof(RecipeFilterPageViewModel.DescriptionsHighlight))
                }
            };

            // The scroll view lets the nine variable-height groups extend past the screen height.
            return new ScrollView { Content = layout };
        }

        /// <summary>
        /// The path is a binding path string, checked only when the binding resolves; the nameof
        /// call sites keep it matched to real property names.
        /// </summary>
        private static View CreateHighlightLayout(string path)
        {
            // Wrapping moves items onto new rows instead of overflowing a single row.
            var highlightLayout = new FlexLayout { Wrap = FlexWrap.Wrap };
            highlightLayout.SetBinding(BindableLayout.ItemsSourceProperty, path, BindingMode.TwoWay);
            return highlightLayout;
        }
    }
}
