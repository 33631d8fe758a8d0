/*
 * Wraps one inventory item as a tile that can be toggled: its texts come from the item's name and
 * alternate name, and a click flips the item's owned flag. That flag decides the checkmark image
 * and the border and background colours, which are looked up by theme in the application
 * resources. Setting the flag raises change notifications for those three properties so that bound
 * views redraw. The item's Tag serves as its identifier through IWithVariableUID.
 */
using BarBack.Common.Enum;
using BarBack.Common.Interface;
using BarBack.Core.Context.Interface;
using BarBack.Laboratory.Image;
using BarBack.Utility;
using Xamarin.Forms;

namespace BarBack.Page.Inventory
{
    // Passing a reference makes it easier for the Parent View Model
    // To update its items accordingly
    public class InventoryItemViewModel : BaseInventoryViewModel, IWithVariableUID, IWithName
    {
        #region Property

        /// <summary>
        /// Only the owned flag is written through this view model; the name, alternate name and tag
        /// are read from the item on each access.
        /// </summary>
        public IInventoryItem InventoryItem { get; private set; }

        #endregion

        #region Text Property

        public override string Text { get { return InventoryItem.Name; } }

        public override string AltText { get { return InventoryItem.AltName; } }

        #endregion

        #region Style Property

        public override ImageSource Image
        {
            // The checkmark is fetched again on every read from the current owned state, with
            // nothing cached.
            get { return ImageLaboratory.GetCheckmark(IsOwnedByUser); }
        }

        public override bool HasImage
        {
            // Besides the theme check, this is also false whenever GetCheckmark returns null for
            // the current state.
            get
            {
                // Hide checkmark if theme is Light
                return (DisplayLaboratory.CurrentTheme != ApplicationTheme.Light) && (Image != null);
            }
        }

        public override Color BackgroundColor
        {
            get
            {
                // The key is chosen before ownership is checked: unowned items are transparent in
                // every theme, and owned ones use thin green in Light and the dark theme's light
                // background otherwise.
                var colorRefrence = (DisplayLaboratory.CurrentTheme == ApplicationTheme.Light) ? "COLOR_CHECKMARKGREEN_THIN" : "COLOR_BACKGROUND_DT_LIGHT";

                if (IsOwnedByUser)
                {
                    object color;

                    if (Application.Current.Resources.TryGetValue(colorRefrence, out color))
                    {
                        return (Color)color;
                    }
                }

                return Color.Transparent;
            }
        }

        public override Color BorderColor
        {
            get
            {
                // Owned items get the green border in every theme, and unowned ones use the same
                // theme keys as the category tile's background.
                if (IsOwnedByUser)
                {
                    object color;

                    if (Application.Current.Resources.TryGetValue("COLOR_CHECKMARKGREEN", out color))
                    {
                        return (Color)color;
                    }
                }
                else
                {
                    var colorRefrence = (DisplayLaboratory.CurrentTheme == ApplicationTheme.Light) ? "COLOR_BACKGROUND_LT_BOLD" : "COLOR_BACKGROUND_DT_LIGHT";

                    object color;

                    if (Application.Current.Resources.TryGetValue(colorRefrence, out color))
                    {
                        return (Color)color;
                    }
                }

                // This is reached only when the looked-up key is missing from the resources.
                return Color.Transparent;
            }
        }

        #endregion

        #region Item Property

        public bool IsOwnedByUser
        {
            get { return InventoryItem.IsOwnedByUser; }
            set
            {
                // The item is written first, so the getters that the notifications below trigger
                // already read the new value.
                InventoryItem.IsOwnedByUser = value;

                // Refreshing in-accordance with new values
                OnPropertyChanged(nameof(Image));
                OnPropertyChanged(nameof(BorderColor));
                OnPropertyChanged(nameof(BackgroundColor));
            }
        }

        #endregion

        #region Constructor

        public InventoryItemViewModel(IInventoryItem item)
        {
            InventoryItem = item;

            OnClickCommand = new Command(OnClick);
        }

        #endregion

        #region Interface Method

        /// <summary>
        /// These are explicit interface members, seen only through the interface: UID is the item's
        /// Tag, and Name and AltName mirror Text and AltText.
        /// </summary>
        object IWithVariableUID.UID { get { return InventoryItem.Tag; } }

        string IWithName.Name { get { return Text; } }

        string IWithName.AltName { get { return AltText; } }

        #endregion

        #region Event Method

        override protected void OnClick()
        {
            // The flip goes through the setter, so the image and colours are refreshed before
            // base.OnClick runs.
            IsOwnedByUser = !IsOwnedByUser;

            base.OnClick();
        }

        #endregion
    }
}
