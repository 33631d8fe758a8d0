/*
 * Backs the recipe table-of-contents page: it builds highlighted recipe collections once from the
 * drinks passing the owned filter, and it rebuilds four capped recipe rows (bookmarked, recently
 * added, in stock, recently viewed) each time Refresh runs. The constructor must run before
 * Refresh, because BuildLiveData iterates CollectionsHighlight, which only BuildStaticData
 * assigns. Refresh also creates fresh list pages, which the three click commands push onto the
 * root page's detail navigation through PushPage. Each row is converted with
 * RecipeViewModelAdapter, and its first item gets IsFirstInList.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using BarBack.Common.Adapter;
using BarBack.Common.ViewModel;
using BarBack.Core.Drink;
using BarBack.Core.Drink.Filter;
using BarBack.Laboratory.Personal;
using BarBack.Page.Custom.Pack;
using BarBack.Page.Recipe.List;
using BarBack.Page.Root;
using BarBack.Utility;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BarBack.Page.Recipe
{
    public class RecipeTableOfContentsPageViewModel : BaseViewModel
    {
      /// <summary>
      /// Caps every live row; for example, 14 bookmarked drinks are ordered by bookmark date and
      /// only the first 10 are shown.
      /// </summary>
      public static int COLLECTION_SIZE_MAX = 10;
      public static int DRINK_PACK_HIGHLIGHT_SIZE_MIN = 5;
      public static int REMINDER_DAYS_INVENTORY_UPDATE = 14;
      public static int REMINDER_DAYS_ASK_THE_BARBACK = 28;
      public static int REMINDER_DAYS_DRINK_PACK = 28;

      private ObservableCollection<RecipeViewModel> m_RecentlyAddedCollection;
      private ObservableCollection<RecipeViewModel> m_InStockCollection;
      private ObservableCollection<RecipeViewModel> m_BookmarkCollection;
      private ObservableCollection<RecipeViewModel> m_RecentlyViewedCollection;

      private RecipeListPage RecipeListPage { get; set; }
      private CustomPacksListPage CustomPacksListPage { get; set; }

      public ObservableCollection<RecipeCollectionViewModel> CollectionsHighlight { get; private set; }
      /// <summary>
      /// Computed on each read rather than stored, so it is false both when the collection is null
      /// and when it is empty.
      /// </summary>
      public bool HasCollectionsHighlight { get => CollectionsHighlight != null && CollectionsHighlight.Count > 0; }
      public ObservableCollection<RecipeViewModel> RecentlyAddedCollection
      {
        get => m_RecentlyAddedCollection;
        set
        {
          // Change notification is raised for the matching Has flag too, because that flag has no
          // setter of its own to announce it.
          SetProperty( ref m_RecentlyAddedCollection, value );
          OnPropertyChanged( nameof( HasRecentlyAddedCollection ) );
        }
      }
      public bool HasRecentlyAddedCollection { get => RecentlyAddedCollection != null && RecentlyAddedCollection.Count > 0; }
      public ObservableCollection<RecipeViewModel> InStockCollection
      {
        get => m_InStockCollection;
        set
        {
          SetProperty( ref m_InStockCollection, value );
          OnPropertyChanged( nameof( HasInStockCollection ) );
        }
      }
      public bool HasInStockCollection { get => InStockCollection != null && InStockCollection.Count > 0; }
      public ObservableCollection<RecipeViewModel> BookmarkCollection
      {
        get => m_BookmarkCollection;
        set
        {
          SetProperty( ref m_BookmarkCollection, value );
          OnPropertyChanged( nameof( HasBookmarkCollection ) );
        }
      }
      public bool HasBookmarkCollection { get => BookmarkCollection != null && BookmarkCollection.Count > 0; }
      public ObservableCollection<RecipeViewModel> RecentlyViewedCollection
      {
        get => m_RecentlyViewedCollection;
        set
        {
          SetProperty( ref m_RecentlyViewedCollection, value );
          OnPropertyChanged( nameof( HasRecentlyViewedCollection ) );
        }
      }
      public bool HasRecentlyViewedCollection { get => RecentlyViewedCollection != null && RecentlyViewedCollection.Count > 0; }

      public ICommand OnFilterClickCommand { get; private set; }
      public ICommand OnRecipesClickCommand { get; private set; }
      public ICommand OnCustomClickCommand { get; private set; }

      public RecipeTableOfContentsPageViewModel()
      {
        OnFilterClickCommand = new Xamarin.Forms.Command( OnFilterClick );
        OnRecipesClickCommand = new Xamarin.Forms.Command( OnRecipesClick );
        OnCustomClickCommand = new Xamarin.Forms.Command( OnCustomClick );

        // The drinks passing the owned filter are computed here only to seed the highlight
        // collections; Refresh recomputes them for the live rows.
        DrinkFilter filter = new DrinkFilter();
        filter.AddInclusiveOwned();
        DrinkCollection owned = filter.Filter( DrinkCollection.All() );

        BuildStaticData( owned );
      }

      /// <summary>
      /// The list page is pushed without animation before its filter page is launched, so the
      /// filter opens on top of the list.
      /// </summary>
      private async void OnFilterClick()
      {
        await PushPage( RecipeListPage, false );

        await RecipeListPage.LaunchFilterPageAsync( false );
      }

      private void OnRecipesClick()
      {
        PushPage( RecipeListPage );
      }

      private void OnCustomClick()
      {
        PushPage( CustomPacksListPage );
      }

      /// <summary>
      /// Every call replaces both list pages with new instances, so page state from an earlier push
      /// is not reused, and then all live rows are rebuilt.
      /// </summary>
      public override void Refresh()
      {
        RecipeListPage = new RecipeListPage();
        CustomPacksListPage = new CustomPacksListPage();

        DrinkFilter filter = new DrinkFilter();
        filter.AddInclusiveOwned();
        DrinkCollection owned = filter.Filter( DrinkCollection.All() );

        BuildLiveData( owned );
      }

      private void BuildStaticData( DrinkCollection ownedDrinkCollection )
      {
        // The number of generated collections is a random count from MathUtility.GetRandomInt(3,
        // 5), picked once per view model because only the constructor calls this method.
        List<RecipeCollectionViewModel> collections = RecipeViewModelAdapter.ToViewModel( PersonalLaboratory.GenerateCollections( ownedDrinkCollection,
                                                                      MathUtility.GetRandomInt( 3, 5 ) ) );
        // The guard keeps index 0 from being read on an empty result; the same pattern repeats for
        // each row below.
        if( collections.Count > 0 )
        {
          collections[ 0 ].IsFirstInList = true;
        }

        CollectionsHighlight = new ObservableCollection<RecipeCollectionViewModel>( collections );
      }

      private void BuildLiveData( DrinkCollection ownedDrinkCollection )
      {
        // The highlight set itself is not regenerated here; each existing collection only
        // refreshes its own contents.
        foreach( RecipeCollectionViewModel collection in CollectionsHighlight )
        {
          collection.Refresh();
        }

        DrinkFilter filterBookmark = new DrinkFilter();
        filterBookmark.AddInclusiveBookmark();
        DrinkCollection bookmarkCollection = filterBookmark.Filter( ownedDrinkCollection );
        bookmarkCollection = bookmarkCollection.OrderByDateBookmarked();
        if( bookmarkCollection.Count > COLLECTION_SIZE_MAX )
        {
          bookmarkCollection = bookmarkCollection.Sublist( 0, COLLECTION_SIZE_MAX );
        }
        List<RecipeViewModel> bookmarkViewModels = RecipeViewModelAdapter.ToViewModel( bookmarkCollection );
        if( bookmarkViewModels.Count > 0 )
        {
          bookmarkViewModels[ 0 ].IsFirstInList = true;
        }
        BookmarkCollection = new ObservableCollection<RecipeViewModel>( bookmarkViewModels );

        // The row is reset to an empty collection first, so it stays empty when no recently added
        // collection can be generated.
        RecentlyAddedCollection = new ObservableCollection<RecipeViewModel>();
        if( PersonalLaboratory.TryGenerateRecentlyAddedCollection( ownedDrinkCollection, out PersonalDrinkCollection personalCollection ) )
        {
          DrinkCollection filteredCollection = personalCollection.Recipes.FilteredCollection;
          // Shuffling before the cap means a collection larger than 10 shows a different random 10
          // on each refresh.
          filteredCollection.Shuffle();

          if( filteredCollection.Count > COLLECTION_SIZE_MAX )
          {
            filteredCollection = filteredCollection.Sublist( 0, COLLECTION_SIZE_MAX );
          }
          List<RecipeViewModel> recentlyAddedViewModels = RecipeViewModelAdapter.ToViewModel( filteredCollection );
          if( recentlyAddedViewModels.Count > 0 )
          {
            recentlyAddedViewModels[ 0 ].IsFirstInList = true;
          }
          RecentlyAddedCollection = new ObservableCollection<RecipeViewModel>( recentlyAddedViewModels );
        }

        // Same reset, shuffle and cap steps as the recently added row, applied to the in-stock
        // collection.
        InStockCollection = new ObservableCollection<RecipeViewModel>();
        if( PersonalLaboratory.TryGenerateInStockCollection( ownedDrinkCollection, out PersonalDrinkCollection personalInStockCollection ) )
        {
          DrinkCollection filteredCollection = personalInStockCollection.Recipes.FilteredCollection;
          filteredCollection.Shuffle();

          if( filteredCollection.Count > COLLECTION_SIZE_MAX )
          {
            filteredCollection = filteredCollection.Sublist( 0, COLLECTION_SIZE_MAX );
          }
          List<RecipeViewModel> inStockViewModels = RecipeViewModelAdapter.ToViewModel( filteredCollection );
          if( inStockViewModels.Count > 0 )
          {
            inStockViewModels[ 0 ].IsFirstInList = true;
          }
          InStockCollection = new ObservableCollection<RecipeViewModel>( inStockViewModels );
        }

        // Recently viewed drinks are taken from persisted history, limited to the drinks passed
        // in, and kept in stored order without shuffling.
        DrinkCollection recentlyViewedCollection = PersistentUtility.GetRecentlyViewed( ownedDrinkCollection );
        // When the history is empty, the property is not reassigned, so it keeps its previous
        // value: null before the first non-empty refresh, otherwise the last list shown.
        if( recentlyViewedCollection.Count > 0 )
        {
          if( recentlyViewedCollection.Count > COLLECTION_SIZE_MAX )
          {
            recentlyViewedCollection = recentlyViewedCollection.Sublist( 0, COLLECTION_SIZE_MAX );
          }
          List<RecipeViewModel> recentlyViewedViewModels = RecipeViewModelAdapter.ToViewModel( recentlyViewedCollection );
          if( recentlyViewedViewModels.Count > 0 )
          {
            recentlyViewedViewModels[ 0 ].IsFirstInList = true;
          }
          RecentlyViewedCollection = new ObservableCollection<RecipeViewModel>( recentlyViewedViewModels );
        }
      }

      private async Task PushPage( Xamarin.Forms.Page p, bool animate = true )
      {
        // A null page is ignored silently; both page properties stay null until Refresh runs.
        if( p == null )
        {
          return;
        }

        // Navigation is marshalled to the UI thread, and the main page is cast to RootPage, so a
        // different main page type throws InvalidCastException.
        await Device.InvokeOnMainThreadAsync( () =>
        {
          ( (RootPage)Xamarin.Forms.Application.Current.MainPage ).Detail.Navigation.PushAsync( p, animate );
        } );
      }
    }

    /// <summary>
    /// Holds one instruction step: its order label and its text, both kept as strings.
    /// </summary>
    public class RecipeInstructionViewModel
    {
      public string Order { get; set; }
      public string Text { get; set; }

      public RecipeInstructionViewModel( string order, string text )
      {
        Order = order;
        Text = text;
      }
    }
}
