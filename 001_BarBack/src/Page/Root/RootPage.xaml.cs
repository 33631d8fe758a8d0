/*
 * Hosts the app's flyout menu and swaps the detail area between pages, reusing instances kept in a
 * cache keyed by page type. LoadPages fills the cache with the home, recipe contents and inventory
 * pages. Menu selections and RedirectToPage read and refill that cache. The back button sends the
 * menu target pages and recipe results to the home page instead of leaving.
 */
#nullable enable
using BarBack.Common.Interface;
using BarBack.Page.Home;
using BarBack.Page.Inventory;
using BarBack.Page.Recipe;
using BarBack.Page.Recipe.Result;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BarBack.Page.Root
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class RootPage : FlyoutPage
	{
		Dictionary<Type, Xamarin.Forms.Page> CachedPages;
		/// <summary>
		/// Seeded with RecipeResultPage, then extended in the constructor with every menu target
		/// type.
		/// </summary>
		List<Type> HomeRedirectionPages;
		public RootPage()
		{
			CachedPages = new Dictionary<Type, Xamarin.Forms.Page>();
			HomeRedirectionPages = new List<Type>() { typeof(RecipeResultPage) };
			InitializeComponent();
			RootPageNavigation.ListView.ItemSelected += OnItemSelected;
			// The cast assumes the navigation view's BindingContext is a
			// RootPageNavigationViewModel.
			HomeRedirectionPages.AddRange(((RootPageNavigationViewModel)RootPageNavigation.BindingContext).MenuItems.Select(x => x.Target).ToList());
		}

		public async Task<bool> LoadPages(CancellationToken token)
		{
			int tryCount = 0;
			bool success = false;
			// Up to ten attempts build the pages on a background task; cancellation stops further
			// attempts but not one already running.
			while (!token.IsCancellationRequested && !success && tryCount < 10)
			{
				try
				{
					tryCount++;
					await Task.Run(() =>
					{
						AddPageToCache(new HomePage());
						AddPageToCache(new RecipeTableOfContentsPage());
						AddPageToCache(new InventoryPage());
					});
					success = true;
				}
				catch (Exception)
				{

				}
			}
			// If every background attempt failed, one last attempt builds the pages on the calling
			// thread.
			if (!success)
			{
				try
				{
					AddPageToCache(new HomePage());
					AddPageToCache(new RecipeTableOfContentsPage());
					AddPageToCache(new InventoryPage());
					success = true;
				}
				catch (Exception)
				{

				}
			}
			return success;
		}

		public async void RedirectToPage(Type pageType, bool refresh = true)
		{
			Xamarin.Forms.Page? page = null;
			// Since != binds before | and | before &&, this reads (not iOS or refresh) and cached;
			// on iOS with refresh false a fresh instance replaces the cached one.
			if (
				Device.RuntimePlatform != Device.iOS | refresh &&
				CachedPages.ContainsKey(pageType)
			) page = CachedPages[pageType];
			// Only a page taken from the cache is refreshed, because a new instance has not been
			// assigned yet.
			if (page is IRefreshable refreshable) refreshable.Refresh();
			if (page == null && System.Activator.CreateInstance(pageType) is Xamarin.Forms.Page newHomePage)
			{
				// The type is passed explicitly because T here is Xamarin.Forms.Page, which would
				// otherwise become the cache key.
				AddPageToCache(newHomePage, pageType);
				page = newHomePage;
			}
			await Device.InvokeOnMainThreadAsync(() =>
			{
				Detail = new NavigationPage(page);
			});
		}

		protected override bool OnBackButtonPressed()
		{
			var currentPage = Detail.Navigation.NavigationStack.Last();
			if (
				currentPage != null &&
				!(currentPage is HomePage) &&
				HomeRedirectionPages.Contains(currentPage.GetType())
			)
			{
				// The redirect is async void, so true is returned before the home page is shown.
				RedirectToPage(typeof(HomePage));
				return true;
			}
			else return base.OnBackButtonPressed();
		}

		void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			// Clearing the selection below raises this event again with null, which this check
			// ignores.
			if (e.SelectedItem is not RootMenuItemViewModel item) return;
			if (CachedPages.ContainsKey(item.Target))
				RedirectToPage(item.Target);
			else
			{
				// Pages that are not cached are created fresh on every selection and are never
				// added to the cache.
				var newPage = System.Activator.CreateInstance(item.Target);
				if (newPage is PopupPage popupPage)
				{
					_ = PopupNavigation.Instance.PushAsync(popupPage);
				}
				else if (newPage is Xamarin.Forms.Page page)
				{
					if (string.IsNullOrEmpty(page.Title)) page.Title = item.Title;
					Device.InvokeOnMainThreadAsync(() =>
					{
						Detail = new NavigationPage(page);
					});
				}
			}
			IsPresented = false;
			// Resetting the selection lets the same menu item be tapped again and still raise
			// ItemSelected.
			RootPageNavigation.ListView.SelectedItem = null;
		}

		private void AddPageToCache<T>(T page, Type? type = null) where T : Xamarin.Forms.Page
		{
			// Without an explicit type the key is the static type T; an existing entry for that
			// key is replaced.
			if (type == null) type = typeof(T);
			if (CachedPages.ContainsKey(type)) CachedPages.Remove(type);
			CachedPages.Add(type, page);
		}
	}
}
