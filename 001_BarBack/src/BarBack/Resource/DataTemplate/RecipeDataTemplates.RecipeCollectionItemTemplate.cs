/*
 * Builds, in code, the visual tree for one recipe collection item. The tree is a horizontal row
 * holding a thin separator and a rounded card. Inside the card, an absolute layout overlays a row
 * of two large images with a centered stack holding a small image and a title label. Sizes,
 * margins and colors are set with dynamic resource keys, so they follow later changes to the
 * resource dictionaries. Content comes from bindings to RecipeCollectionViewModel property names,
 * resolved against each item's binding context.
 */
#pragma warning disable 1591

using BarBack.Page.Recipe;
using Xamarin.Forms;

namespace BarBack.Resource.DataTemplate {
    public partial class RecipeDataTemplates : global::Xamarin.Forms.ResourceDictionary {

        private sealed partial class RecipeCollectionItemTemplate {

            /// <summary>
            /// Returns the outer row. The separator is added before the card, so it sits to the
            /// card's left in the horizontal stack.
            /// </summary>
            internal object LoadDataTemplate () {
                var cardRow = new StackLayout { Orientation = StackOrientation.Horizontal };
                cardRow.SetDynamicResource (View.MarginProperty, "THICKNESS_MARGIN_SMALL_HORIZONTAL");
                cardRow.SetDynamicResource (Layout.PaddingProperty, "THICKNESS_MARGIN_SMALL_HORIZONTAL");

                var separator = new BoxView { WidthRequest = 1d };
                separator.SetDynamicResource (View.MarginProperty, "THICKNESS_MARGIN_LARGE");
                // The 1-unit-wide separator shows only while IsFirstInList is true. Using nameof
                // keeps the binding path in step if the property is renamed.
                separator.SetBinding (VisualElement.IsVisibleProperty, nameof (RecipeCollectionViewModel.IsFirstInList));
                cardRow.Children.Add (separator);

                var card = new global::Xamarin.Forms.PancakeView.PancakeView ();
                card.SetDynamicResource (global::Xamarin.Forms.PancakeView.PancakeView.CornerRadiusProperty, "CORNERRADIUS_CARD");
                card.SetDynamicResource (Layout.PaddingProperty, "THICKNESS_MARGIN_MEDIUM");
                card.SetDynamicResource (VisualElement.BackgroundColorProperty, "COLOR_BACKGROUND_DT_POP");

                var tap = new TapGestureRecognizer ();
                // A tap anywhere on the card runs the bound item's OnClickCommand.
                tap.SetBinding (TapGestureRecognizer.CommandProperty, nameof (RecipeCollectionViewModel.OnClickCommand));
                card.GestureRecognizers.Add (tap);

                var content = new AbsoluteLayout ();

                var imageRow = new StackLayout { Orientation = StackOrientation.Horizontal };
                // With AbsoluteLayoutFlags.All, the bounds are proportions: full width and half
                // height, centered horizontally. Vertically, in content 300 high, the row is 150
                // high and its top is at 0.33*(300-150)=49.5.
                AbsoluteLayout.SetLayoutBounds (imageRow, new Rectangle (0.5, 0.33, 1d, 0.5));
                AbsoluteLayout.SetLayoutFlags (imageRow, AbsoluteLayoutFlags.All);
                imageRow.Children.Add (CreateImage ("DOUBLE_SIZE_ICON_XLARGE", nameof (RecipeCollectionViewModel.DrinkImage1)));
                imageRow.Children.Add (CreateImage ("DOUBLE_SIZE_ICON_XLARGE", nameof (RecipeCollectionViewModel.DrinkImage2)));
                content.Children.Add (imageRow);

                var titleStack = new StackLayout { VerticalOptions = LayoutOptions.Center };
                // The title stack fills the whole content area. It is added after the image row,
                // so it is drawn on top of it.
                AbsoluteLayout.SetLayoutBounds (titleStack, new Rectangle (0.5, 0.5, 1d, 1d));
                AbsoluteLayout.SetLayoutFlags (titleStack, AbsoluteLayoutFlags.All);
                titleStack.Children.Add (CreateImage ("DOUBLE_SIZE_IMAGE_XXSMALL", nameof (RecipeCollectionViewModel.DrinkImage0)));

                var title = new Label { HorizontalTextAlignment = TextAlignment.Center };
                title.SetDynamicResource (VisualElement.WidthRequestProperty, "DOUBLE_SIZE_IMAGE_XSMALL");
                title.SetDynamicResource (View.MarginProperty, "THICKNESS_MARGIN_XSMALL");
                title.SetDynamicResource (Label.FontSizeProperty, "DOUBLE_SIZE_TEXT_SMALL");
                title.SetDynamicResource (Label.TextColorProperty, "COLOR_WHITE");
                title.SetBinding (Label.TextProperty, nameof (RecipeCollectionViewModel.Title));
                titleStack.Children.Add (title);
                content.Children.Add (titleStack);

                card.Content = content;
                cardRow.Children.Add (card);
                return cardRow;
            }

            /// <summary>
            /// One size key is used for both height and width, so each image is square.
            /// </summary>
            private static Image CreateImage (string sizeKey, string sourcePath) {
                var image = new Image ();
                image.SetDynamicResource (VisualElement.HeightRequestProperty, sizeKey);
                image.SetDynamicResource (VisualElement.WidthRequestProperty, sizeKey);
                image.SetBinding (Image.SourceProperty, sourcePath);
                return image;
            }
        }
    }
}
#pragma warning restore 1591
