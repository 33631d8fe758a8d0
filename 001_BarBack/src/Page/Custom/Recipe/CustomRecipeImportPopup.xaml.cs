/*
 * Lets the user paste a recipe code, decodes it into a drink and its instruction list, and hands
 * the outcome to an awaiting caller through a task: the decoded pair on success, or null on blank
 * input, a failed decode or a plain close.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BarBack.Core.Model.UserDefModel;
using BarBack.Core.Drink;
using BarBack.Utility;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BarBack.Page.Custom.Recipe
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomRecipeImportPopup : Rg.Plugins.Popup.Pages.PopupPage
    {
        /// <summary>
        /// Callers await this task; it completes once per popup, set either by a successful apply
        /// or by closing.
        /// </summary>
        public TaskCompletionSource<Tuple<UserDefDrink, List<UserDefInstruction>>> PopupImportResult;
        private bool PopupImportResultHasValue { get; set; }

        public CustomRecipeImportPopup()
        {
            PopupImportResult = new TaskCompletionSource<Tuple<UserDefDrink, List<UserDefInstruction>>>();
            BindingContext = this;
            InitializeComponent();
        }

        private void OnApply(object sender, EventArgs e)
        {
            // Check if valid code
            string code = Editor.Text;
            // Null or whitespace-only text is rejected here, so the close that follows yields a
            // null result.
            if (string.IsNullOrEmpty(code?.Trim()))
            {
                MessageUtility.ShortMessage("Import failed: Invalid code");
                OnClose(sender, e);
                return;
            }

            UserDefDrink drink;
            List<UserDefInstruction> instructions;
            string err;

            // Decode and validate code
            if (!DrinkDecoder.TryConvertFromCode(code, out drink, out instructions, out err))
            {
                MessageUtility.ShortMessage($"Import failed: {err}");
                OnClose(sender, e);
                return;
            }

            // The flag is set before closing so that OnClose skips SetResult(null), which would
            // throw on a task that is already completed.
            PopupImportResultHasValue = true;
            PopupImportResult.TrySetResult(new Tuple<UserDefDrink, List<UserDefInstruction>>(drink, instructions));
            OnClose(sender, e);
        }

        private void OnClose(object sender, EventArgs e)
        {
            if (!PopupImportResultHasValue)
            {
                PopupImportResultHasValue = true;
                PopupImportResult.SetResult(null);
            }

            if (PopupNavigation.Instance.PopupStack.Count > 0)
            {
                // Not awaited, so closing returns before the popups leave the stack.
                PopupNavigation.Instance.PopAllAsync(false);
            }
        }
    }
}
