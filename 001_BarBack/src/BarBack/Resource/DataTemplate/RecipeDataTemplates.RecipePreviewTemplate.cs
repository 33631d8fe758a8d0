/*
 * Builds in code the visual tree for one recipe preview item: a horizontal row holding a thin
 * divider and a rounded card, with every dynamic value bound by property name to a
 * RecipeViewModel. Each size, margin, colour and corner radius is read by key from the
 * application-wide resources and cast to a fixed type, so those keys must exist with matching
 * types before the template is loaded. Inside the card, an absolute layout places a badge column
 * over a centred drink image and name. Tapping anywhere on the card runs the view model's preview
 * command.
 */
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;
using BarBack.Page.Recipe;
using BarBack.Resource.Element;

namespace BarBack.Resource.DataTemplate
{
    public partial class RecipeDataTemplates : ResourceDictionary
    {
        private sealed partial class RecipePreviewTemplate
        {
            /// <summary>
            /// The bindings set here name a property but no source, so they resolve against the
            /// BindingContext that the hosting list assigns to each item.
            /// </summary>
            internal object LoadDataTemplate()
            {
                // Indexes the shared resource dictionary directly, so a missing key fails here and
                // a value of another type fails at the cast that follows.
                object StaticResource(string key) => Application.Current.Resources[key];

                var stackLayout = new StackLayout();
                stackLayout.Margin = (Thickness)StaticResource("THICKNESS_MARGIN_SMALL_HORIZONTAL");
                stackLayout.Padding = (Thickness)StaticResource("THICKNESS_MARGIN_SMALL_HORIZONTAL");
                stackLayout.Orientation = StackOrientation.Horizontal;

                var boxView = new BoxView();
                boxView.Margin = (Thickness)StaticResource("THICKNESS_MARGIN_LARGE_HORIZONTAL");
                // The one-unit-wide divider appears only when the item is first in the list.
                boxView.SetBinding(VisualElement.IsVisibleProperty, nameof(RecipeViewModel.IsFirstInList));
                boxView.WidthRequest = 1d;
                stackLayout.Children.Add(boxView);

                var card = new PancakeView();
                card.Padding = new Thickness(0);
                card.CornerRadius = (CornerRadius)StaticResource("CORNERRADIUS_CARD");
                card.HeightRequest = (double)StaticResource("DOUBLE_SIZE_IMAGE_XSMALL");
                card.WidthRequest = (double)StaticResource("DOUBLE_SIZE_IMAGE_XSMALL");
                // The light and dark theme values use the same resource, so the card colour does
                // not change with the theme.
                card.SetOnAppTheme<object>(VisualElement.BackgroundColorProperty,
                    StaticResource("COLOR_BACKGROUND_DT_POP"),
                    StaticResource("COLOR_BACKGROUND_DT_POP"));

                var tapGestureRecognizer = new TapGestureRecognizer();
                // The recognizer sits on the card, so a tap on any of the card's children reaches
                // this command.
                tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, nameof(RecipeViewModel.OnViewPreviewClickCommand));
                card.GestureRecognizers.Add(tapGestureRecognizer);

                var absoluteLayout = new AbsoluteLayout();

                var badgeLayout = new StackLayout();
                badgeLayout.Margin = (Thickness)StaticResource("THICKNESS_MARGIN_LARGE_HORIZONTAL");
                // With all flags proportional, a width and height of 1 make the badge column fill
                // the card. The x and y of 1 then add no offset: for an 80-wide card, (80 - 80) *
                // 1 = 0. End alignment pushes the column's icons to the right edge.
                AbsoluteLayout.SetLayoutBounds(badgeLayout, new Rectangle(1, 1, 1, 1));
                AbsoluteLayout.SetLayoutFlags(badgeLayout, AbsoluteLayoutFlags.All);
                badgeLayout.HorizontalOptions = LayoutOptions.End;
                badgeLayout.Orientation = StackOrientation.Vertical;

                var bookmarkLayout = new StackLayout();
                bookmarkLayout.VerticalOptions = LayoutOptions.Start;
                bookmarkLayout.HorizontalOptions = LayoutOptions.Center;
                bookmarkLayout.SetBinding(VisualElement.IsVisibleProperty, nameof(RecipeViewModel.IsBookmarked));
                bookmarkLayout.WidthRequest = (double)StaticResource("DOUBLE_SIZE_ICON_SMALL");
                bookmarkLayout.Orientation = StackOrientation.Horizontal;

