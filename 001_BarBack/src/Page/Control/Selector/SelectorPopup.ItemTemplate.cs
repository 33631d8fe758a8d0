/*
 * Builds in code the look of one selector popup item: a bordered, rounded card inside a one-row
 * grid. The card holds a horizontal row with an optional image on the left and a title with
 * optional subtext beside it. Every size, margin and color is read from application resources and
 * cast, so a missing key or a value of another type throws while the template is built. Shown
 * values, visibility and the tap command all come from bindings, so the item set as binding
 * context must expose the bound property names.
 */
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Timers;
using static Xamarin.Forms.Label;
using Xamarin.Forms.PancakeView;

namespace BarBack.Page.Control.Selector
{
    public partial class SelectorPopup : PopupPage
    {
        #region -- Private helpers --

        #region -- Load Data Template --

        /// <summary>
        /// Each call creates a new, separate tree of views. Children are created first and linked
        /// near the end, where the center stack joins the left stack and the card gets its content.
        /// </summary>
        private Grid LoadDataTemplate()
        {
            Grid cGridBase;

            StackLayout cStackLayoutLeftSide;
            PancakeView cPancakeViewLeftSide;

            Image image;

            StackLayout cStackLayoutCenter;
            StackLayout cStackLayoutTitles;
            Label label;
            Label labelSubtext;

            ////////////////////////////
            /// GRID BASE //////////////
            ////////////////////////////
            cGridBase = new Grid()
            {
                RowDefinitions =
                {
                    new RowDefinition
                    {
                        // A single auto-height row lets the grid take the height of its one child,
                        // the card wrapper.
                        Height = GridLength.Auto
                    }
                }
            };

            #region -- BoxView BACKGROUND --
            Border cBorder = new Border
            {
                Thickness = (int)Application.Current.Resources["INT_SIZE_PILL_THICKNESS"]
            };
            // The first color is used under the light app theme and the second under the dark
            // theme, so the border follows theme changes at runtime.
            cBorder.SetOnAppTheme(Border.ColorProperty,
                (Color)Application.Current.Resources["COLOR_BACKGROUND_LT_DARK"],
                (Color)Application.Current.Resources["COLOR_BACKGROUND_DT_LIGHT"]);

            // The transparent background leaves only the border visible. Its content is assigned
            // after the inner layouts are complete.
            PancakeView cPancakeViewBackground = new PancakeView()
            {
                Margin = (Thickness)Application.Current.Resources["THICKNESS_MARGIN_SMALL"],
                Padding = (Thickness)Application.Current.Resources["THICKNESS_MARGIN_SMALL"],
                CornerRadius = (CornerRadius)Application.Current.Resources["CORNERRADIUS_DEFAULT"],
                BackgroundColor = Color.Transparent,
                Border = cBorder,
            };

            // The card is wrapped in a stack so that the visibility binding and the tap gesture
            // sit on the outer element and cover the card's margin as well.
            StackLayout cStackBoxView = new StackLayout()
            {
                Children =
                {
                    cPancakeViewBackground,
                }
            };

            #endregion

            #region -- CSTACK: LEFT SIDE CONTENT --

            image = new Image
            {
                Margin = (Thickness)Application.Current.Resources["THICKNESS_MARGIN_SMALL"],
                Aspect = Aspect.AspectFit,
                VerticalOptions = LayoutOptions.Center,
            };
            image.SetBinding(Image.SourceProperty, new Binding("LeftSideContentImage"));

            cPancakeViewLeftSide = new PancakeView()
            {
                Margin = (Thickness)Application.Current.Resources["THICKNESS_MARGIN_MEDIUM_HORIZONTAL"],
                CornerRadius = (CornerRadius)Application.Current.Resources["CORNERRADIUS_DEFAULT"],
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start,
                Content = image,
            };
            // When HasLeftSideContent is false the image box is hidden, and the titles then take
            // the left position in the horizontal row.
            cPancakeViewLeftSide.SetBinding(VisualElement.IsVisibleProperty, new Binding("HasLeftSideContent"));
            // Height and width share one bound value, so the left box is square; a
            // LeftSideContentSize of 40 gives a 40 by 40 box.
            cPancakeViewLeftSide.SetBinding(VisualElement.HeightRequestProperty, new Binding("LeftSideContentSize"));
            cPancakeViewLeftSide.SetBinding(VisualElement.WidthRequestProperty, new Binding("LeftSideContentSize"));
            cPancakeViewLeftSide.SetBinding(VisualElement.BackgroundColorProperty, new Binding("LeftSideContentBackGroundColor"));

            cStackLayoutLeftSide = new StackLayout()
            {
                Margin = (Thickness)Application.Current.Resources["THICKNESS_MARGIN_SMALL"],
                Padding = (Thickness)Application.Current.Resources["THICKNESS_MARGIN_SMALL"],
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    cPancakeViewLeftSide,
                }
            };

            #endregion

            #region -- CSTACK: CENTER --

            label = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                FontSize = (double)Application.Current.Resources["DOUBLE_SIZE_TEXT_SMALL"],
            };
            label.SetBinding(Label.TextProperty, new Binding("Text"));

            labelSubtext = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                FontSize = (double)Application.Current.Resources["DOUBLE_SIZE_TEXT_XSMALL"],
            };
            // The subtext shows only when HasSubtext is true, whatever Subtext holds.
            labelSubtext.SetBinding(VisualElement.IsVisibleProperty, new Binding("HasSubtext"));
            labelSubtext.SetBinding(Label.TextProperty, new Binding("Subtext"));

            cStackLayoutTitles = new StackLayout
            {
                Margin = (Thickness)Application.Current.Resources["THICKNESS_MARGIN_MEDIUM"],
                VerticalOptions = LayoutOptions.Center,
                Children =
                {
                    label,
                    labelSubtext,
                }
            };

            // StartAndExpand lets the titles take the width left over after the image box.
            cStackLayoutCenter = new StackLayout()
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Children =
                {
                    cStackLayoutTitles
                }
            };

            #endregion


            // Adding the center stack after the image box fixes the order as image first, then
            // titles.
            cStackLayoutLeftSide.Children.Add(cStackLayoutCenter);
            cPancakeViewBackground.Content = cStackLayoutLeftSide;

            cStackBoxView.SetValue(Grid.RowProperty, 0);
            cStackBoxView.SetValue(Grid.HorizontalOptionsProperty, LayoutOptions.FillAndExpand);
            // Binding IsVisible on the wrapper hides the whole card when the item's IsVisible is
            // false.
            cStackBoxView.SetBinding(Grid.IsVisibleProperty, new Binding ("IsVisible"));
            TapGestureRecognizer cTapGesture = new TapGestureRecognizer();
            // No CommandParameter is set, so OnClickCommand runs with a null parameter and must
            // tell items apart through its own item.
            cTapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("OnClickCommand"));
            cStackBoxView.GestureRecognizers.Add(cTapGesture);
            cGridBase.Children.Add(cStackBoxView);

            return cGridBase;
        }

        #endregion

        #endregion
    }
}
