/*
 * Shows a list of items for filtering recipes by category, with a search box that narrows the list
 * in place. The constructor keeps the full item list plus an observable copy that the page binds
 * to. Each text change waits 500 ms and cancels any earlier pending wait, so only the last text
 * typed gets searched. The search removes non-matching entries and re-inserts matching ones in
 * their original order, so the list view receives single changes instead of a full reset.
 * PopupClosedTask is created when the page appears and completed when it disappears.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BarBack.Common;
using BarBack.Common.Interface;
using BarBack.Common.ViewModel;
using Rg.Plugins.Popup.Pages;
using Plugin.InAppBilling;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Internals;
using System.Threading;
using System.Collections.ObjectModel;

namespace BarBack.Page.Recipe.List.Filter
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RecipeFilterCategoryPopup : PopupPage
    {
        /// <summary>
        /// Token for the most recent pending search delay; it is replaced on every text change.
        /// </summary>
        CancellationTokenSource SearchToken;
        RecipeFilterCategoryPopupViewModel PageViewModel { get; }
        TaskCompletionSource<bool> ClosedPopupTaskCompletionSource { get; set; }
        public Task PopupClosedTask => ClosedPopupTaskCompletionSource.Task;
        int SEARCH_DELAY_MS = 500;

		public RecipeFilterCategoryPopup(string title, List<BaseViewModel> items)
		{
            SearchToken = new CancellationTokenSource();

            PageViewModel = new RecipeFilterCategoryPopupViewModel()
            {
                Title = title,
                DisplaySearchBar = items.Count > 20,
                OriginalItems = items,
                ObservableCollection = new ObservableCollection<BaseViewModel>(items)
            };
            BindingContext = PageViewModel;

			InitializeComponent();
		}

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // A new source is needed for each appearance because SetResult on a completed source
            // throws.
            ClosedPopupTaskCompletionSource = new TaskCompletionSource<bool>();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Clearing the filter restores every item, so the next opening starts with the full
            // list.
            PerformSearch(string.Empty);
            ClosedPopupTaskCompletionSource.SetResult(true);
        }

        void OnSearch(object sender, TextChangedEventArgs e)
        {
            // Cancelling the old delay leaves its task Canceled, and OnlyOnRanToCompletion then
            // drops that continuation. If "gin" is typed quickly, only the search for "gin" runs,
            // 500 ms after the last key.
            CancellationTokenSource oldToken = Interlocked.Exchange(ref SearchToken, new CancellationTokenSource());
            oldToken.Cancel();
            Task.Delay(TimeSpan.FromMilliseconds(SEARCH_DELAY_MS), SearchToken.Token)
                .ContinueWith(t =>
                {
                    if (Device.RuntimePlatform == Device.iOS)
                    {
                        Device.BeginInvokeOnMainThread(() => PerformSearch(e.NewTextValue));
                    }
                    else
                    {
                        PerformSearch(e.NewTextValue);
                    }

                }, CancellationToken.None, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.FromCurrentSynchronizationContext());
        }

        void PerformSearch(string searchText)
        {
            searchText = searchText?.ToUpper();
            // Matching is a case-insensitive substring test on AltName, and items without
            // IWithName never match a non-empty search.
            var filteredItems = string.IsNullOrEmpty(searchText)
                ? PageViewModel.OriginalItems
                : PageViewModel.OriginalItems.Where(x => x is IWithName nameData && nameData.AltName.ToUpper().Contains(searchText)).ToList();



            var newUidsInCollection = filteredItems
                .Where(x => x is IWithVariableUID)
                .Select(x => ((IWithVariableUID)x).UID).ToList();

            // Walks backward so that RemoveAt does not shift entries that are still to be checked.
            // Entries without a UID are kept.
            for (int i = PageViewModel.ObservableCollection.Count - 1; i >= 0; i--)
            {
                var item = PageViewModel.ObservableCollection[i];
                if (!(item is IWithVariableUID withUid) || newUidsInCollection.Contains(withUid.UID))
                    continue;

                PageViewModel.ObservableCollection.RemoveAt(i);
            }

            var uidsInCollection = new List<object>();
            PageViewModel.ObservableCollection.ForEach(x =>
            {
                if (x is IWithVariableUID withUid)
                {
                    uidsInCollection.Add(withUid.UID);
                }
            });


            for (int i = 0; i < PageViewModel.OriginalItems.Count; i++)
            {
                var item = PageViewModel.OriginalItems[i];
                // Only items that match and are not already shown get inserted.
                if (!(item is IWithVariableUID withUid) || uidsInCollection.Contains(withUid.UID) || !newUidsInCollection.Contains(withUid.UID))
                    continue;

                bool added = false;
                // Inserts before the first entry whose original index is past i, with its
                // predecessor before i. If the shown entries sit at original indices 0 and 4, item
                // 2 goes in at k=1. If no such entry exists, the item is appended.
                for (int k = 0; k < PageViewModel.ObservableCollection.Count; k++)
                {
                    var collectionItemIndexOriginal = PageViewModel.OriginalItems.IndexOf(PageViewModel.ObservableCollection[k]);
                    if (collectionItemIndexOriginal > i && k == 0)
                    {
                        PageViewModel.ObservableCollection.Insert(0, item);
                        added = true;
                    }
                    else if(k != 0 && PageViewModel.OriginalItems.IndexOf(PageViewModel.ObservableCollection[k - 1]) < i && collectionItemIndexOriginal > i)
                    {
                        PageViewModel.ObservableCollection.Insert(k, item);
                        added = true;
                    }

                    if (added)
                        break;
                }

                if(!added)
                    PageViewModel.ObservableCollection.Add(item);
            }

            // Scrolls back to the top after each filter pass.
            RecipeFilterCategoryItems.ScrollTo(0, animate: true);
        }
	}
}
