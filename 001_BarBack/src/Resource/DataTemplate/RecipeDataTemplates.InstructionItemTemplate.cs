/*
 * Builds the row for one recipe instruction: a bold, fixed-width label bound to Order beside an
 * expanding label bound to Text. Sizes, margins and widths come from resource keys looked up along
 * the parent chain in parentValues, falling back to the application's resources.
 */
using Xamarin.Forms;

namespace BarBack.Resource.DataTemplate {
	public partial class RecipeDataTemplates : ResourceDictionary {
		
		private sealed partial class InstructionItemTemplate {
			internal object[] parentValues;
			
			internal object LoadDataTemplate() {
				StackLayout stackLayout = new StackLayout {
					Orientation = StackOrientation.Horizontal
				};

				Label orderLabel = new Label();
				orderLabel.Margin = (Thickness) GetResource("THICKNESS_MARGIN_SMALL_VERTICAL");
				orderLabel.VerticalOptions = LayoutOptions.Start;
				orderLabel.HorizontalOptions = LayoutOptions.Start;
				orderLabel.WidthRequest = (double) GetResource("DOUBLE_SIZE_RECIPE_DETAILS_INSTR_DEF_WIDTH");
				orderLabel.FontSize = (double) GetResource("DOUBLE_SIZE_TEXT_SMALL");
				orderLabel.FontFamily = "Nunito-Bold";
				orderLabel.SetBinding(Label.TextProperty, "Order");
				stackLayout.Children.Add(orderLabel);

				Label textLabel = new Label();
				textLabel.Margin = (Thickness) GetResource("THICKNESS_MARGIN_SMALL");
				textLabel.VerticalOptions = LayoutOptions.StartAndExpand;
				textLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
				textLabel.FontSize = (double) GetResource("DOUBLE_SIZE_TEXT_SMALL");
				textLabel.SetBinding(Label.TextProperty, "Text");
				stackLayout.Children.Add(textLabel);

				return stackLayout;
			}

			/// <summary>
			/// Checks parents in array order, treating each as a resource dictionary itself or
			/// through a visual element's Resources, and returns the first match. If no parent has
			/// the key, the application dictionary is indexed. parentValues must be set first,
			/// since foreach over a null array throws.
			/// </summary>
			private object GetResource(string key) {
				foreach (object parent in parentValues) {
					if (parent is ResourceDictionary dictionary && dictionary.TryGetValue(key, out object dictionaryValue))
						return dictionaryValue;

					if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out object elementValue))
						return elementValue;
				}

				return Application.Current.Resources[key];
			}
		}
	}
}
