/*
 * Builds, in code, the visual tree for one ingredient-and-quantity row: a three-column grid
 * holding two pill-shaped labels and a trash icon. Each pill is a PancakeView with a Border, and
 * its colors and text are bound to a narrowed binding context (SelectedIngredient or
 * SelectedQuantity). The three tap recognizers bind click commands on the row's own binding
 * context. Margins, sizes and corner radii come from FindResource, which searches parentValues and
 * then the application resources, and throws when no key matches.
 */
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Xaml;


namespace BarBack.Resource.DataTemplate {
	public partial class CustomDataTemplates : ResourceDictionary {

		private sealed partial class IngredientQuantityEntryTemplateLoader {
			/// <summary>
			/// Searched in array order by FindResource; when null, only application resources are
			/// consulted.
			/// </summary>
			internal object[] parentValues;

			/// <summary>
			/// Creates a new grid and children on every call and returns the grid as object;
			/// nothing is cached between calls.
			/// </summary>
			internal object LoadDataTemplate () {
				var column = new ColumnDefinition ();
				var column1 = new ColumnDefinition ();
				var column2 = new ColumnDefinition ();
				var grid = new Grid ();
				// Star widths 6, 3 and 1 split the row into 10 shares, so a 300-unit row gives
				// columns of 180, 90 and 30.
				column.Width = new GridLength (6d, GridUnitType.Star);
				grid.ColumnDefinitions.Add (column);
				column1.Width = new GridLength (3d, GridUnitType.Star);
				grid.ColumnDefinitions.Add (column1);
				column2.Width = new GridLength (1d, GridUnitType.Star);
				grid.ColumnDefinitions.Add (column2);

				var ingredientQuantity = new StackLayout ();
				Grid.SetColumn (ingredientQuantity, 0);
				var tapGestureRecognizer = new TapGestureRecognizer ();
				// The recognizer sits on the outer StackLayout, so the command path resolves
				// against the row's context rather than SelectedIngredient.
				tapGestureRecognizer.SetBinding (TapGestureRecognizer.CommandProperty, "OnIngredientClickCommand");
				ingredientQuantity.GestureRecognizers.Add (tapGestureRecognizer);
				var ingredientInfo = new StackLayout ();
				// Narrows the context so the pill's BackgroundColor, BorderColor, Text and
				// TextColor bindings all read from the SelectedIngredient object.
				ingredientInfo.SetBinding (BindableObject.BindingContextProperty, "SelectedIngredient");
				var yummy = new PancakeView ();
				yummy.Margin = FindResource<Thickness> ("THICKNESS_MARGIN_SMALL");
				yummy.Padding = FindResource<Thickness> ("THICKNESS_MARGIN_SMALL");
				yummy.CornerRadius = FindResource<CornerRadius> ("CORNERRADIUS_PILL");
				yummy.SetBinding (VisualElement.BackgroundColorProperty, "BackgroundColor");
				// The border carries its own color binding and thickness and is attached through
				// PancakeView.BorderProperty, not as a child.
				var border = new Border ();
				border.SetBinding (Border.ColorProperty, "BorderColor");
				// The value is unboxed straight to int, so a resource stored as another numeric
				// type throws InvalidCastException.
				border.Thickness = FindResource<int> ("INT_SIZE_PILL_THICKNESS");
				yummy.SetValue (PancakeView.BorderProperty, border);
				var label1 = new Label ();
				label1.Margin = FindResource<Thickness> ("THICKNESS_MARGIN_SMALL");
				label1.VerticalOptions = LayoutOptions.Center;
				label1.HorizontalOptions = LayoutOptions.FillAndExpand;
				label1.SetBinding (Label.TextProperty, "Text");
				label1.HorizontalTextAlignment = TextAlignment.Center;
				label1.FontFamily = "Nunito";
				label1.SetBinding (Label.TextColorProperty, "TextColor");
				label1.FontSize = FindResource<double> ("DOUBLE_SIZE_TEXT_SMALL");
				yummy.Content = label1;
				ingredientInfo.Children.Add (yummy);
				ingredientQuantity.Children.Add (ingredientInfo);
				grid.Children.Add (ingredientQuantity);

