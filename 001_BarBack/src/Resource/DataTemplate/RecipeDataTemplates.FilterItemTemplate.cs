/*
 * Builds, in code, the view tree for one filter item: a one-row grid holding a stack layout, which
 * holds a rounded, bordered pill whose horizontal content carries a tap gesture and a caption
 * label. Every binding path is resolved against the binding context the tree is given. Every fixed
 * size or shape is read from the application's resource dictionary.
 */
using Xamarin.Forms;

namespace BarBack.Resource.DataTemplate {
    public partial class RecipeDataTemplates {
        private sealed partial class FilterItemTemplate {
            internal object LoadDataTemplate () {
                global::Xamarin.Forms.Grid rootGrid = new global::Xamarin.Forms.Grid();
                // The single Auto row takes the height of its content rather than sharing the
                // grid's available height.
                rootGrid.RowDefinitions.Add(new global::Xamarin.Forms.RowDefinition { Height = global::Xamarin.Forms.GridLength.Auto });

                global::Xamarin.Forms.StackLayout container = new global::Xamarin.Forms.StackLayout();
                global::Xamarin.Forms.Grid.SetRow(container, 0);
                // Binding IsVisible on the container hides the whole pill while the grid itself
                // stays in place.
                container.SetBinding(global::Xamarin.Forms.VisualElement.IsVisibleProperty, "IsVisible");

                global::Xamarin.Forms.PancakeView.PancakeView pill = new global::Xamarin.Forms.PancakeView.PancakeView();
                pill.Margin = (global::Xamarin.Forms.Thickness)FindResource("THICKNESS_MARGIN_SMALL");
                pill.Padding = (global::Xamarin.Forms.Thickness)FindResource("THICKNESS_MARGIN_SMALL");
                pill.CornerRadius = (global::Xamarin.Forms.CornerRadius)FindResource("CORNERRADIUS_PILL");
                pill.SetBinding(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, "BackgroundColor");

                global::Xamarin.Forms.PancakeView.Border pillBorder = new global::Xamarin.Forms.PancakeView.Border();
                pillBorder.SetBinding(global::Xamarin.Forms.PancakeView.Border.ColorProperty, "BorderColor");
                // The cast unboxes, so this resource must be stored as an int; a double or string
                // value here throws InvalidCastException.
                pillBorder.Thickness = (int)FindResource("INT_SIZE_PILL_THICKNESS");
                pill.SetValue(global::Xamarin.Forms.PancakeView.PancakeView.BorderProperty, pillBorder);

                global::Xamarin.Forms.StackLayout pillContent = new global::Xamarin.Forms.StackLayout();
                pillContent.Margin = (global::Xamarin.Forms.Thickness)FindResource("THICKNESS_MARGIN_SMALL");
                pillContent.Padding = (global::Xamarin.Forms.Thickness)FindResource("THICKNESS_MARGIN_SMALL");
                pillContent.VerticalOptions = global::Xamarin.Forms.LayoutOptions.CenterAndExpand;
                pillContent.Orientation = global::Xamarin.Forms.StackOrientation.Horizontal;

                global::Xamarin.Forms.TapGestureRecognizer tapGesture = new global::Xamarin.Forms.TapGestureRecognizer();
                tapGesture.SetBinding(global::Xamarin.Forms.TapGestureRecognizer.CommandProperty, "OnClickCommand");
                // The gesture sits on the inner content, so taps on the pill's own padding outside
                // that layout do not run the bound command.
                pillContent.GestureRecognizers.Add(tapGesture);

                global::Xamarin.Forms.Label captionLabel = new global::Xamarin.Forms.Label();
                captionLabel.Margin = (global::Xamarin.Forms.Thickness)FindResource("THICKNESS_MARGIN_MEDIUM");
                captionLabel.FontSize = (double)FindResource("DOUBLE_SIZE_TEXT_SMALL");
                captionLabel.SetBinding(global::Xamarin.Forms.Label.TextProperty, "AltText");
                captionLabel.VerticalOptions = global::Xamarin.Forms.LayoutOptions.Center;
                captionLabel.SetBinding(global::Xamarin.Forms.Label.TextColorProperty, "TextColor");

                pillContent.Children.Add(captionLabel);
                pill.Content = pillContent;
                container.Children.Add(pill);
                rootGrid.Children.Add(container);
                // A new tree is built on every call, so each item gets its own views and bindings.
                return rootGrid;
            }

            /// <summary>
            /// Application.Current must already be set when a template loads, and every key used
            /// above must exist in its resources, or the lookup throws.
            /// </summary>
            private static object FindResource (string key) {
                return global::Xamarin.Forms.Application.Current.Resources[key];
            }
        }
    }
}
