/*
 * Builds one pack card in code: a horizontal row with a thin divider, then a rounded square card
 * that shows the pack's icon and name with a sticker image in its top-right corner. Every view
 * binds by property name to PackViewModel, so the binding context must expose those names. Every
 * size, margin and color is looked up by key through FindResource, so parentValues has to be set
 * before LoadDataTemplate runs.
 */
using System.Collections.Generic;
using BarBack.Page.Store;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;

namespace BarBack.Resource.DataTemplate
{
	public partial class PackDataTemplates : ResourceDictionary
	{
		private sealed partial class PackCardTemplate
		{
			/// <summary>
			/// The dictionaries FindResource searches first, in array order; entries that are not
			/// ResourceDictionary are skipped.
			/// </summary>
			internal object[] parentValues;

			internal object LoadDataTemplate()
			{
				var packDataTemplate = new StackLayout
				{
					Margin = (Thickness)FindResource("THICKNESS_MARGIN_SMALL_HORIZONTAL"),
					Padding = (Thickness)FindResource("THICKNESS_MARGIN_SMALL_HORIZONTAL"),
					Orientation = StackOrientation.Horizontal
				};

				var divider = new BoxView
				{
					Margin = (Thickness)FindResource("THICKNESS_MARGIN_LARGE_HORIZONTAL"),
					WidthRequest = 1d
				};
				// The divider shows only while the bound IsFirstInList is true; a hidden child
				// takes no space, so every other row holds just the card.
				divider.SetBinding(VisualElement.IsVisibleProperty, nameof(PackViewModel.IsFirstInList));
				packDataTemplate.Children.Add(divider);

				var card = new PancakeView
				{
					Padding = new Thickness(0d),
					CornerRadius = (CornerRadius)FindResource("CORNERRADIUS_CARD"),
					HeightRequest = (double)FindResource("DOUBLE_SIZE_IMAGE_XSMALL"),
					WidthRequest = (double)FindResource("DOUBLE_SIZE_IMAGE_XSMALL")
				};
				// The light and dark colors use the same key, so the card keeps one color whatever
				// the app theme; the name label below does the same.
				card.SetAppThemeColor(VisualElement.BackgroundColorProperty,
					(Color)FindResource("COLOR_BACKGROUND_DT_POP"),
					(Color)FindResource("COLOR_BACKGROUND_DT_POP"));

				var tapGesture = new TapGestureRecognizer();
				// A tap anywhere on the card runs the bound OnViewDetailsClickCommand, taking the
				// binding context the card inherits.
				tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, nameof(PackViewModel.OnViewDetailsClickCommand));
				card.GestureRecognizers.Add(tapGesture);

				var cardContent = new AbsoluteLayout();

				var infoLayout = new StackLayout
				{
					Margin = (Thickness)FindResource("THICKNESS_MARGIN_SMALL_HORIZONTAL"),
					VerticalOptions = LayoutOptions.Center
				};
				// With all flags set, the bounds are proportional: width and height 1 make the
				// info stack cover the whole card.
				AbsoluteLayout.SetLayoutBounds(infoLayout, new Rectangle(0.5, 0.5, 1d, 1d));
				AbsoluteLayout.SetLayoutFlags(infoLayout, AbsoluteLayoutFlags.All);

				var iconImage = new Image
				{
					HeightRequest = (double)FindResource("DOUBLE_SIZE_ICON_XLARGE"),
					WidthRequest = (double)FindResource("DOUBLE_SIZE_ICON_XLARGE")
				};
				iconImage.SetBinding(Image.SourceProperty, nameof(PackViewModel.IconImage));
				infoLayout.Children.Add(iconImage);

				var nameLabel = new Label
				{
					FontSize = (double)FindResource("DOUBLE_SIZE_TEXT_SMALL"),
					HorizontalTextAlignment = TextAlignment.Center
				};
				nameLabel.SetAppThemeColor(Label.TextColorProperty,
					(Color)FindResource("COLOR_WHITE"),
					(Color)FindResource("COLOR_WHITE"));
				nameLabel.SetBinding(Label.TextProperty, nameof(PackViewModel.Name));
				infoLayout.Children.Add(nameLabel);

				cardContent.Children.Add(infoLayout);

				var stickerRow = new StackLayout
				{
					Orientation = StackOrientation.Horizontal
				};
				// The width is 1, so the x of 1 still gives (cardWidth - cardWidth) * 1 = 0. The
				// sticker row covers the whole card and is drawn over the info stack because it is
				// added after it.
				AbsoluteLayout.SetLayoutBounds(stickerRow, new Rectangle(1d, 0.5, 1d, 1d));
				AbsoluteLayout.SetLayoutFlags(stickerRow, AbsoluteLayoutFlags.All);

				// Start keeps the sticker at the top, and EndAndExpand pushes it to the row's
				// right end, which puts it in the card's top-right corner.
				var stickerLayout = new StackLayout
				{
					Margin = (Thickness)FindResource("THICKNESS_MARGIN_MEDIUM"),
					VerticalOptions = LayoutOptions.Start,
					HorizontalOptions = LayoutOptions.EndAndExpand,
					WidthRequest = (double)FindResource("DOUBLE_SIZE_ICON_MEDIUM"),
					Orientation = StackOrientation.Horizontal
				};

				var stickerImage = new Image
				{
					HorizontalOptions = LayoutOptions.EndAndExpand,
					HeightRequest = (double)FindResource("DOUBLE_SIZE_ICON_MEDIUM"),
					WidthRequest = (double)FindResource("DOUBLE_SIZE_ICON_MEDIUM")
				};
				stickerImage.SetBinding(Image.SourceProperty, nameof(PackViewModel.StickerImage));
				stickerLayout.Children.Add(stickerImage);

				stickerRow.Children.Add(stickerLayout);
				cardContent.Children.Add(stickerRow);

				card.Content = cardContent;
				packDataTemplate.Children.Add(card);

				return packDataTemplate;
			}

			/// <summary>
			/// Returns the first match: the parent dictionaries win over the application's
			/// resources. A key found in none of them throws, and each caller's cast throws if the
			/// value has a different type.
			/// </summary>
			private object FindResource(string key)
			{
				foreach (var parent in parentValues)
				{
					if (parent is ResourceDictionary dictionary && dictionary.TryGetValue(key, out var value))
						return value;
				}

				if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var applicationValue))
					return applicationValue;

				throw new KeyNotFoundException($"StaticResource not found for key {key}");
			}
		}
	}
}
