/*
 * Builds in code the view for one ingredient row: a two-column grid with a rounded pill on the
 * left, showing an ingredient's text and colors, and a trash icon on the right that follows the
 * app theme. Each column has a tap gesture bound to a command on the row's binding context, so the
 * row view holds no logic of its own. Margins, sizes, corner radius and border thickness come from
 * the application-wide resources through FindResource, so those keys must be loaded before the
 * template is built.
 */
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;

namespace BarBack.Resource.DataTemplate
{
    public partial class CustomDataTemplates : ResourceDictionary
    {
        private sealed partial class IngredientEntryTemplateLoader
        {
            internal object LoadDataTemplate()
            {
                var grid = new Grid();
                // Star widths split the row 9:1, so the pill gets 90% of the width and the icon
                // 10%.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(9, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

                var ingredientLayout = new StackLayout();
                Grid.SetColumn(ingredientLayout, 0);
                var ingredientTap = new TapGestureRecognizer();
                // This binds against the row's own binding context, so the item object must expose
                // this command.
                ingredientTap.SetBinding(TapGestureRecognizer.CommandProperty, "OnIngredientClickCommand");
                ingredientLayout.GestureRecognizers.Add(ingredientTap);

                var pillLayout = new StackLayout();
                // Rebinds only the pill subtree to SelectedIngredient, so Text, TextColor,
                // BackgroundColor and BorderColor below resolve on that object, not on the row
                // item.
                pillLayout.SetBinding(BindableObject.BindingContextProperty, "SelectedIngredient");

                var pill = new PancakeView
                {
                    Margin = FindResource<Thickness>("THICKNESS_MARGIN_SMALL"),
                    Padding = FindResource<Thickness>("THICKNESS_MARGIN_SMALL"),
                    CornerRadius = FindResource<CornerRadius>("CORNERRADIUS_PILL")
                };
                pill.SetBinding(VisualElement.BackgroundColorProperty, "BackgroundColor");

                var pillBorder = new Border();
                pillBorder.SetBinding(Border.ColorProperty, "BorderColor");
                pillBorder.Thickness = FindResource<int>("INT_SIZE_PILL_THICKNESS");
                pill.Border = pillBorder;

                var ingredientLabel = new Label
                {
                    Margin = FindResource<Thickness>("THICKNESS_MARGIN_SMALL"),
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HorizontalTextAlignment = TextAlignment.Center,
                    FontFamily = "Nunito"
                };
                ingredientLabel.SetBinding(Label.TextProperty, "Text");
                ingredientLabel.SetBinding(Label.TextColorProperty, "TextColor");
                ingredientLabel.FontSize = FindResource<double>("DOUBLE_SIZE_TEXT_SMALL");

                pill.Content = ingredientLabel;
                pillLayout.Children.Add(pill);
                ingredientLayout.Children.Add(pillLayout);
                grid.Children.Add(ingredientLayout);

                var deleteImage = new Image();
                Grid.SetColumn(deleteImage, 1);
                deleteImage.Margin = FindResource<Thickness>("THICKNESS_MARGIN_LARGE_HORIZONTAL");
                deleteImage.WidthRequest = FindResource<double>("DOUBLE_SIZE_ICON_XXSMALL");
                deleteImage.HeightRequest = FindResource<double>("DOUBLE_SIZE_ICON_XXSMALL");
                deleteImage.VerticalOptions = LayoutOptions.FillAndExpand;
                deleteImage.HorizontalOptions = LayoutOptions.EndAndExpand;
                // The first source is used in the light theme and the second in the dark theme.
                deleteImage.SetOnAppTheme<ImageSource>(Image.SourceProperty, "ic_trash_lt.png", "ic_trash_dt.png");

                var deleteTap = new TapGestureRecognizer();
                // The image sits outside pillLayout, so like the ingredient tap this binds against
                // the row item.
                deleteTap.SetBinding(TapGestureRecognizer.CommandProperty, "OnDeleteClickCommand");
                deleteImage.GestureRecognizers.Add(deleteTap);
                grid.Children.Add(deleteImage);

                // Each call returns a new grid, so every row gets its own view instances.
                return grid;
            }

            private static T FindResource<T>(string key)
            {
                // This is an unboxing cast, so the stored value must be exactly T, and a missing
                // key or a value of another type throws here while the template is being built.
                return (T)Application.Current.Resources[key];
            }
        }
    }
}
