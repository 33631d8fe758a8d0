/*
 * Builds the visual tree for one recipe row: an outer vertical stack holds a rounded card, and the
 * card holds a tappable horizontal row. The row has the drink image with its name, alternate-name
 * and missing-components labels on the left, and a strip with ribbon, bookmark and in-stock images
 * on the right. All content and visibility is bound by property name to the row's binding context.
 * Sizes, margins and colours come from FindResource, which searches parentValues in order and then
 * falls back to the application's resources.
 */
namespace BarBack.Resource.DataTemplate {
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    
    
    public partial class RecipeDataTemplates : ResourceDictionary {
        
        private sealed partial class RecipeListItemTemplate {
            
            /// <summary>
            /// Each call creates a new set of controls, so rows never share instances. The bindings
            /// name paths but no source, so they resolve against whatever binding context the
            /// returned layout is given. The result is typed as object but is always the outer
            /// StackLayout.
            /// </summary>
            internal object LoadDataTemplate() {
                StackLayout itemLayout = new StackLayout();
                // Grid.Row is an attached property, so setting it to 0 only has an effect when the
                // layout is placed inside a Grid.
                itemLayout.SetValue(Grid.RowProperty, 0);
                // Lets each item hide its entire row, card included, through its own IsVisible
                // value.
                itemLayout.SetBinding(VisualElement.IsVisibleProperty, "IsVisible");
                // FindResource returns object, so this cast throws InvalidCastException if the
                // resource under this key is not a Thickness.
                itemLayout.Margin = (Thickness)FindResource("THICKNESS_MARGIN_RECIPE_LIST_ITEMS");
                
                global::Xamarin.Forms.PancakeView.PancakeView card = new global::Xamarin.Forms.PancakeView.PancakeView();
                card.Margin = (Thickness)FindResource("THICKNESS_MARGIN_SMALL");
                card.Padding = new Thickness(0d);
                card.CornerRadius = (CornerRadius)FindResource("CORNERRADIUS_LIST");
                // The same key is passed for both light and dark themes, so the card colour stays
                // the same when the theme changes.
                card.SetOnAppTheme(VisualElement.BackgroundColorProperty, FindResource("COLOR_BACKGROUND_DT_POP"), FindResource("COLOR_BACKGROUND_DT_POP"));
                
                StackLayout rowLayout = new StackLayout();
                rowLayout.Orientation = StackOrientation.Horizontal;
                // The recognizer is attached to the whole row rather than to one child, so a tap
                // on the image, the text or the icons all runs the bound command.
                TapGestureRecognizer previewTap = new TapGestureRecognizer();
                previewTap.SetBinding(TapGestureRecognizer.CommandProperty, "OnViewPreviewClickCommand");
                rowLayout.GestureRecognizers.Add(previewTap);
                
                StackLayout drinkLayout = new StackLayout();
                drinkLayout.Margin = (Thickness)FindResource("THICKNESS_MARGIN_MEDIUM_HORIZONTAL");
                drinkLayout.Padding = (Thickness)FindResource("THICKNESS_MARGIN_SMALL");
                drinkLayout.VerticalOptions = LayoutOptions.Center;
                // StartAndExpand makes this block take the leftover horizontal space, which pushes
                // iconLayout to the right edge of the card.
                drinkLayout.HorizontalOptions = LayoutOptions.StartAndExpand;
                drinkLayout.Orientation = StackOrientation.Horizontal;
                
                Image drinkImage = new Image();
                drinkImage.Margin = (Thickness)FindResource("THICKNESS_MARGIN_SMALL");
                drinkImage.HeightRequest = (double)FindResource("DOUBLE_SIZE_ICON_MEDIUM");
                drinkImage.WidthRequest = (double)FindResource("DOUBLE_SIZE_ICON_MEDIUM");
                drinkImage.SetBinding(Image.SourceProperty, "DrinkImage");
                drinkLayout.Children.Add(drinkImage);
                
                StackLayout textLayout = new StackLayout();
                textLayout.VerticalOptions = LayoutOptions.Center;
                
                Label nameLabel = new Label();
                nameLabel.VerticalOptions = LayoutOptions.Center;
                nameLabel.SetBinding(Label.TextProperty, "Name");
                nameLabel.FontSize = (double)FindResource("DOUBLE_SIZE_TEXT_SMALL");
                nameLabel.SetOnAppTheme(Label.TextColorProperty, FindResource("COLOR_WHITE"), FindResource("COLOR_WHITE"));
                textLayout.Children.Add(nameLabel);
                
                Label altNameLabel = new Label();
                altNameLabel.VerticalOptions = LayoutOptions.Center;
                // The text is bound even when it is hidden; HasAltName alone decides whether the
                // label takes up space.
                altNameLabel.SetBinding(VisualElement.IsVisibleProperty, "HasAltName");
                altNameLabel.SetBinding(Label.TextProperty, "AltName");
                altNameLabel.FontSize = (double)FindResource("DOUBLE_SIZE_TEXT_XSMALL");
                altNameLabel.SetOnAppTheme(Label.TextColorProperty, FindResource("COLOR_WHITE"), FindResource("COLOR_WHITE"));
                textLayout.Children.Add(altNameLabel);
                
