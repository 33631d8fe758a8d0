/*
 * Shows a popup for editing a drink's notes, with the editor prefilled from the drink's user data.
 * Apply writes the text back, then closes; closing completes PopupClosedResult with true and pops
 * every open popup.
 */
using Rg.Plugins.Popup.Pages;
using System;
using Xamarin.Forms;
using System.Threading.Tasks;
using BarBack.Core.Drink.Interface;
using Rg.Plugins.Popup.Services;

using Xamarin.Forms.Xaml;

namespace BarBack.Page.Recipe.Info
{
    [Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class RecipeNotesEditorPopup : PopupPage
    {
        /// <summary>
        /// Awaiting its Task tells callers when the popup is done; the result is true whether or
        /// not notes were applied.
        /// </summary>
        public TaskCompletionSource<bool> PopupClosedResult;
        private IDrink Drink { get; set; }
        private bool PopupClosedResultHasValue { get; set; }

        public RecipeNotesEditorPopup(IDrink drink)
        {
            Drink = drink;

            PopupClosedResult = new TaskCompletionSource<bool>();
            BindingContext = this;

            InitializeComponent();

            // Null notes show as an empty editor.
            Editor.Text = drink.UserData.Notes ?? string.Empty;
        }

        private void OnApply(object sender, EventArgs e)
        {
            Drink.UserData.Notes = Editor.Text;

            OnClose(sender, e);
        }

        private void OnClose(object sender, EventArgs e)
        {
            // Stops a second close from calling SetResult again, which would throw.
            if (PopupClosedResultHasValue)
                return;

            PopupClosedResultHasValue = true;

            PopupClosedResult.SetResult(true);

            // Clears the whole popup stack, not just this popup, and is not awaited.
            if (PopupNavigation.Instance.PopupStack.Count > 0)
                PopupNavigation.Instance.PopAllAsync(false);
        }
    }
}
