/*
 * Builds, in code, a data template for a recipe list row: a rounded card holding a drink image, a
 * name and an optional alternate name, followed by move, edit and delete buttons. Every styling
 * value comes from GetStaticResource, which looks in this dictionary before the application's
 * resources. Visible content and the three action commands come from bindings on the row's binding
 * context, so the template holds no state of its own.
 */
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;

using BarBack.Page.Custom.Pack;
using BarBack.Page.Custom.Recipe;
using BarBack.Page.Custom.Recipe.Editor;

#pragma warning disable CA1822, RCS1213, RECS0017, SA1300
namespace BarBack.Resource.DataTemplate
{
    public partial class CustomDataTemplates : global::Xamarin.Forms.ResourceDictionary
    {
        /// <summary>
        /// Local entries win over same-named application resources; the cast throws if the stored
        /// value is of another type, e.g. a Thickness requested as double.
        /// </summary>
        private T GetStaticResource<T> (string key)
        {
            if (TryGetValue (key, out object value))
                return (T)value;
            return (T)Application.Current.Resources[key];
        }

        private global::Xamarin.Forms.DataTemplate LoadDataTemplate ()
        {
            // The factory runs once per row the list creates, so every row gets its own view tree
            // and repeats the resource lookups.
            return new global::Xamarin.Forms.DataTemplate (() => {
                var root = new StackLayout {
                    Margin = GetStaticResource<Thickness> ("THICKNESS_MARGIN_RECIPE_LIST_ITEMS"),
                };

                var card = new PancakeView {
                    Margin = GetStaticResource<Thickness> ("THICKNESS_MARGIN_SMALL"),
                    Padding = new Thickness (0d),
                    CornerRadius = GetStaticResource<CornerRadius> ("CORNERRADIUS_LIST"),
                };
                // Light and dark themes receive the same colour, so the card background does not
                // change with the app theme.
                card.SetOnAppTheme (VisualElement.BackgroundColorProperty,
                    GetStaticResource<Color> ("COLOR_BACKGROUND_DT_POP"),
                    GetStaticResource<Color> ("COLOR_BACKGROUND_DT_POP"));

                var row = new StackLayout {
                    Orientation = StackOrientation.Horizontal,
                };

                // StartAndExpand lets this block take the row's spare width, pushing the action
                // buttons to the far end.
                var info = new StackLayout {
                    Margin = GetStaticResource<Thickness> ("THICKNESS_MARGIN_MEDIUM_HORIZONTAL"),
                    Padding = GetStaticResource<Thickness> ("THICKNESS_MARGIN_SMALL"),
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    Orientation = StackOrientation.Horizontal,
                };

                var drinkImage = new Image {
                    Margin = GetStaticResource<Thickness> ("THICKNESS_MARGIN_SMALL"),
                    HeightRequest = GetStaticResource<double> ("DOUBLE_SIZE_ICON_MEDIUM"),
                    WidthRequest = GetStaticResource<double> ("DOUBLE_SIZE_ICON_MEDIUM"),
                };
                // Paths such as DrinkImage and Name resolve against each row's binding context,
                // not against this dictionary.
                drinkImage.SetBinding (Image.SourceProperty, "DrinkImage");
                info.Children.Add (drinkImage);

                var names = new StackLayout {
                    VerticalOptions = LayoutOptions.Center,
                };

                var nameLabel = new Label {
                    VerticalOptions = LayoutOptions.Center,
                };
                nameLabel.SetBinding (Label.TextProperty, "Name");
                nameLabel.SetOnAppTheme (Label.TextColorProperty,
                    GetStaticResource<Color> ("COLOR_WHITE"),
                    GetStaticResource<Color> ("COLOR_WHITE"));
                nameLabel.FontSize = GetStaticResource<double> ("DOUBLE_SIZE_TEXT_SMALL");
                names.Children.Add (nameLabel);

                var altNameLabel = new Label {
                    VerticalOptions = LayoutOptions.Center,
                };
                // The label is shown only while HasAltName is true, so rows without an alternate
                // name keep a single line of text.
                altNameLabel.SetBinding (VisualElement.IsVisibleProperty, "HasAltName");
                altNameLabel.SetBinding (Label.TextProperty, "AltName");
                altNameLabel.FontSize = GetStaticResource<double> ("DOUBLE_SIZE_TEXT_XSMALL");
                altNameLabel.SetOnAppTheme (Label.TextColorProperty,
                    GetStaticResource<Color> ("COLOR_WHITE"),
                    GetStaticResource<Color> ("COLOR_WHITE"));
                altNameLabel.FontFamily = "Nunito-Italic";
                names.Children.Add (altNameLabel);

                info.Children.Add (names);
                row.Children.Add (info);

                var actions = new StackLayout {
                    Margin = GetStaticResource<Thickness> ("THICKNESS_MARGIN_MEDIUM"),
                    Orientation = StackOrientation.Horizontal,
                };

                // Each button is given a command path, a colour resource key and an icon file, in
                // the order move, edit, delete, split by separators.
                actions.Children.Add (CreateActionButton ("OnMoveClickCommand", "COLOR_CHECKMARKGREEN", "ic_swap_dt.png"));
                actions.Children.Add (CreateSeparator ());
                actions.Children.Add (CreateActionButton ("OnEditClickCommand", "COLOR_BOOKMARKBLUE", "ic_pencil_dt.png"));
                actions.Children.Add (CreateSeparator ());
                actions.Children.Add (CreateActionButton ("OnDeleteClickCommand", "COLOR_TRASHRED", "ic_trash_dt.png"));

                row.Children.Add (actions);
                // The tree is nested root, card, row, then the info and actions blocks; the outer
                // root carries the list-item margin around the card.
                card.Content = row;
                root.Children.Add (card);
                return root;
            });
        }

        /// <summary>
        /// A fresh one-unit-wide box is returned on each call, because a view can belong to only
        /// one parent.
        /// </summary>
        private View CreateSeparator ()
        {
            return new BoxView {
                WidthRequest = 1d,
                Margin = GetStaticResource<Thickness> ("THICKNESS_MARGIN_SMALL"),
            };
        }
    }
}