                Label missingLabel = new Label();
                missingLabel.VerticalOptions = LayoutOptions.Center;
                // This label shows only when the item reports that it has missing components or
                // substitutions.
                missingLabel.SetBinding(VisualElement.IsVisibleProperty, "HasMissingComponentsAndSubstitutionsLabel");
                missingLabel.SetBinding(Label.TextProperty, "MissingComponentsAndSubstitutionsLabel");
                missingLabel.FontSize = (double)FindResource("DOUBLE_SIZE_TEXT_XSMALL");
                missingLabel.SetOnAppTheme(Label.TextColorProperty, FindResource("COLOR_WHITE"), FindResource("COLOR_WHITE"));
                // The family is given by name, so it must match a font the app registers or the
                // platform falls back to its default.
                missingLabel.FontFamily = "Nunito-Italic";
                textLayout.Children.Add(missingLabel);
                
                drinkLayout.Children.Add(textLayout);
                rowLayout.Children.Add(drinkLayout);
                
                StackLayout iconLayout = new StackLayout();
                iconLayout.VerticalOptions = LayoutOptions.Start;
                iconLayout.HorizontalOptions = LayoutOptions.End;
                // The fixed height limits the strip, so the AspectFit ribbon image scales to fit
                // within it.
                iconLayout.HeightRequest = (double)FindResource("DOUBLE_SIZE_RECIPE_LIST_HEIGHT");
                iconLayout.Orientation = StackOrientation.Horizontal;
                
                Image ribbonImage = new Image();
                ribbonImage.Aspect = Aspect.AspectFit;
                ribbonImage.HorizontalOptions = LayoutOptions.End;
                ribbonImage.SetBinding(Image.SourceProperty, "DrinkPackRibbon");
                iconLayout.Children.Add(ribbonImage);
                
                StackLayout bookmarkLayout = new StackLayout();
                bookmarkLayout.VerticalOptions = LayoutOptions.Start;
                bookmarkLayout.HorizontalOptions = LayoutOptions.EndAndExpand;
                // The fixed width keeps the bookmark column the same size whether or not an image
                // is bound.
                bookmarkLayout.WidthRequest = (double)FindResource("DOUBLE_SIZE_ICON_SMALL");
                bookmarkLayout.Orientation = StackOrientation.Horizontal;
                
                Image bookmarkImage = new Image();
                bookmarkImage.HeightRequest = (double)FindResource("DOUBLE_SIZE_ICON_SMALL");
                bookmarkImage.WidthRequest = (double)FindResource("DOUBLE_SIZE_ICON_SMALL");
                bookmarkImage.HorizontalOptions = LayoutOptions.CenterAndExpand;
                bookmarkImage.SetBinding(Image.SourceProperty, "BookmarkImageList");
                bookmarkLayout.Children.Add(bookmarkImage);
                iconLayout.Children.Add(bookmarkLayout);
                
                StackLayout inStockLayout = new StackLayout();
                // Margins are literal here: 5 on top and 7 on the right, which offsets the
                // in-stock icon from the card's corner.
                inStockLayout.Margin = new Thickness(0d, 5d, 7d, 0d);
                inStockLayout.VerticalOptions = LayoutOptions.Start;
                inStockLayout.HorizontalOptions = LayoutOptions.End;
                inStockLayout.HeightRequest = (double)FindResource("DOUBLE_SIZE_ICON_XSMALL");
                inStockLayout.WidthRequest = (double)FindResource("DOUBLE_SIZE_ICON_XSMALL");
                inStockLayout.Orientation = StackOrientation.Horizontal;
                
                Image inStockImage = new Image();
                inStockImage.HorizontalOptions = LayoutOptions.CenterAndExpand;
                inStockImage.SetBinding(Image.SourceProperty, "InStockImage");
                inStockLayout.Children.Add(inStockImage);
                iconLayout.Children.Add(inStockLayout);
                
                // Children are added left to right, so the text block always comes before the icon
                // strip in the row.
                rowLayout.Children.Add(iconLayout);
                card.Content = rowLayout;
                itemLayout.Children.Add(card);
                return itemLayout;
            }
            
            /// <summary>
            /// Returns the first match in parentValues order. For example, if a key exists in the
            /// second parent and also in the application, the second parent's value wins. With no
            /// parentValues, or no match, it reads Application.Current.Resources, whose indexer
            /// throws KeyNotFoundException for an unknown key.
            /// </summary>
            private object FindResource(string key) {
                if (parentValues != null) {
                    foreach (object parent in parentValues) {
                        // A parent that is a ResourceDictionary is searched directly, and a
                        // VisualElement is searched through its Resources. A parent of any other
                        // type gives null and is skipped.
                        ResourceDictionary resources = parent as ResourceDictionary ?? (parent as VisualElement)?.Resources;
                        object value;
                        if (resources != null && resources.TryGetValue(key, out value))
                            return value;
                    }
                }
                return Application.Current.Resources[key];
            }
        }
    }
}
