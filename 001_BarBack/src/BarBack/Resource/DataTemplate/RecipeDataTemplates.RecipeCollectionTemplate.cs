/*
 * Builds the item template for a recipe collection: each item is a card with three equal-width
 * drink images above a bold title. Every view property is bound by name to a
 * RecipeCollectionViewModel member on the item's binding context. A transparent spacer above the
 * card, shown only for the first item, gives the list a top margin. Tapping the card runs the
 * bound OnClickCommand.
 */
using BarBack.Page.Recipe;
using Xamarin.Forms;

namespace BarBack.Resource.DataTemplate
{
    public partial class RecipeDataTemplates : ResourceDictionary
    {
        /// <summary>
        /// Each read of this property returns a new DataTemplate, and the lambda builds a separate
        /// view tree for each item.
        /// </summary>
        public static Xamarin.Forms.DataTemplate RecipeCollectionTemplate => new Xamarin.Forms.DataTemplate(() =>
        {
            var topSpacer = new BoxView { HeightRequest = 10, Color = Color.Transparent };
            // When IsFirstInList is false the spacer is hidden, so only the first card gets the
            // extra 10 units above it.
            topSpacer.SetBinding(VisualElement.IsVisibleProperty, nameof(RecipeCollectionViewModel.IsFirstInList));

            var tapGesture = new TapGestureRecognizer();
            tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, nameof(RecipeCollectionViewModel.OnClickCommand));

            var drinkImage1 = new Image { Aspect = Aspect.AspectFill };
            drinkImage1.SetBinding(Image.SourceProperty, nameof(RecipeCollectionViewModel.DrinkImage1));

            var drinkImage2 = new Image { Aspect = Aspect.AspectFill };
            drinkImage2.SetBinding(Image.SourceProperty, nameof(RecipeCollectionViewModel.DrinkImage2));

            var drinkImage0 = new Image { Aspect = Aspect.AspectFill };
            drinkImage0.SetBinding(Image.SourceProperty, nameof(RecipeCollectionViewModel.DrinkImage0));

            var titleLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                VerticalTextAlignment = TextAlignment.Center,
                Padding = new Thickness(10, 8)
            };
            titleLabel.SetBinding(Label.TextProperty, nameof(RecipeCollectionViewModel.Title));

            var imageGrid = new Grid
            {
                ColumnSpacing = 2,
                HeightRequest = 120,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };
            // The images go into columns 0, 1 and 2 in the order DrinkImage0, 1 and 2. AspectFill
            // crops each one to fill its column at the grid's 120-unit height.
            imageGrid.Children.Add(drinkImage0, 0, 0);
            imageGrid.Children.Add(drinkImage1, 1, 0);
            imageGrid.Children.Add(drinkImage2, 2, 0);

            // Zero padding with IsClippedToBounds lets the images reach the edge and be cut to the
            // 8-unit rounded corners.
            var card = new Frame
            {
                Padding = 0,
                CornerRadius = 8,
                HasShadow = false,
                IsClippedToBounds = true,
                Content = new StackLayout
                {
                    Spacing = 0,
                    Children = { imageGrid, titleLabel }
                }
            };
            // The tap gesture sits on the whole frame, so a tap on any image or on the title runs
            // the command.
            card.GestureRecognizers.Add(tapGesture);

            // The padding leaves 10 units to the left, right and bottom of every card, so adjacent
            // cards are separated by that bottom gap.
            return new StackLayout
            {
                Spacing = 0,
                Padding = new Thickness(10, 0, 10, 10),
                Children = { topSpacer, card }
            };
        });
    }
}