                var bookmarkImage = new Image();
                bookmarkImage.HeightRequest = (double)StaticResource("DOUBLE_SIZE_ICON_SMALL");
                bookmarkImage.WidthRequest = (double)StaticResource("DOUBLE_SIZE_ICON_SMALL");
                bookmarkImage.HorizontalOptions = LayoutOptions.CenterAndExpand;
                bookmarkImage.SetBinding(Image.SourceProperty, nameof(RecipeViewModel.BookmarkImageList));
                bookmarkLayout.Children.Add(bookmarkImage);
                badgeLayout.Children.Add(bookmarkLayout);

                var bookmarkSpacer = new BoxView();
                bookmarkSpacer.HeightRequest = 1d;
                bookmarkSpacer.Margin = (Thickness)StaticResource("THICKNESS_MARGIN_LARGE_VERTICAL");
                // Uses the inverse of the bookmark icon's condition, so exactly one of the icon
                // and this spacer is shown. This keeps a gap above the in-stock icon when the
                // recipe is not bookmarked.
                bookmarkSpacer.SetBinding(VisualElement.IsVisibleProperty,
                    new Binding(nameof(RecipeViewModel.IsBookmarked), converter: new InverseBoolConverter()));
                badgeLayout.Children.Add(bookmarkSpacer);

                var inStockLayout = new StackLayout();
                inStockLayout.VerticalOptions = LayoutOptions.Start;
                inStockLayout.HorizontalOptions = LayoutOptions.Center;
                inStockLayout.Orientation = StackOrientation.Horizontal;

                var inStockImage = new Image();
                inStockImage.HorizontalOptions = LayoutOptions.CenterAndExpand;
                inStockImage.HeightRequest = (double)StaticResource("DOUBLE_SIZE_ICON_XXSMALL");
                inStockImage.WidthRequest = (double)StaticResource("DOUBLE_SIZE_ICON_XXSMALL");
                inStockImage.SetBinding(Image.SourceProperty, nameof(RecipeViewModel.InStockImage));
                inStockLayout.Children.Add(inStockImage);
                badgeLayout.Children.Add(inStockLayout);
                absoluteLayout.Children.Add(badgeLayout);

                var drinkLayout = new StackLayout();
                // Also fills the card. Because it is added after the badge column, it is drawn
                // above it.
                AbsoluteLayout.SetLayoutBounds(drinkLayout, new Rectangle(0.5, 0.5, 1, 1));
                AbsoluteLayout.SetLayoutFlags(drinkLayout, AbsoluteLayoutFlags.All);
                drinkLayout.Margin = (Thickness)StaticResource("THICKNESS_MARGIN_SMALL_HORIZONTAL");
                drinkLayout.VerticalOptions = LayoutOptions.Center;

                var drinkImage = new Image();
                drinkImage.HeightRequest = (double)StaticResource("DOUBLE_SIZE_ICON_XLARGE");
                drinkImage.WidthRequest = (double)StaticResource("DOUBLE_SIZE_ICON_XLARGE");
                drinkImage.SetBinding(Image.SourceProperty, nameof(RecipeViewModel.DrinkImage));
                drinkLayout.Children.Add(drinkImage);

                var nameLabel = new Label();
                nameLabel.FontSize = (double)StaticResource("DOUBLE_SIZE_TEXT_XSMALL");
                nameLabel.HorizontalTextAlignment = TextAlignment.Center;
                // White in both themes, so the name stays readable on the fixed card background.
                nameLabel.SetOnAppTheme<object>(Label.TextColorProperty,
                    StaticResource("COLOR_WHITE"),
                    StaticResource("COLOR_WHITE"));
                nameLabel.SetBinding(Label.TextProperty, nameof(RecipeViewModel.Name));
                drinkLayout.Children.Add(nameLabel);
                absoluteLayout.Children.Add(drinkLayout);

                card.Content = absoluteLayout;
                stackLayout.Children.Add(card);
                // Returns the outer row as the item's root element.
                return stackLayout;
            }
        }
    }
}
