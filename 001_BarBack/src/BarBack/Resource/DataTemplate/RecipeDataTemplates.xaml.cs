/*
 * Builds the visual tree for one recipe list entry in code, with bindings to RecipeViewModel
 * properties. Sizes, margins and colours come by key through FindResource, which checks this
 * dictionary before the application's resources. The entry is a card holding a horizontal row:
 * drink image and name labels on the left, a ribbon image on the right.
 */
using BarBack.Page.Recipe;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Xaml;
namespace BarBack.Resource.DataTemplate
{
    public partial class RecipeDataTemplates : ResourceDictionary
    {
        /// <summary>
        /// Local entries take precedence, so this dictionary can override an application-wide value
        /// under the same key.
        /// </summary>
        private object FindResource(string key)
        {
            if (TryGetValue(key, out var value))
                return value;
            // If neither dictionary has the key, the application indexer fails here instead of
            // returning null.
            return Application.Current.Resources[key];
        }

        /// <summary>
        /// Every binding path is relative to the view's BindingContext, so the item renders data
        /// only when that context exposes these RecipeViewModel property names.
        /// </summary>
        private View CreateRecipeListItem()
        {
            var item = new StackLayout
            {
                Margin = (Thickness)FindResource("THICKNESS_MARGIN_RECIPE_LIST_ITEMS")
            };
            // The row setting takes effect only if the item's parent is a Grid.
            Grid.SetRow(item, 0);
            // Hiding the whole item through IsVisible lets the list filter entries without
            // removing them from the source.
            item.SetBinding(VisualElement.IsVisibleProperty, nameof(RecipeViewModel.IsVisible));

            var card = new PancakeView
            {
                Margin = (Thickness)FindResource("THICKNESS_MARGIN_SMALL"),
                Padding = new Thickness(0),
                CornerRadius = (CornerRadius)FindResource("CORNERRADIUS_LIST")
            };
            var cardBackground = (Color)FindResource("COLOR_BACKGROUND_DT_POP");
            // Passing the same colour for light and dark themes keeps the card background fixed
            // across theme changes.
            card.SetAppThemeColor(VisualElement.BackgroundColorProperty, cardBackground, cardBackground);

            var row = new StackLayout
            {
                Orientation = StackOrientation.Horizontal
            };

            // StartAndExpand makes this block take the row's spare width, which pushes the ribbon
            // holder to the right edge.
            var drinkInfo = new StackLayout
            {
                Margin = (Thickness)FindResource("THICKNESS_MARGIN_MEDIUM_HORIZONTAL"),
                Padding = (Thickness)FindResource("THICKNESS_MARGIN_SMALL"),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Orientation = StackOrientation.Horizontal
            };

            var drinkImage = new Image
            {
                Margin = (Thickness)FindResource("THICKNESS_MARGIN_SMALL"),
                HeightRequest = (double)FindResource("DOUBLE_SIZE_ICON_MEDIUM"),
                WidthRequest = (double)FindResource("DOUBLE_SIZE_ICON_MEDIUM")
            };
            drinkImage.SetBinding(Image.SourceProperty, nameof(RecipeViewModel.DrinkImage));
            drinkInfo.Children.Add(drinkImage);

            var names = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center
            };

            // The name label and the alternative name label share this colour.
            var textColor = (Color)FindResource("COLOR_WHITE");

            var nameLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                FontSize = (double)FindResource("DOUBLE_SIZE_TEXT_SMALL")
            };
            nameLabel.SetBinding(Label.TextProperty, nameof(RecipeViewModel.Name));
            nameLabel.SetAppThemeColor(Label.TextColorProperty, textColor, textColor);
            names.Children.Add(nameLabel);

            var altNameLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                FontSize = (double)FindResource("DOUBLE_SIZE_TEXT_XSMALL"),
                FontFamily = "Nunito-Italic"
            };
            // The alternative name line shows only when HasAltName is true, so an empty
            // alternative name leaves no blank line.
            altNameLabel.SetBinding(VisualElement.IsVisibleProperty, nameof(RecipeViewModel.HasAltName));
            altNameLabel.SetBinding(Label.TextProperty, nameof(RecipeViewModel.AltName));
            altNameLabel.SetAppThemeColor(Label.TextColorProperty, textColor, textColor);
            names.Children.Add(altNameLabel);

            drinkInfo.Children.Add(names);
            row.Children.Add(drinkInfo);

            // The fixed height request bounds the aspect-fitted ribbon image, which scales to fit
            // inside it.
            var ribbonHolder = new StackLayout
            {
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.End,
                HeightRequest = (double)FindResource("DOUBLE_SIZE_RECIPE_LIST_HEIGHT"),
                Orientation = StackOrientation.Horizontal
            };

            var ribbon = new Image
            {
                Aspect = Aspect.AspectFit,
                HorizontalOptions = LayoutOptions.End
            };
            ribbon.SetBinding(Image.SourceProperty, nameof(RecipeViewModel.DrinkPackRibbon));
            ribbonHolder.Children.Add(ribbon);

            row.Children.Add(ribbonHolder);
            // The card holds a single child, so the row with both halves becomes its content.
            card.Content = row;
            item.Children.Add(card);
            return item;
        }
    }
}
