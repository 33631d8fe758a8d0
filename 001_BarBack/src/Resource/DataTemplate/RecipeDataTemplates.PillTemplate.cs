/*
 * Builds in code the view for a pill-shaped item: an outer stack holding a rounded PancakeView
 * whose background, border color, text, text color, image and tap command all bind to properties
 * of the item's binding context. Margins, sizes and corner radius are read from the application's
 * resource dictionary by key, so each key must exist there with the matching type or the casts
 * throw.
 */
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;

namespace BarBack.Resource.DataTemplate
{
	public partial class RecipeDataTemplates : ResourceDictionary
	{
		private sealed partial class PillTemplate
		{
			internal object LoadDataTemplate()
			{
				ResourceDictionary resources = Application.Current.Resources;
				StackLayout stackLayout = new StackLayout();
				PancakeView yummy = new PancakeView
				{
					Margin = (Thickness)resources["THICKNESS_MARGIN_SMALL"],
					Padding = (Thickness)resources["THICKNESS_MARGIN_SMALL"],
					CornerRadius = (CornerRadius)resources["CORNERRADIUS_PILL"]
				};
				yummy.SetBinding(VisualElement.BackgroundColorProperty, "BackgroundColor");
				Border yummy2 = new Border();
				yummy2.SetBinding(Border.ColorProperty, "BorderColor");
				yummy2.Thickness = (int)resources["INT_SIZE_PILL_THICKNESS"];
				// The Border carries its own binding for the color, and assigning it here makes it
				// the pancake's outline.
				yummy.SetValue(PancakeView.BorderProperty, yummy2);
				StackLayout stackLayout2 = new StackLayout
				{
					Margin = (Thickness)resources["THICKNESS_MARGIN_SMALL"],
					Orientation = StackOrientation.Horizontal
				};
				// The recognizer sits on the inner horizontal stack, so a tap on the label or
				// image runs the bound OnClickCommand.
				TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();
				tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, "OnClickCommand");
				stackLayout2.GestureRecognizers.Add(tapGestureRecognizer);
				StackLayout stackLayout3 = new StackLayout
				{
					Padding = (Thickness)resources["THICKNESS_MARGIN_SMALL"],
					Margin = (Thickness)resources["THICKNESS_MARGIN_SMALL"],
					Orientation = StackOrientation.Horizontal
				};
				Label label = new Label();
				label.FontSize = (double)resources["DOUBLE_SIZE_TEXT_SMALL"];
				label.SetBinding(Label.TextProperty, "Text");
				label.SetBinding(Label.TextColorProperty, "TextColor");
				stackLayout3.Children.Add(label);
				Image image = new Image();
				image.SetBinding(Image.SourceProperty, "Image");
				stackLayout3.Children.Add(image);
				stackLayout2.Children.Add(stackLayout3);
				yummy.SetValue(ContentView.ContentProperty, stackLayout2);
				// The returned outer stack wraps the pancake, so the pancake's margin stays inside
				// the template's root.
				stackLayout.Children.Add(yummy);
				return stackLayout;
			}
		}
	}
}
