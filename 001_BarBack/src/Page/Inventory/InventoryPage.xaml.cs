/*
 * Builds the inventory screen in code. The constructor attaches an InventoryPageViewModel and
 * fills the XAML-declared InventoryList with one new StackLayout. That layout holds an
 * essentials-and-glasses block, a column of headed category summaries and nine category lists. The
 * nine lists switch their ItemsSource between a highlight collection and a full collection through
 * data triggers on the view model's IsSearching flag. Building the essentials block also writes
 * EssentialsHighlight on the shared view model. Assigning SearchedView discards the whole content
 * and rebuilds it on the main thread, so views and templates are recreated rather than updated in
 * place.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

using BarBack.Controller;

using BarBack.Extensions;

using BarBack.Page.Inventory.Adds;
using BarBack.Page.Inventory.ViewModel.MixersViewModel;
using BarBack.Page.Inventory.ViewModel.SubViewModels;

using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

using static BarBack.Page.Inventory.Settings.GlassViewModel;
using static BarBack.Page.Inventory.Settings.SpiritsViewModel;

namespace BarBack.Page.Inventory
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InventoryPage : ContentPage
    {
        public InventoryPage()
        {
            // InitializeComponent has to run first because it creates the named XAML elements
            // (InventoryList, iOSSearch, AndroidSearch) that are used below.
            InitializeComponent();
            Padding = new Thickness(20);

            // The view model must be in BindingContext before ListViewHeaderefresh runs.
            // GlassLayout casts BindingContext and reads IsSearching from it, and with no context
            // that read throws a NullReferenceException.
            BindingContext = new InventoryPageViewModel();

            ListViewHeaderefresh();

            // Only iOS shows iOSSearch; every other platform value, not just Android, falls
            // through to the else branch and shows AndroidSearch.
            if (Device.RuntimePlatform == Device.iOS) iOSSearch.IsVisible = true;
            else AndroidSearch.IsVisible = true;
        }

        /// <summary>
        /// Replaces InventoryList.Content wholesale, so every child view, trigger and template is
        /// thrown away and built again on each call. The three blocks stack top to bottom in the
        /// order listed. It is called once from the constructor and again from the SearchedView
        /// setter.
        /// </summary>
        void ListViewHeaderefresh()
        {
            this.InventoryList.Content = new StackLayout
            {
                Children =
                {
                    GlassLayout(), LiquorLayout(), CategoryLists()
                }
            };
        }

        /// <summary>
        /// Adds nine lists in a fixed order, one per category. Essentials passes null as its
        /// collection path, so it gets only the searching trigger; each other category pairs a
        /// ...Highlight property with its ...Coll property. All paths come from nameof, so the
        /// compiler tracks renames of those view model properties.
        /// </summary>
        StackLayout CategoryLists()
        {
            var categories = new StackLayout();
            categories.Children.Add(CategoryList(nameof(InventoryPageViewModel.EssentialsHighlight), null));
            categories.Children.Add(CategoryList(nameof(InventoryPageViewModel.GlassesHighlight), nameof(InventoryPageViewModel.GlassesColl)));
            categories.Children.Add(CategoryList(nameof(InventoryPageViewModel.SpiritsHighlight), nameof(InventoryPageViewModel.SpiritsColl)));
            categories.Children.Add(CategoryList(nameof(InventoryPageViewModel.LiqueursHighlight), nameof(InventoryPageViewModel.LiqueursColl)));
            categories.Children.Add(CategoryList(nameof(InventoryPageViewModel.MixersHighlight), nameof(InventoryPageViewModel.MixersColl)));
            categories.Children.Add(CategoryList(nameof(InventoryPageViewModel.GarnishesHighlight), nameof(InventoryPageViewModel.GarnishesColl)));
            categories.Children.Add(CategoryList(nameof(InventoryPageViewModel.WinesHighlight), nameof(InventoryPageViewModel.WinesColl)));
            categories.Children.Add(CategoryList(nameof(InventoryPageViewModel.BeersHighlight), nameof(InventoryPageViewModel.BeersColl)));
            categories.Children.Add(CategoryList(nameof(InventoryPageViewModel.OthersHighlight), nameof(InventoryPageViewModel.OthersColl)));
            return categories;
        }

        /// <summary>
        /// The list's ItemsSource is driven only by triggers on IsSearching, resolved against the
        /// binding context inherited from its parents, since none is set here. Example: with
        /// "SpiritsHighlight" and "SpiritsColl", IsSearching true binds SpiritsHighlight and false
        /// binds SpiritsColl.
        /// </summary>
        CollectionView CategoryList(string highlightPath, string collectionPath)
        {
            var list = new CollectionView();

            var searching = new DataTrigger(typeof(CollectionView))
            {
                Binding = new Binding(nameof(InventoryPageViewModel.IsSearching)),
                Value = true
            };
            // The setter's Value is a Binding rather than a collection, so while the trigger is
            // active ItemsSource follows the highlight property and picks up later changes to it.
            searching.Setters.Add(new Setter { Property = ItemsView.ItemsSourceProperty, Value = new Binding(highlightPath) });
            list.Triggers.Add(searching);

            // With a null collectionPath no browsing trigger is added. When IsSearching is false
            // no setter applies, and ItemsSource falls back to its value outside the triggers,
            // which this method never sets.
            if (collectionPath != null)
            {
                var browsing = new DataTrigger(typeof(CollectionView))
                {
                    Binding = new Binding(nameof(InventoryPageViewModel.IsSearching)),
                    Value = false
                };
                browsing.Setters.Add(new Setter { Property = ItemsView.ItemsSourceProperty, Value = new Binding(collectionPath) });
                list.Triggers.Add(browsing);
            }

            return list;
        }

        /// <summary>
        /// Builds the essentials and glasses block. Before any binding it rewrites
        /// EssentialsHighlight on the shared view model. That property also feeds the essentials
        /// list from CategoryLists, so every rebuild resets it.
        /// </summary>
        StackLayout GlassLayout()
        {
            var glasscollection = new StackLayout { Padding = new Thickness(10) };
            var viewmodel = (InventoryPageViewModel)BindingContext;

            // While searching, EssentialsHighlight takes OthersHighlight's current value. While
            // browsing it becomes a new one-item collection holding only EssentialInventory.
            if (viewmodel.IsSearching == true)
                viewmodel.EssentialsHighlight = viewmodel.OthersHighlight;
            else if (viewmodel.IsSearching == false)
            {
                var col = new ObservableCollection<BaseInventoryViewModel>();
                col.Add(viewmodel.EssentialInventory);
                viewmodel.EssentialsHighlight = col;
            }

            // The view model is assigned as context first, and then BindingContext itself is bound
            // to the EssentialsHighlight path, so the children inherit whatever that binding
            // yields. nameof(LiquorViewModel.EssentialsCount) supplies only the string
            // "EssentialsCount", and that path is resolved against this layout's own context,
            // whatever its type.
            glasscollection.BindingContext = viewmodel;
            glasscollection.SetBinding(StackLayout.BindingContextProperty, nameof(InventoryPageViewModel.EssentialsHighlight));
            glasscollection.SetBinding(StackLayout.IsVisibleProperty, nameof(LiquorViewModel.EssentialsCount));

            // The header colours are hex strings read from
            // DefaultSettingsInitialiser.ColourSettings once, when the block is built. A colour
            // change shows only after the next rebuild.
            glasscollection.Children.Add(new RoundButton
            {
                WidthRequest = 200,
                HeightRequest = 40,
                Margin = new Thickness(0, 5, 0, 0),
                TextColor = Color.White,
                ButtonColor = Color.FromHex(DefaultSettingsInitialiser.ColourSettings.SelectedMasterColour),
                ButtonGradient = Color.FromHex(DefaultSettingsInitialiser.ColourSettings.SelectedMasterGradient),
                Text = "多 ESSENTIALS",
                CornerRadius = 5,
                FontAttributes = FontAttributes.Bold
            });

            // This template ignores the item it renders. Every cell is built from the view model's
            // EssentialInventory name, which the lambda reaches through the captured viewmodel
            // local.
            glasscollection.Children.Add(new BindedCollectionView(typeof(BaseInventoryViewModel))
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Fill,
                SelectionMode = SelectionMode.Single,
                ItemTemplate = new DataTemplate(() =>
                {
                    // Any exception while building a cell, including a failed cast of Name to
                    // string, is written to the console, and the template returns null for that
                    // item.
                    try
                    {
                        return new InventoryItems((string)viewmodel.EssentialInventory.Name);
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.Message);
                    }
                    return null;
                })
            });

            // Each glass cell combines three views for GlassInventory. AddGlassToInventory gets
            // whatever SearchedView holds when the template runs, which is null until the property
            // is first assigned. Because each assignment rebuilds the page, templates created
            // afterwards receive the new collection.
            glasscollection.Children.Add(new BindedCollectionView(typeof(GlassViewModel))
            {
                Margin = new Thickness(0, 15, 0, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Fill,
                SelectionMode = SelectionMode.Single,
                ItemTemplate = new DataTemplate(() =>
                {
                    try
                    {
                        return new InventoryCell(new InventoryItems((string)viewmodel.GlassInventory.Name),
                                                 new AddGlassToInventory(SearchedView),
                                                 new SearchGlassesView(viewmodel.GlassInventory));
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.Message);
                    }
                    return null;
                })
            });
            return glasscollection;
        }

        /// <summary>
        /// Builds the summary column: for each of eight headings, a header button followed by a
        /// summary list. All of them share the page's view model as context. The heading order here
        /// (alcohol, mixers, spirits, liqueurs, wines, beers, others, garnishes) differs from the
        /// order used in CategoryLists.
        /// </summary>
        StackLayout LiquorLayout()
        {
            var liquorcollection = new StackLayout { Padding = new Thickness(10) };
            // Set explicitly so the layout has the view model as its context even before
            // ListViewHeaderefresh places it under the page.
            liquorcollection.BindingContext = BindingContext;

            liquorcollection.Children.Add(new RoundButton
            {
                WidthRequest = 200,
                HeightRequest = 40,
                Margin = new Thickness(0, 20, 0, 0),
                TextColor = Color.White,
                ButtonColor = Color.FromHex(DefaultSettingsInitialiser.ColourSettings.SelectedMasterColour),
                ButtonGradient = Color.FromHex(DefaultSettingsInitialiser.ColourSettings.SelectedMasterGradient),
                Text = "多 ALCOHOL",
                CornerRadius = 5,
                FontAttributes = FontAttributes.Bold
            });

            liquorcollection.Children.Add(new CollectionViewSummary(typeof(BaseInventoryViewModel))
            {
                Margin = new Thickness(0, 10, 0, 0),
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                SelectionMode = SelectionMode.Single,
                ItemTemplate = new DataTemplate(() =>
                {
                    try
                    {
                        // Unlike the nameof paths in CategoryLists, the name passed to SummaryCell
                        // is a literal string, so the compiler does not track a rename. The same
                        // holds for the other seven summary templates. A failure is logged and
                        // yields a null cell, as in GlassLayout.
                        return new SummaryCell("LiquorsColl");
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.Message);
                    }

                    return null;
                })
            });

            // Each remaining heading repeats the same button styling and summary-list settings.
            // Only the button text and the string passed to SummaryCell differ.
            liquorcollection.Children.Add(new RoundButton
            {
                WidthRequest = 200,
                HeightRequest = 40,
                Margin = new Thickness(0, 20, 0, 0),
                TextColor = Color.White,
                ButtonColor = Color.FromHex(DefaultSettingsInitialiser.ColourSettings.SelectedMasterColour),
                ButtonGradient = Color.FromHex(DefaultSettingsInitialiser.ColourSettings.SelectedMasterGradient),
                Text = "多 MIXERS",
                CornerRadius = 5,
                FontAttributes = FontAttributes.Bold
            });

            liquorcollection.Children.Add(new CollectionViewSummary(typeof(BaseInventoryViewModel))
            {
                Margin = new Thickness(0, 10, 0, 0),
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                SelectionMode = SelectionMode.Single,
                ItemTemplate = new DataTemplate(() =>
                {
                    try
                    {
                        return new SummaryCell("MixersColl");
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.Message);
                    }

                    return null;
                })
            });

            liquorcollection.Children.Add(new RoundButton
            {
                WidthRequest = 200,
                HeightRequest = 40,
                Margin = new Thickness(0, 20, 0, 0),
                TextColor = Color.White,
                ButtonColor = Color.FromHex(DefaultSettingsInitialiser.ColourSettings.SelectedMasterColour),
                ButtonGradient = Color.FromHex(DefaultSettingsInitialiser.ColourSettings.SelectedMasterGradient),
                Text = "多 SPIRITS",
                CornerRadius = 5,
                FontAttributes = FontAttributes.Bold
            });

            liquorcollection.Children.Add(new CollectionViewSummary(typeof(BaseInventoryViewModel))
            {
                Margin = new Thickness(0, 10, 0, 0),
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                SelectionMode = SelectionMode.Single,
                ItemTemplate = new DataTemplate(() =>
                {
                    try
                    {
                        return new SummaryCell("SpiritsColl");
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.Message);
                    }

                    return null;
                })
            });

            liquorcollection.Children.Add(new RoundButton
            {
                WidthRequest = 200,
                HeightRequest = 40,
                Margin = new Thickness(0, 20, 0, 0),
                TextColor = Color.White,
                ButtonColor = Color.FromHex(DefaultSettingsInitialiser.ColourSettings.SelectedMasterColour),
                ButtonGradient = Color.FromHex(DefaultSettingsInitialiser.ColourSettings.SelectedMasterGradient),
                Text = "多 LIQUEURS",
                CornerRadius = 5,
                FontAttributes = FontAttributes.Bold
            });

            liquorcollection.Children.Add(new CollectionViewSummary(typeof(BaseInventoryViewModel))
            {
                Margin = new Thickness(0, 10, 0, 0),
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                SelectionMode = SelectionMode.Single,
                ItemTemplate = new DataTemplate(() =>
                {
                    try
                    {
                        return new SummaryCell("LiqueursColl");
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.Message);
                    }

                    return null;
                })
            });

            liquorcollection.Children.Add(new RoundButton
            {
                WidthRequest = 200,
                HeightRequest = 40,
                Margin = new Thickness(0, 20, 0, 0),
                TextColor = Color.White,
                ButtonColor = Color.FromHex(DefaultSettingsInitialiser.ColourSettings.SelectedMasterColour),
                ButtonGradient = Color.FromHex(DefaultSettingsInitialiser.ColourSettings.SelectedMasterGradient),
                Text = "多 WINES",
                CornerRadius = 5,
                FontAttributes = FontAttributes.Bold
            });

            liquorcollection.Children.Add(new CollectionViewSummary(typeof(BaseInventoryViewModel))
            {
                Margin = new Thickness(0, 10, 0, 0),
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                SelectionMode = SelectionMode.Single,
                ItemTemplate = new DataTemplate(() =>
                {
                    try
                    {
                        return new SummaryCell("WinesColl");
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.Message);
                    }

                    return null;
                })
            });

            liquorcollection.Children.Add(new RoundButton
            {
                WidthRequest = 200,
                HeightRequest = 40,
                Margin = new Thickness(0, 20, 0, 0),
                TextColor = Color.White,
                ButtonColor = Color.FromHex(DefaultSettingsInitialiser.ColourSettings.SelectedMasterColour),
                ButtonGradient = Color.FromHex(DefaultSettingsInitialiser.ColourSettings.SelectedMasterGradient),
                Text = "多 BEERS",
                CornerRadius = 5,
                FontAttributes = FontAttributes.Bold
            });

            liquorcollection.Children.Add(new CollectionViewSummary(typeof(BaseInventoryViewModel))
            {
                Margin = new Thickness(0, 10, 0, 0),
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                SelectionMode = SelectionMode.Single,
                ItemTemplate = new DataTemplate(() =>
                {
                    try
                    {
                        return new SummaryCell("BeersColl");
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.Message);
                    }

                    return null;
                })
            });

            liquorcollection.Children.Add(new RoundButton
            {
                WidthRequest = 200,
                HeightRequest = 40,
                Margin = new Thickness(0, 20, 0, 0),
                TextColor = Color.White,
                ButtonColor = Color.FromHex(DefaultSettingsInitialiser.ColourSettings.SelectedMasterColour),
                ButtonGradient = Color.FromHex(DefaultSettingsInitialiser.ColourSettings.SelectedMasterGradient),
                Text = "多 OTHERS",
                CornerRadius = 5,
                FontAttributes = FontAttributes.Bold
            });

            liquorcollection.Children.Add(new CollectionViewSummary(typeof(BaseInventoryViewModel))
            {
                Margin = new Thickness(0, 10, 0, 0),
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                SelectionMode = SelectionMode.Single,
                ItemTemplate = new DataTemplate(() =>
                {
                    try
                    {
                        return new SummaryCell("OthersColl");
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.Message);
                    }

                    return null;
                })
            });

            liquorcollection.Children.Add(new RoundButton
            {
                WidthRequest = 200,
                HeightRequest = 40,
                Margin = new Thickness(0, 20, 0, 0),
                TextColor = Color.White,
                ButtonColor = Color.FromHex(DefaultSettingsInitialiser.ColourSettings.SelectedMasterColour),
                ButtonGradient = Color.FromHex(DefaultSettingsInitialiser.ColourSettings.SelectedMasterGradient),
                Text = "多 GARNISHES",
                CornerRadius = 5,
                FontAttributes = FontAttributes.Bold
            });

            liquorcollection.Children.Add(new CollectionViewSummary(typeof(BaseInventoryViewModel))
            {
                Margin = new Thickness(0, 10, 0, 0),
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                SelectionMode = SelectionMode.Single,
                ItemTemplate = new DataTemplate(() =>
                {
                    try
                    {
                        return new SummaryCell("GarnishesColl");
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.Message);
                    }

                    return null;
                })
            });

            return liquorcollection;
        }

        /// <summary>
        /// Backing field for SearchedView. It stays null until the property is first assigned, and
        /// it is read when glass cell templates run.
        /// </summary>
        private FullObservableRangeCollection<BaseInventoryViewModel> searchedView;

        public FullObservableRangeCollection<BaseInventoryViewModel> SearchedView
        {
            get => searchedView;
            // Every assignment, even of the same instance, stores the value and then schedules a
            // full rebuild; there is no equality check.
            set
            {
                searchedView = value;
                // The rebuild is marshalled to the main thread because it replaces UI content. The
                // returned task is not awaited, so the setter may return before the rebuild runs,
                // and an exception from the rebuild does not reach the caller.
                Device.InvokeOnMainThreadAsync(() => ListViewHeaderefresh());
            }
        }
    }
}
