/*
 * Builds a "View All" tile that, when clicked, opens a popup showing a given list of inventory
 * item view models under a given title. Its background colour comes from the application resource
 * dictionary and depends on the current theme.
 */
using System.Collections.Generic;
using BarBack.Common.Enum;
using BarBack.Utility;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace BarBack.Page.Inventory
{
    public class InventoryCategoryViewModel : BaseInventoryViewModel
    {
        #region Property

        string PopupTitle { get; set; }

        List<InventoryItemViewModel> Items { get; set; }

        #endregion

        #region Text Property

        override public string Text { get { return "View All"; } }

        #endregion

        #region Style Property

        override public Color BackgroundColor
        {
            get
            {
                // The Light theme uses the bold light background, and every other theme uses the
                // dark theme's light background.
                var colorRefrence = (DisplayLaboratory.CurrentTheme == ApplicationTheme.Light) ? "COLOR_BACKGROUND_LT_BOLD" : "COLOR_BACKGROUND_DT_LIGHT";

                object color;

                if (Application.Current.Resources.TryGetValue(colorRefrence, out color))
                {
                    return (Color)color;
                }

                // This is reached when the chosen key is not in the application resources, so the
                // tile gets no background instead of throwing.
                return Color.Transparent;
            }
        }

        #endregion

        #region Constructor

        public InventoryCategoryViewModel(string popupTitle, List<InventoryItemViewModel> items)
        {
            PopupTitle = popupTitle;
            Items = items;

            OnClickCommand = new Command(OnClick);
        }

        #endregion

        #region Event Method

        override protected void OnClick()
        {
            // The popup gets the title and the item list that were stored at construction.
            var popupPage = new InventoryCategoryPopup(PopupTitle, Items);

            // PushAsync is not awaited, so base.OnClick runs as soon as the push has started.
            PopupNavigation.Instance.PushAsync(popupPage);

            base.OnClick();
        }

        #endregion
    }
}
