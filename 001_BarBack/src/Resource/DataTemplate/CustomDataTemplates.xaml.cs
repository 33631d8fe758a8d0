/*
 * Registers four item templates in this resource dictionary under string keys once its XAML
 * content is loaded. The custom pack card is built in code each time its template is instantiated.
 * The card shows an icon, a name, an optional subdescription and three tappable action buttons.
 * Each of these binds by property name to the item's binding context. Margins, sizes, corner radii
 * and colours come from FindStaticResource, which looks in this dictionary first, then in the
 * application's resources, and throws if neither holds the key.
 */
using System.Collections.Generic;
using BarBack.Page.Custom.Pack;
using Xamarin.Forms;

namespace BarBack.Resource.DataTemplate
{
    public partial class CustomDataTemplates : ResourceDictionary
    {
        public CustomDataTemplates()
        {
            // This loads the XAML-declared entries, and FindStaticResource searches this
            // dictionary before the application's. The keys it needs should be present before any
            // template below is instantiated.
            InitializeComponent();

            // Passing the method as a factory makes the template build a fresh card tree for every
            // item, rather than sharing one set of views between items.
            Add("DATA_TEMPLATE_PACK_LIST_CUSTOM", new Xamarin.Forms.DataTemplate(LoadCustomPackTemplate));
            // Unlike the other three entries, this value is produced once here in the constructor,
            // not deferred to a per-item factory.
            Add("DATA_TEMPLATE_RECIPE_LIST_CUSTOM", LoadDataTemplate());
            Add("DATA_TEMPLATE_EDITOR_INGREDIENT_ENTRY", new Xamarin.Forms.DataTemplate(() => new IngredientEntryTemplateLoader().LoadDataTemplate()));
            // A new loader is created on every instantiation and given this dictionary as its
            // single parent value.
            Add("DATA_TEMPLATE_EDITOR_INGREDIENT_QUANTITY_ENTRY", new Xamarin.Forms.DataTemplate(() => new IngredientQuantityEntryTemplateLoader { parentValues = new object[] { this } }.LoadDataTemplate()));
        }

        // Card shown for a custom pack: icon, name, optional subdescription and the view/edit/delete actions.
        private object LoadCustomPackTemplate()
        {
            var packCard = new Xamarin.Forms.PancakeView.PancakeView
            {
                Margin = (Thickness)FindStaticResource("THICKNESS_MARGIN_MEDIUM"),
                Padding = new Thickness(0),
                CornerRadius = (CornerRadius)FindStaticResource("CORNERRADIUS_LIST"),
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            // The same colour is passed for both theme slots, so the card background stays the
            // same in light and dark themes.
            packCard.SetAppThemeColor(VisualElement.BackgroundColorProperty,
                (Color)FindStaticResource("COLOR_BACKGROUND_DT_POP"),
                (Color)FindStaticResource("COLOR_BACKGROUND_DT_POP"));

            var cardContent = new StackLayout
            {
                Orientation = StackOrientation.Horizontal
            };

            // Pack icon
            var iconImage = new Image
            {
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = (double)FindStaticResource("DOUBLE_SIZE_ICON_LARGE"),
                HeightRequest = (double)FindStaticResource("DOUBLE_SIZE_ICON_LARGE")
            };
            // All bindings in this template use nameof paths with no explicit source, so they
            // resolve against the binding context the list assigns to each card.
            iconImage.SetBinding(Image.SourceProperty, nameof(CustomPackViewModel.IconImage));

            var iconLayout = new StackLayout
            {
                Margin = (Thickness)FindStaticResource("THICKNESS_MARGIN_LARGE"),
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            iconLayout.Children.Add(iconImage);
            cardContent.Children.Add(iconLayout);

            // Name and subdescription
            var textLayout = new StackLayout
            {
                Margin = (Thickness)FindStaticResource("THICKNESS_MARGIN_SMALL_VERTICAL"),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            var nameLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                FontSize = (double)FindStaticResource("DOUBLE_SIZE_TEXT_MEDIUM"),
                FontFamily = "Nunito-Bold"
            };
            nameLabel.SetAppThemeColor(Label.TextColorProperty,
                (Color)FindStaticResource("COLOR_WHITE"),
                (Color)FindStaticResource("COLOR_WHITE"));
            nameLabel.SetBinding(Label.TextProperty, nameof(CustomPackViewModel.Name));
            textLayout.Children.Add(nameLabel);

            var subdescriptionLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                FontSize = (double)FindStaticResource("DOUBLE_SIZE_TEXT_SMALL")
            };
            // Hiding the label when HasSubdescription is false stops the empty label from taking
            // space in the vertical stack.
            subdescriptionLabel.SetBinding(VisualElement.IsVisibleProperty, nameof(CustomPackViewModel.HasSubdescription));
            subdescriptionLabel.SetAppThemeColor(Label.TextColorProperty,
                (Color)FindStaticResource("COLOR_WHITE"),
                (Color)FindStaticResource("COLOR_WHITE"));
            subdescriptionLabel.SetBinding(Label.TextProperty, nameof(CustomPackViewModel.Subdescription));
            textLayout.Children.Add(subdescriptionLabel);
            cardContent.Children.Add(textLayout);

            // Actions
            var actionsLayout = new StackLayout
            {
                Margin = (Thickness)FindStaticResource("THICKNESS_MARGIN_MEDIUM"),
                Orientation = StackOrientation.Horizontal
            };
            // Buttons appear in the order view, edit, delete, with a separator between each pair.
            // Each button's tap is bound to the named command on the item.
            actionsLayout.Children.Add(CreateActionButton(nameof(CustomPackViewModel.OnViewDetailsClickCommand), "COLOR_CHECKMARKGREEN", "ic_recipe_book_dt.png"));
            actionsLayout.Children.Add(CreateActionSeparator());
            actionsLayout.Children.Add(CreateActionButton(nameof(CustomPackViewModel.OnEditClickCommand), "COLOR_BOOKMARKBLUE", "ic_pencil_dt.png"));
            actionsLayout.Children.Add(CreateActionSeparator());
            actionsLayout.Children.Add(CreateActionButton(nameof(CustomPackViewModel.OnDeleteClickCommand), "COLOR_TRASHRED", "ic_trash_dt.png"));
            cardContent.Children.Add(actionsLayout);

            packCard.Content = cardContent;

            // The card is wrapped in an outer StackLayout, and that wrapper is the template's
            // root. The card's own margin therefore takes effect inside it.
            var root = new StackLayout();
            root.Children.Add(packCard);
            return root;
        }

