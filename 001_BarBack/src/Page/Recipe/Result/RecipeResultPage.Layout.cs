/*
 * Builds the results page in code by loading recipe templates, then laying out a bound top-recipe
 * card and a single-selection list of other recipes.
 */
using System;
using System.Reflection;
using Xamarin.Forms;

namespace BarBack.Page.Recipe.Result
{
    public partial class RecipeResultPage : ContentPage
    {
        private T FindResource<T>(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return (T)value;
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return (T)value;
            // A missing key yields the type's default, such as a zero Thickness or a null Style.
            return default(T);
        }

        private void InitializeComponent()
        {
            var resources = new ResourceDictionary();
            resources.SetAndLoadSource(
                new Uri("../../../Resource/DataTemplate/RecipeDataTemplates.xaml;assembly=BarBack", UriKind.RelativeOrAbsolute),
                "Resource/DataTemplate/RecipeDataTemplates.xaml",
                typeof(RecipeResultPage).GetTypeInfo().Assembly,
                null);
            Resources = resources;

            Title = "Recommendations";

            var rootLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            var topDivider = new BoxView
            {
                Margin = FindResource<Thickness>("THICKNESS_MARGIN_MEDIUM"),
                HeightRequest = 1d
            };
            rootLayout.Children.Add(topDivider);

            var topSection = new StackLayout
            {
                Margin = FindResource<Thickness>("THICKNESS_MARGIN_XXLARGE_HORIZONTAL"),
                VerticalOptions = LayoutOptions.StartAndExpand
            };

            var topContent = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            var topHeader = new StackLayout
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Orientation = StackOrientation.Vertical
            };
            topHeader.Children.Add(new Label
            {
                Style = FindResource<Style>("LABEL_TITLE"),
                Text = "Top"
            });
            topHeader.Children.Add(new Label
            {
                Style = FindResource<Style>("LABEL_DESCRIPTION"),
                Text = "The cocktail that best matches your responses"
            });
            topContent.Children.Add(topHeader);

            topContent.Children.Add(new BoxView
            {
                Margin = FindResource<Thickness>("THICKNESS_MARGIN_SMALL"),
                HeightRequest = 1d
            });

            var topCardHolder = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            var topTap = new TapGestureRecognizer();
            topTap.SetBinding(TapGestureRecognizer.CommandProperty, "OnTopResultClickCommand");
            topCardHolder.GestureRecognizers.Add(topTap);

            var topCard = new Xamarin.Forms.PancakeView.PancakeView
            {
                Margin = FindResource<Thickness>("THICKNESS_MARGIN_SMALL"),
                Padding = new Thickness(0d),
                CornerRadius = FindResource<CornerRadius>("CORNERRADIUS_CARD"),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            topCard.SetOnAppTheme(VisualElement.BackgroundColorProperty,
                FindResource<Color>("COLOR_BACKGROUND_DT_POP"),
                FindResource<Color>("COLOR_BACKGROUND_DT_POP"));

            var cardRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal
            };

            var drinkImageHolder = new StackLayout
            {
                Margin = FindResource<Thickness>("THICKNESS_MARGIN_LARGE"),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.Start
            };
            var drinkImage = new Image
            {
                HeightRequest = FindResource<double>("DOUBLE_SIZE_IMAGE_XXSMALL"),
                WidthRequest = FindResource<double>("DOUBLE_SIZE_IMAGE_XXSMALL"),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.Start
            };
            drinkImage.SetBinding(Image.SourceProperty, "TopRecipeDrinkImage");
            drinkImageHolder.Children.Add(drinkImage);
            cardRow.Children.Add(drinkImageHolder);

            var detailsHolder = new StackLayout
            {
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            var details = new StackLayout
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Spacing = 3d
            };

            var names = new StackLayout();
            var nameLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                FontSize = FindResource<double>("DOUBLE_SIZE_TEXT_MEDIUM"),
                FontFamily = "Nunito-Bold"
            };
            nameLabel.SetOnAppTheme(Label.TextColorProperty,
                FindResource<Color>("COLOR_WHITE"),
                FindResource<Color>("COLOR_WHITE"));
            nameLabel.SetBinding(Label.TextProperty, "TopRecipeName");
            names.Children.Add(nameLabel);

