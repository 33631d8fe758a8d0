/*
 * Shows a list of selectable items in a popup and hands the user's choice back through a
 * TaskCompletionSource. The constructor links each item back to the popup, records the original
 * order and binds an observable copy to the list view. When search is enabled, each text change
 * restarts a delay, and only the last change triggers PerformSearch. PerformSearch edits the bound
 * collection in place so that it keeps the original order. Selecting an item, clearing and closing
 * all go through Close, which removes the popup and completes Result.
 */
using Rg.Plugins.Popup.Pages;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Services;
using System.Collections.ObjectModel;

namespace BarBack.Page.Control.Selector
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SelectorPopup : PopupPage
    {
        /// <summary>
        /// Debounce window: a search runs only after this many milliseconds pass with no further
        /// text change.
        /// </summary>
        private int SEARCH_DELAY_MS = 500;
        private CancellationTokenSource SearchToken;

        public List<int> ItemOrder { get; private set; }
        private bool ResultHasValue { get; set; }
        /// <summary>
        /// Callers await Result.Task; Close completes it, and ResultHasValue ensures it completes
        /// only once.
        /// </summary>
        public TaskCompletionSource<SelectorResult> Result;
        public List<SelectorItemViewModel> OriginalItems { get; set; }
        public ObservableCollection<SelectorItemViewModel> ObservableCollection { get; set; }

        public SelectorPopup(List<SelectorItemViewModel> items, string popupTitle = null) : this(items, popupTitle, false, false)
        {

        }
		public SelectorPopup (List<SelectorItemViewModel> items, string popupTitle, bool displaySearchBar, bool displayClearButton)
		{
            Result = new TaskCompletionSource<SelectorResult>();
            SearchToken = new CancellationTokenSource();
            InitializeComponent();
            SelectorItems.ItemTemplate = new DataTemplate(LoadDataTemplate);
            // Setting Popup on each item lets the item call back into OnSelection.
            items.ForEach(x => {
                x.Popup = this;
                x.IsVisible = true;
            });
            ItemOrder = items.Select(x => x.ID).ToList();
            // OriginalItems is a separate list, so removals from ObservableCollection leave the
            // reference order that PerformSearch filters and sorts against unchanged.
            OriginalItems = new List<SelectorItemViewModel>(items);
            ObservableCollection = new ObservableCollection<SelectorItemViewModel>(items ?? new List<SelectorItemViewModel>());
            SelectorItems.ItemsSource = ObservableCollection;
            if (!string.IsNullOrEmpty(popupTitle))
            {
                PopupTitle.Text = popupTitle;
            }
            // The search bar for the current platform is the only one shown, and neither is shown
            // on other platforms.
            AndroidSearch.IsVisible = displaySearchBar && Device.RuntimePlatform == "Android";
            iOSSearch.IsVisible = displaySearchBar && Device.RuntimePlatform == "iOS";
            ClearButton.IsVisible = displayClearButton;
        }

        private void OnSearch(object sender, TextChangedEventArgs e)
        {
            // Swapping in a new token and cancelling the old one ends any pending delay as
            // cancelled, so OnlyOnRanToCompletion skips its continuation. For example, typing "a"
            // then "ab" within 500 ms searches only "ab".
            Interlocked.Exchange(ref SearchToken, new CancellationTokenSource()).Cancel();
            Task.Delay(TimeSpan.FromMilliseconds(SEARCH_DELAY_MS), SearchToken.Token).ContinueWith(_ =>
            {
                if (Device.RuntimePlatform == "iOS")
                {
                    Device.BeginInvokeOnMainThread(() => PerformSearch(e.NewTextValue));
                }
                else
                {
                    PerformSearch(e.NewTextValue);
                }
            }, CancellationToken.None, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.FromCurrentSynchronizationContext());
        }

        public void OnSelection(SelectorItemViewModel item)
        {
            // A null item counts as a plain close, not a selection.
            Close(item == null ? SelectorResult.CLOSE : SelectorResult.WithSelection(item.ID));
        }

        private void OnClear(object sender, EventArgs e)
        {
            Close(SelectorResult.CLEAR);
        }

        private void OnClose(object sender, EventArgs e)
        {
            Close(SelectorResult.CLOSE);
        }

        private async void Close(SelectorResult result)
        {
            // Later calls return here, so SetResult is never called a second time, which would
            // throw.
            if (ResultHasValue)
            {
                return;
            }
            ResultHasValue = true;
            if (PopupNavigation.Instance.PopupStack.Count > 0)
                await PopupNavigation.Instance.PopAsync();
            Result.SetResult(result);
        }

        private void PerformSearch(string searchText)
        {
            // Matching ignores case because both the search text and the item text are
            // upper-cased, and it checks Text or a non-empty Subtext.
            searchText = searchText?.ToUpper();
            List<SelectorItemViewModel> updatedItems;
            if (string.IsNullOrEmpty(searchText))
            {
                updatedItems = OriginalItems;
            }
            else
            {
                updatedItems = OriginalItems.Where(x => x.Text.ToUpper().Contains(searchText) || (!string.IsNullOrEmpty(x.Subtext) && x.Subtext.ToUpper().Contains(searchText))).ToList();
            }
            List<int> newItemIds = updatedItems.Select(x => x.ID).ToList();
            // Iterating backwards keeps RemoveAt from shifting the indices not yet visited.
            for (int index = ObservableCollection.Count - 1; index >= 0; index--)
            {
                SelectorItemViewModel item = ObservableCollection[index];
                if (!newItemIds.Contains(item.ID))
                {
                    ObservableCollection.RemoveAt(index);
                }
            }
            List<int> idsInCollection = new List<int>();
            ObservableCollection.ForEach(x => idsInCollection.Add(x.ID));
            // Missing matches are reinserted before the first shown item that comes later in the
            // original order. Example: originals A,B,C,D and collection A,D. B (index 1) goes
            // before D (index 3, after A at 0), giving A,B,D, then C goes before D, giving
            // A,B,C,D.
            for (int originalIndex = 0; originalIndex < OriginalItems.Count; originalIndex++)
            {
                SelectorItemViewModel item = OriginalItems[originalIndex];
                if (!idsInCollection.Contains(item.ID) && newItemIds.Contains(item.ID))
                {
                    bool inserted = false;
                    for (int index = 0; index < ObservableCollection.Count; index++)
                    {
                        int itemIndex = OriginalItems.IndexOf(ObservableCollection[index]);
                        if (itemIndex > originalIndex && index == 0)
                        {
                            ObservableCollection.Insert(0, item);
                            inserted = true;
                        }
                        else if (index != 0 && OriginalItems.IndexOf(ObservableCollection[index - 1]) < originalIndex && itemIndex > originalIndex)
                        {
                            ObservableCollection.Insert(index, item);
                            inserted = true;
                        }
                        if (inserted)
                        {
                            break;
                        }
                    }
                    // No later item was found, so the item belongs at the end.
                    if (!inserted)
                    {
                        ObservableCollection.Add(item);
                    }
                }
            }
            // The list returns to the top after every filter change.
            SelectorItems.ScrollTo(0, position: ScrollToPosition.Start);
        }
    }
}