        /// <summary>
        /// Builds one coloured, rounded icon button. colorKey is a resource key looked up for the
        /// background, iconFile is loaded as a file image, and commandPath is a binding path
        /// resolved against the inherited binding context.
        /// </summary>
        private View CreateActionButton(string commandPath, string colorKey, string iconFile)
        {
            var icon = new Image
            {
                Margin = (Thickness)FindStaticResource("THICKNESS_MARGIN_LARGE_HORIZONTAL"),
                WidthRequest = (double)FindStaticResource("DOUBLE_SIZE_ICON_XSMALL"),
                HeightRequest = (double)FindStaticResource("DOUBLE_SIZE_ICON_XSMALL"),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Source = ImageSource.FromFile(iconFile)
            };

            var background = new Xamarin.Forms.PancakeView.PancakeView
            {
                Padding = new Thickness(0),
                VerticalOptions = LayoutOptions.FillAndExpand,
                CornerRadius = (CornerRadius)FindStaticResource("CORNERRADIUS_LIST"),
                BackgroundColor = (Color)FindStaticResource(colorKey),
                Content = icon
            };

            var tapGesture = new TapGestureRecognizer();
            // The recognizer is attached to the outer layout, so a tap anywhere on the button,
            // including the icon, runs the bound command.
            tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, commandPath);

            var button = new StackLayout
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            button.GestureRecognizers.Add(tapGesture);
            button.Children.Add(background);
            return button;
        }

        private View CreateActionSeparator()
        {
            // A 1-unit-wide BoxView with a small margin acts as the divider between action
            // buttons.
            return new BoxView
            {
                WidthRequest = 1d,
                Margin = (Thickness)FindStaticResource("THICKNESS_MARGIN_SMALL")
            };
        }

        /// <summary>
        /// Lookup order is this dictionary, then Application.Current's resources (skipped when
        /// there is no current application), else a KeyNotFoundException naming the key. For
        /// example, a key missing here but defined at application level returns the application's
        /// value. Callers cast the result, so a stored value of the wrong type fails at the cast,
        /// not here.
        /// </summary>
        private object FindStaticResource(string key)
        {
            if (TryGetValue(key, out var value))
                return value;
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            throw new KeyNotFoundException($"Static resource '{key}' was not found.");
        }
    }
}