            var altNameLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                FontSize = FindResource<double>("DOUBLE_SIZE_TEXT_XSMALL"),
                FontFamily = "Nunito-Italic"
            };
            altNameLabel.SetBinding(VisualElement.IsVisibleProperty, "TopRecipeHasAltName");
            altNameLabel.SetOnAppTheme(Label.TextColorProperty,
                FindResource<Color>("COLOR_WHITE"),
                FindResource<Color>("COLOR_WHITE"));
            altNameLabel.SetBinding(Label.TextProperty, "TopRecipeAltName");
            names.Children.Add(altNameLabel);
            details.Children.Add(names);

            var infoRows = new StackLayout();

            var packRow = new StackLayout
            {
                Spacing = 5d,
                Orientation = StackOrientation.Horizontal
            };
            var packLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                FontSize = FindResource<double>("DOUBLE_SIZE_TEXT_SMALL")
            };
            packLabel.SetOnAppTheme(Label.TextColorProperty,
                FindResource<Color>("COLOR_WHITE"),
                FindResource<Color>("COLOR_WHITE"));
            packLabel.SetBinding(Label.TextProperty, "TopRecipeDrinkPackName");
            packRow.Children.Add(packLabel);

            var packIcon = new Image
            {
                Margin = FindResource<Thickness>("THICKNESS_MARGIN_SMALL"),
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = FindResource<double>("DOUBLE_SIZE_ICON_XSMALL"),
                HeightRequest = FindResource<double>("DOUBLE_SIZE_ICON_XSMALL")
            };
            packIcon.SetBinding(Image.SourceProperty, "TopRecipeDrinkPackIcon");
            packRow.Children.Add(packIcon);
            infoRows.Children.Add(packRow);

            var stockRow = new StackLayout
            {
                Spacing = 5d,
                Orientation = StackOrientation.Horizontal
            };
            stockRow.SetBinding(VisualElement.IsVisibleProperty, "TopRecipeInStock");
            var stockLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                FontSize = FindResource<double>("DOUBLE_SIZE_TEXT_SMALL")
            };
            stockLabel.SetOnAppTheme(Label.TextColorProperty,
                FindResource<Color>("COLOR_WHITE"),
                FindResource<Color>("COLOR_WHITE"));
            stockLabel.Text = "In Stock";
            stockRow.Children.Add(stockLabel);

            var stockIcon = new Image
            {
                Margin = FindResource<Thickness>("THICKNESS_MARGIN_SMALL"),
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = FindResource<double>("DOUBLE_SIZE_ICON_XSMALL"),
                HeightRequest = FindResource<double>("DOUBLE_SIZE_ICON_XSMALL")
            };
            stockIcon.SetBinding(Image.SourceProperty, "TopRecipeInStockImage");
            stockRow.Children.Add(stockIcon);
            infoRows.Children.Add(stockRow);

            details.Children.Add(infoRows);
            detailsHolder.Children.Add(details);
            cardRow.Children.Add(detailsHolder);

            var bookmarkHolder = new StackLayout
            {
                Margin = FindResource<Thickness>("THICKNESS_MARGIN_RECIPE_BOOKMARK"),
                HorizontalOptions = LayoutOptions.End
            };
            var bookmarkImage = new Image
            {
                WidthRequest = FindResource<double>("DOUBLE_SIZE_ICON_MEDIUM"),
                HeightRequest = FindResource<double>("DOUBLE_SIZE_ICON_MEDIUM")
            };
            bookmarkImage.SetBinding(Image.SourceProperty, "TopRecipeBookmarkImage");
            bookmarkHolder.Children.Add(bookmarkImage);
            cardRow.Children.Add(bookmarkHolder);

            topCard.Content = cardRow;
            topCardHolder.Children.Add(topCard);
            topContent.Children.Add(topCardHolder);
            topSection.Children.Add(topContent);

            topSection.Children.Add(new BoxView
            {
                Style = FindResource<Style>("BOXVIEW_SPACER")
            });
            rootLayout.Children.Add(topSection);

            var otherSection = new StackLayout
            {
                Margin = FindResource<Thickness>("THICKNESS_MARGIN_XXLARGE_HORIZONTAL"),
                VerticalOptions = LayoutOptions.StartAndExpand
            };

            var otherHeader = new StackLayout
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Orientation = StackOrientation.Vertical
            };
            otherHeader.Children.Add(new Label
            {
                Style = FindResource<Style>("LABEL_TITLE"),
                Text = "Other"
            });
            otherHeader.Children.Add(new Label
            {
                Style = FindResource<Style>("LABEL_DESCRIPTION"),
                Text = "More options you may enjoy"
            });
            otherSection.Children.Add(otherHeader);

            otherSection.Children.Add(new BoxView
            {
                Margin = FindResource<Thickness>("THICKNESS_MARGIN_SMALL"),
                HeightRequest = 1d
            });

            var recipeCollectionView = new CollectionView
            {
                StyleId = "RecipeCollectionView",
                SelectionMode = SelectionMode.Single
            };
            recipeCollectionView.SelectionChanged += OnSelectOther;
            recipeCollectionView.ItemTemplate = FindResource<DataTemplate>("DATA_TEMPLATE_RECIPE_LIST");
            recipeCollectionView.SetBinding(ItemsView.ItemsSourceProperty, "Recipes");
            RecipeCollectionView = recipeCollectionView;
            otherSection.Children.Add(recipeCollectionView);

            rootLayout.Children.Add(otherSection);

            Content = rootLayout;
        }
    }
}