				var quantityLabel = new StackLayout ();
				Grid.SetColumn (quantityLabel, 1);
				var tapGestureRecognizer1 = new TapGestureRecognizer ();
				tapGestureRecognizer1.SetBinding (TapGestureRecognizer.CommandProperty, "OnQuantityClickCommand");
				quantityLabel.GestureRecognizers.Add (tapGestureRecognizer1);
				var stackLayout = new StackLayout ();
				// Same pill layout as column 0, but every binding now reads from SelectedQuantity.
				stackLayout.SetBinding (BindableObject.BindingContextProperty, "SelectedQuantity");
				var yummy1 = new PancakeView ();
				yummy1.Margin = FindResource<Thickness> ("THICKNESS_MARGIN_SMALL");
				yummy1.Padding = FindResource<Thickness> ("THICKNESS_MARGIN_SMALL");
				yummy1.CornerRadius = FindResource<CornerRadius> ("CORNERRADIUS_PILL");
				yummy1.SetBinding (VisualElement.BackgroundColorProperty, "BackgroundColor");
				var border1 = new Border ();
				border1.SetBinding (Border.ColorProperty, "BorderColor");
				border1.Thickness = FindResource<int> ("INT_SIZE_PILL_THICKNESS");
				yummy1.SetValue (PancakeView.BorderProperty, border1);
				var label2 = new Label ();
				label2.Margin = FindResource<Thickness> ("THICKNESS_MARGIN_SMALL");
				label2.VerticalOptions = LayoutOptions.Center;
				label2.HorizontalOptions = LayoutOptions.FillAndExpand;
				label2.SetBinding (Label.TextProperty, "Text");
				label2.HorizontalTextAlignment = TextAlignment.Center;
				label2.FontFamily = "Nunito";
				label2.SetBinding (Label.TextColorProperty, "TextColor");
				label2.FontSize = FindResource<double> ("DOUBLE_SIZE_TEXT_SMALL");
				yummy1.Content = label2;
				stackLayout.Children.Add (yummy1);
				quantityLabel.Children.Add (stackLayout);
				grid.Children.Add (quantityLabel);

				var image = new Image ();
				Grid.SetColumn (image, 2);
				image.Margin = FindResource<Thickness> ("THICKNESS_MARGIN_LARGE_HORIZONTAL");
				image.WidthRequest = FindResource<double> ("DOUBLE_SIZE_ICON_XXSMALL");
				image.HeightRequest = FindResource<double> ("DOUBLE_SIZE_ICON_XXSMALL");
				image.VerticalOptions = LayoutOptions.FillAndExpand;
				image.HorizontalOptions = LayoutOptions.EndAndExpand;
				// Chooses the light or dark icon from the current app theme and switches it when
				// the theme changes.
				image.SetOnAppTheme<ImageSource> (Image.SourceProperty, "ic_trash_lt.png", "ic_trash_dt.png");
				var tapGestureRecognizer2 = new TapGestureRecognizer ();
				// Like the other two commands, this path is resolved on the row's binding context.
				tapGestureRecognizer2.SetBinding (TapGestureRecognizer.CommandProperty, "OnDeleteClickCommand");
				image.GestureRecognizers.Add (tapGestureRecognizer2);
				grid.Children.Add (image);
				return grid;
			}

			/// <summary>
			/// Returns the first match for key, cast to T, and throws if neither parentValues nor
			/// the application resources have it.
			/// </summary>
			private T FindResource<T> (string key) {
				object value;
				if (parentValues != null) {
					foreach (var parent in parentValues) {
						// For each parent, a ResourceDictionary is checked before a
						// VisualElement's Resources; the first hit ends the search.
						if (parent is ResourceDictionary dictionary && dictionary.TryGetValue (key, out value))
							return (T)value;
						if (parent is VisualElement element && element.Resources.TryGetValue (key, out value))
							return (T)value;
					}
				}
				// Application resources are the fallback and are skipped entirely when
				// Application.Current is null.
				if (Application.Current != null && Application.Current.Resources.TryGetValue (key, out value))
					return (T)value;
				throw new XamlParseException ($"StaticResource not found for key {key}");
			}
		}
	}
}
