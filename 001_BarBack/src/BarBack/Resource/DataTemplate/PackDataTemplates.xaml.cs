/*
 * Builds, in code, the visual tree for one pack item: a tappable rounded card showing the item's
 * icon beside its name. LoadDataTemplate creates the controls and binds them to the item's
 * IconImage, Name and OnGoToRecipesCommand. It styles them with resource keys that FindResource
 * resolves against the parent scopes in parentValues.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BarBack.Resource.DataTemplate {
	public partial class PackDataTemplates : ResourceDictionary {
		private sealed partial class PackTemplate {
			/// <summary>
			/// Scopes searched in order by FindResource; it must be assigned before
			/// LoadDataTemplate runs, since a null array would make that loop throw.
			/// </summary>
			internal object[] parentValues;

			internal object LoadDataTemplate() {
				var rootLayout = new StackLayout();
				var tapGesture = new TapGestureRecognizer();
				// The path resolves against each item's binding context, so a tap anywhere in the
				// root runs that item's own command.
				tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, "OnGoToRecipesCommand");
				rootLayout.GestureRecognizers.Add(tapGesture);

				var card = new Xamarin.Forms.PancakeView.PancakeView {
					Margin = (Thickness)FindResource("THICKNESS_MARGIN_MEDIUM_VERTICAL"),
					Padding = new Thickness(0),
					CornerRadius = (CornerRadius)FindResource("CORNERRADIUS_LIST"),
					HorizontalOptions = LayoutOptions.FillAndExpand
				};
				// Light and dark themes get the same resource, so the card background stays the
				// same in either theme.
				card.SetOnAppTheme(VisualElement.BackgroundColorProperty, FindResource("COLOR_BACKGROUND_DT_POP"), FindResource("COLOR_BACKGROUND_DT_POP"));

				var contentLayout = new StackLayout {
					Orientation = StackOrientation.Horizontal
				};

				var iconLayout = new StackLayout {
					Margin = (Thickness)FindResource("THICKNESS_MARGIN_LARGE"),
					VerticalOptions = LayoutOptions.CenterAndExpand
				};
				Grid.SetRow(iconLayout, 0);
				Grid.SetColumn(iconLayout, 0);

				// The unboxing casts here require the size resources to be stored as double
				// values.
				var icon = new Image {
					VerticalOptions = LayoutOptions.Center,
					WidthRequest = (double)FindResource("DOUBLE_SIZE_ICON_LARGE"),
					HeightRequest = (double)FindResource("DOUBLE_SIZE_ICON_LARGE")
				};
				icon.SetBinding(Image.SourceProperty, "IconImage");
				iconLayout.Children.Add(icon);
				contentLayout.Children.Add(iconLayout);

				var nameLayout = new StackLayout {
					VerticalOptions = LayoutOptions.CenterAndExpand
				};
				Grid.SetRow(nameLayout, 0);
				Grid.SetColumn(nameLayout, 1);

				var nameLabel = new Label {
					VerticalOptions = LayoutOptions.Center,
					FontSize = (double)FindResource("DOUBLE_SIZE_TEXT_MEDIUM"),
					FontFamily = "Nunito-Bold"
				};
				nameLabel.SetOnAppTheme(Label.TextColorProperty, FindResource("COLOR_WHITE"), FindResource("COLOR_WHITE"));
				nameLabel.SetBinding(Label.TextProperty, "Name");
				nameLayout.Children.Add(nameLabel);
				contentLayout.Children.Add(nameLayout);

				card.Content = contentLayout;
				rootLayout.Children.Add(card);
				return rootLayout;
			}

			/// <summary>
			/// The first scope holding the key wins, so a key defined in both parentValues[0] and
			/// the application resources comes from parentValues[0]; the application is consulted
			/// only when no parent has it.
			/// </summary>
			private object FindResource(string key) {
				foreach (var parent in parentValues) {
					if (parent is ResourceDictionary dictionary && dictionary.TryGetValue(key, out var value))
						return value;
					if (parent is VisualElement element && element.Resources.TryGetValue(key, out value))
						return value;
				}
				return Application.Current.Resources[key];
			}
		}
	}
}
