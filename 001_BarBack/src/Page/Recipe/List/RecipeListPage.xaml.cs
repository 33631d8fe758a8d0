/*
 * Shows a recipe list whose view model gets every drink, ordered by name and run through a filter
 * with the owned option added, plus a starting filter from the caller or from the in-stock
 * preference. Search text is debounced, so only a change left alone for 500 ms searches by name
 * and scrolls to the top. The filter page is built on first launch, then reused with the current
 * filter synced in before each push.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BarBack.Core.Drink;
using BarBack.Core.Drink.Filter;
using BarBack.Page.Load;
using BarBack.Page.Recipe.List.Filter;
using BarBack.Storage;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BarBack.Page.Recipe.List
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RecipeListPage : ContentPage
    {
        private RecipeListPageViewModel PageViewModel { get; }
		/// <summary>
		/// Replaced and cancelled on every search text change, so only the delay holding the newest
		/// token can finish.
		/// </summary>
		private CancellationTokenSource SearchToken;
		public RecipeFilterPage FilterPage
		{
			get;
			set;
		}

		public RecipeListPage() : this(null)
        {
        }

		private int SEARCH_DELAY_MS = 500;
        public RecipeListPage(DrinkFilter initialFilter = null)
        {
			RecipeCollectionView = new CollectionView();
			SearchToken = new CancellationTokenSource();
			
			var excludeOwnedFilter = new DrinkFilter();
			excludeOwnedFilter.AddInclusiveOwned();
			var recipes = excludeOwnedFilter.Filter(DrinkCollection.All().OrderByName());
			// A filter from the caller is used as is; otherwise the default starts empty and adds
			// in-stock only when that preference is on.
			if (initialFilter == null)
			{
				initialFilter = new DrinkFilter();
				if (PreferenceManager.IsInStockFilterOnByDefault)
				{
					initialFilter.AddInclusiveInStock();
				}
			}
			PageViewModel = new RecipeListPageViewModel(recipes, initialFilter);
			BindingContext = PageViewModel;

			InitializeComponent();

            // Sets the first toolbar item's icon by app theme; First throws if the page has no
            // toolbar items.
            if (Device.RuntimePlatform == Device.Android)
            {
                ((MenuItem)ToolbarItems.First()).IconImageSource = Application.Current.UserAppTheme == OSAppTheme.Light ? "ic_filter_lt.png" : "ic_filter_dt.png";
				
			}
		}

		private void OnSearch(object sender, TextChangedEventArgs e)
		{
			// Cancelling the old token ends any pending delay as cancelled, and
			// OnlyOnRanToCompletion then skips its search. E.g. three letters typed 100 ms apart
			// start three delays, but only the third searches.
			Interlocked.Exchange(ref SearchToken, new CancellationTokenSource()).Cancel();

			Task.Delay(TimeSpan.FromMilliseconds(SEARCH_DELAY_MS), SearchToken.Token)
				// Wait 0.5 seconds to search incase the search text change happens again.
				.ContinueWith(
					_ =>
					{
						PerformSearch(e.NewTextValue);

						// Scroll to top of list.
						if (PageViewModel.RecipeCollection.DrinkCollection.Count != 0)
						{
							// Runs on the captured UI context, so the view can be scrolled;
							// skipped when the list is empty, since index 0 would not exist.
							RecipeCollectionView.ScrollTo(0, position: ScrollToPosition.Start, animate: true);
						}
					},
					CancellationToken.None,
					TaskContinuationOptions.OnlyOnRanToCompletion,
					TaskScheduler.FromCurrentSynchronizationContext());
		}

		public async void OnFilterClicked(object sender, EventArgs e)
		{
			((SearchBar)AndroidSearch).Text = string.Empty;
			((SearchBar)iOSSearch).Text = string.Empty;

			await LaunchFilterPageAsync();
		}

		/// <summary>
		/// Builds or syncs on the calling thread, shows no loading popup and does not await the
		/// push.
		/// </summary>
		public void LaunchFilterPage(bool animate = true)
		{
			if (FilterPage == null)
			{
				InitializeFilterPage();
			}
			else
			{
				FilterPage.SyncFilter(PageViewModel.RecipeCollection.DrinkFilter);
			}

			Navigation.PushAsync(FilterPage, animate);
		}

		public async Task<bool> LaunchFilterPageAsync(bool animate = true)
		{
			// Initializing the filter page can take several seconds, so display a loading popup.
			if (FilterPage == null)
			{
				// The popup appears only when the page must be built; building then runs on the
				// thread pool.
				await PopupNavigation.Instance.PushAsync(new LoadingPopup(true), animate: false);

				await Task.Run(() =>
				{
					InitializeFilterPage();
				});
			}
			else
			{
				await Task.Run(() =>
				{
					FilterPage.SyncFilter(PageViewModel.RecipeCollection.DrinkFilter);
				});
			}

			if (FilterPage != null)
			{
				await Navigation.PushAsync(FilterPage, animate);
			}

			// Closes the loading popup, and any other open popup, after the push.
			if (PopupNavigation.Instance.PopupStack.Count > 0)
			{
				await PopupNavigation.Instance.PopAllAsync(animate: false);
			}

			return true;
		}

		private void PerformSearch(string text)
		{
			PageViewModel.RecipeCollection.OnNameSearch(text);
		}

		private void InitializeFilterPage()
		{
			FilterPage = new RecipeFilterPage(PageViewModel.RecipeCollection);
			// Added once per built page, so every time that page disappears, a non-empty list
			// scrolls back to the top.
			FilterPage.Disappearing += (object s, EventArgs a) =>
			{
				// Scroll to the top each time user leaves the page.
				if (PageViewModel.RecipeCollection.DrinkCollection.Count != 0)
				{
					RecipeCollectionView.ScrollTo(0, -1, ScrollToPosition.Start, true);
				}
			};
		}
    }
}
