/*
 * Shows a recipe in a popup bound to the given view model, lets the user toggle its bookmark and
 * close, and exposes a task that completes when the popup disappears so callers can await
 * dismissal.
 */
using Rg.Plugins.Popup.Services;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using SkiaSharp;
using Rg.Plugins.Popup.Pages;

namespace BarBack.Page.Recipe.Info
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RecipePreviewPopup : PopupPage
    {
        RecipeViewModel RecipeViewModel { get; }
        TaskCompletionSource<bool> ClosedResult { get; set; }
        /// <summary>
        /// Read this only after OnAppearing has run, since ClosedResult is null until then.
        /// </summary>
        public Task PopupClosedTask { get { return ClosedResult.Task; } }
        public RecipePreviewPopup(RecipeViewModel vm)
        {
            InitializeComponent();
            this.RecipeViewModel = vm;
            this.BindingContext = vm;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // A fresh source for each appearance gives every showing its own completion, which the
            // matching OnDisappearing completes exactly once.
            ClosedResult = new TaskCompletionSource<bool>();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            ClosedResult.SetResult(true);
        }

        void OnBookmark(object sender, EventArgs e)
        {
            RecipeViewModel.IsBookmarked = !RecipeViewModel.IsBookmarked;
        }
        void OnClose(object sender, EventArgs e)
        {
            if (PopupNavigation.Instance.PopupStack.Count > 0)
            {
                // Pops every popup on the stack, not just this one; the count check skips the call
                // when the stack is empty.
                PopupNavigation.Instance.PopAllAsync();
            }
        }
    }
}
