/*
 * Backs a category filter button. It counts the items that are checked, carry a UID and match no
 * highlighted item, then shows that count in its label and switches its border color. Clicking
 * opens a popup over the same item list. After the popup closes, Refresh recounts and raises
 * change notifications for Text and BorderColor. Colors come from application resources chosen by
 * the current theme, and fall back to transparent when a key is missing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using BarBack.Common.Enum;
using BarBack.Common.Interface;
using BarBack.Common.ViewModel;
using BarBack.Templates;
using BarBack.Utility;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace BarBack.Page.Recipe.List.Filter
{
    public class RecipeFilterCategoryViewModel : BaseViewModel
    {
        string Title { get; set; }

        List<BaseViewModel> Items { get; set; }
        List<BaseViewModel> HighlightedItems { get; set; }

        int CategorySelections { get; set; }

        public string Text { get; set; }

        /// <summary>
        /// The border uses the accent color only while at least one counted selection exists.
        /// Otherwise it matches the themed background.
        /// </summary>
        public Color BorderColor
        {
            get
            {
                if (CategorySelections > 0)
                {
                    if (Application.Current.Resources.TryGetValue("COLOR_BOOKMARKBLUE", out var green))
                        return (Color)green;
                }
                else
                {
                    var themeColor = DisplayLaboratory.CurrentTheme == ApplicationTheme.Light ? "COLOR_BACKGROUND_LT_BOLD" : "COLOR_BACKGROUND_DT_LIGHT";
                    if (Application.Current.Resources.TryGetValue(themeColor, out var green))
                        return (Color)green;
                }
                return Color.Transparent;
            }
        }

        public Color BackgroundColor
        {
            get
            {
                var themeColor = DisplayLaboratory.CurrentTheme == ApplicationTheme.Light ? "COLOR_BACKGROUND_LT_BOLD" : "COLOR_BACKGROUND_DT_LIGHT";
                if (Application.Current.Resources.TryGetValue(themeColor, out var green))
                    return (Color)green;
                return Color.Transparent;
            }
        }

        public Color TextColor
        {
            get
            {
                var themeColor = DisplayLaboratory.CurrentTheme == ApplicationTheme.Light ? "COLOR_BLACK" : "COLOR_WHITE";
                if (Application.Current.Resources.TryGetValue(themeColor, out var green))
                    return (Color)green;
                return Color.Transparent;
            }
        }

        public ICommand OnClickCommand { get; }

        public RecipeFilterCategoryViewModel(string title, List<BaseViewModel> items, List<BaseViewModel> highlightedItems)
        {
            Title = title;

            Items = items;
            HighlightedItems = highlightedItems;

            OnClickCommand = new Command(OnClick);

            // Text is set here, so it is ready before the first binding reads it.
            CountCategorySelections();
        }

        /// <summary>
        /// TextColor and BackgroundColor are not re-raised here, so a theme change alone does not
        /// update them through this path.
        /// </summary>
        public override void Refresh()
        {
            CountCategorySelections();

            OnPropertyChanged(nameof(Text));
            OnPropertyChanged(nameof(BorderColor));
        }

        private void CountCategorySelections()
        {
            // With no items, the count and Text keep their earlier values, and Text is null right
            // after construction.
            if (Items.Count == 0)
                return;

            CategorySelections = Items.Where(item =>
            {
                var checkable = item as ICheckable;
                if (checkable == null || !checkable.IsChecked)
                    return false;

                var itemUID = item as IWithVariableUID;
                if (itemUID == null)
                    return false;

                // Items that share a UID with a highlighted item are excluded from the count. For
                // example, two checked items with one of them highlighted give 1.
                if (HighlightedItems.Any(highlightItem =>
                {
                    var iUID = highlightItem as IWithVariableUID;
                    return iUID != null && iUID.UID.Equals(itemUID.UID);
                }))
                    return false;

                return true;
            }).Count();

            // With one counted selection, the label becomes "View All +1". With none, it stays
            // "View All".
            Text = "View All";
            if (CategorySelections > 0)
            {
                Text += $" +{CategorySelections}";
            }
        }

        /// <summary>
        /// This handler is async void because it is run from a Command.
        /// </summary>
        private async void OnClick()
        {
            var popup = new RecipeFilterCategoryPopup(Title, Items);

            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(popup);
            // The method waits here until the popup closes, so the recount sees the check states
            // set inside it.
            await popup.PopupClosedTask;

            Refresh();
        }
    }
}
