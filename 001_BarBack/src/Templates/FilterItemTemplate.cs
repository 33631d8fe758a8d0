/*
 * Builds a pill-shaped frame around a label, taking everything from the BindingContext by property
 * path: visibility, text, text color, background, border color and the tap command. The template
 * keeps no state, so checking and unchecking show only through the bound item changing those
 * properties. Margins, padding and font size are read once from the application's resources at
 * construction.
 */
using Xamarin.Forms;

namespace BarBack.Templates
{
    /// <summary>
    /// A filter pill for one item of a filter category (FilterItemViewModel): its text in a bordered frame,
    /// checked or unchecked by a tap on it.
    /// </summary>
    public class FilterItemTemplate : ContentView
    {
        public FilterItemTemplate()
        {
            // Binds the whole view, so a hidden item hides the pill together with its margins.
            this.SetBinding(IsVisibleProperty, "IsVisible");

            var label = new Label
            {
                Margin = (Thickness)FindStaticResource("THICKNESS_MARGIN_MEDIUM"),
                FontSize = (double)FindStaticResource("DOUBLE_SIZE_TEXT_SMALL"),
                VerticalOptions = LayoutOptions.Center
            };
            label.SetBinding(Label.TextProperty, "Text");
            label.SetBinding(Label.TextColorProperty, "TextColor");

            var tapGesture = new TapGestureRecognizer();
            // No CommandParameter is set, so the item's OnClickCommand receives null.
            tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, "OnClickCommand");

            var pill = new Frame
            {
                Margin = (Thickness)FindStaticResource("THICKNESS_MARGIN_SMALL"),
                Padding = (Thickness)FindStaticResource("THICKNESS_MARGIN_SMALL"),
                HasShadow = false,
                CornerRadius = 15,
                Content = label
            };
            pill.SetBinding(VisualElement.BackgroundColorProperty, "BackgroundColor");
            pill.SetBinding(Frame.BorderColorProperty, "BorderColor");
            pill.GestureRecognizers.Add(tapGesture);

            Content = pill;
        }

        /// <summary>
        /// Callers cast the result, so a resource of another type throws InvalidCastException when
        /// the template is created.
        /// </summary>
        private static object FindStaticResource(string key)
        {
            return Application.Current.Resources[key];
        }
    }
}
