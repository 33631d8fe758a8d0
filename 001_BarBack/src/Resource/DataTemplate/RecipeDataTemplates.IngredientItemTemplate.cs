/*
 * Builds the controls for one ingredient row in code: a horizontal header with a name label, an
 * optional italic quantity label and an optional in-stock icon, stacked above an optional subtext
 * label. Each text, image and visibility property is bound by path to the row's binding context.
 * Font and icon sizes come from FindResource, which searches the parent values in order, then the
 * owning dictionary, then the application's resources, and throws if no source has the key.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace BarBack.Resource.DataTemplate {
    public partial class RecipeDataTemplates : ResourceDictionary {

        private sealed class IngredientItemTemplate {
            /// <summary>
            /// Searched first, in array order, by FindResource; when null the lookup goes straight
            /// to root.
            /// </summary>
            internal object[] parentValues;
            internal RecipeDataTemplates root;

            public IngredientItemTemplate() {
            }

            /// <summary>
            /// Returns a fresh layout on each call, so every row gets its own controls. A missing
            /// key throws KeyNotFoundException here, and a non-double resource value fails the
            /// cast.
            /// </summary>
            internal object LoadDataTemplate() {
                var nameLabel = new Label {
                    VerticalOptions = LayoutOptions.Center,
                    FontSize = (double)FindResource("DOUBLE_SIZE_TEXT_SMALL")
                };
                nameLabel.SetBinding(Label.TextProperty, "Text");

                var quantityLabel = new Label {
                    VerticalOptions = LayoutOptions.Center,
                    FontSize = (double)FindResource("DOUBLE_SIZE_TEXT_SMALL"),
                    FontFamily = "Nunito-Italic"
                };
                // HasQuantity hides the label without clearing its Text binding, so an empty
                // quantity leaves no gap beyond the 5.0 spacing.
                quantityLabel.SetBinding(VisualElement.IsVisibleProperty, "HasQuantity");
                quantityLabel.SetBinding(Label.TextProperty, "Quantity");

                var inStockImage = new Image {
                    HeightRequest = (double)FindResource("DOUBLE_SIZE_ICON_XSMALL"),
                    WidthRequest = (double)FindResource("DOUBLE_SIZE_ICON_XSMALL"),
                    VerticalOptions = LayoutOptions.Center
                };
                inStockImage.SetBinding(VisualElement.IsVisibleProperty, "ShowInStockImage");
                inStockImage.SetBinding(Image.SourceProperty, "InStockImage");

                var headerLayout = new StackLayout {
                    Spacing = 5.0,
                    Orientation = StackOrientation.Horizontal
                };
                headerLayout.Children.Add(nameLabel);
                headerLayout.Children.Add(quantityLabel);
                headerLayout.Children.Add(inStockImage);

                var subtextLabel = new Label {
                    VerticalOptions = LayoutOptions.Center,
                    FontSize = (double)FindResource("DOUBLE_SIZE_TEXT_XSMALL")
                };
                subtextLabel.SetBinding(VisualElement.IsVisibleProperty, "HasSubtext");
                subtextLabel.SetBinding(Label.TextProperty, "Subtext");

                var itemLayout = new StackLayout();
                itemLayout.Children.Add(headerLayout);
                itemLayout.Children.Add(subtextLabel);
                return itemLayout;
            }

            /// <summary>
            /// The first hit wins, so an earlier parent shadows later parents, root and the
            /// application. A parent that is both a ResourceDictionary and a VisualElement is
            /// checked as a dictionary first.
            /// </summary>
            private object FindResource(string key) {
                object value;
                if (parentValues != null) {
                    foreach (var parent in parentValues) {
                        if (parent is ResourceDictionary dictionary && dictionary.TryGetValue(key, out value))
                            return value;
                        if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out value))
                            return value;
                    }
                }
                if (root != null && root.TryGetValue(key, out value))
                    return value;
                if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                    return value;
                throw new KeyNotFoundException("StaticResource not found for key " + key);
            }
        }

        private sealed partial class RecipeListItemTemplate {
            /// <summary>
            /// Holds the same lookup inputs as the ingredient template.
            /// </summary>
            internal object[] parentValues;
            internal RecipeDataTemplates root;

            public RecipeListItemTemplate() {
            }
        }
    }
}
