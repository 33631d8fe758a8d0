/*
 * Shows a title and message with confirm and cancel buttons, and hands the user's choice back
 * through ConfirmationResult, whose Task a caller can await. Both button handlers route to Close,
 * which completes the result once and then pops the popup stack with animation.
 */
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Services;

namespace BarBack.Page.Control
{

    /// <summary>
    /// Popup for generic user confirmation requests
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConfirmationPopup : PopupPage
    {
        /// <summary>
        /// Completes with true on confirm and false on cancel. A fresh instance is created in the
        /// parameterless constructor, which both other constructors chain to.
        /// </summary>
        public TaskCompletionSource<bool> ConfirmationResult;
        /// <summary>
        /// Guards against a second SetResult, which would throw InvalidOperationException if both
        /// buttons were tapped.
        /// </summary>
        private bool ConfirmationResultHasValue { get; set; }

        public ConfirmationPopup()
        {
            this.ConfirmationResult = new TaskCompletionSource<bool>();
            InitializeComponent();
        }

        /// <summary>
        /// Basic confirmation popup with default confirm/cancel text
        /// </summary>
        /// <param name="title"></param>
        /// <param name="message"></param>
        public ConfirmationPopup(string title, string message)
            : this()
        {
            // A null title or message is shown as empty text.
            this.PopupTitle.Text = title ?? string.Empty;
            this.PopupMessage.Text = message ?? string.Empty;
        }

        /// <summary>
        /// Confirmation popup with custom text for the confirmation text
        /// </summary>
        /// <param name="title"></param>
        /// <param name="message"></param>
        /// <param name="confirmText"></param>
        /// <param name="cancelText"></param>
        public ConfirmationPopup(string title, string message, string confirmText, string cancelText)
            : this(title, message)
        {
            // A null or empty text keeps the button's existing text.
            if (!string.IsNullOrEmpty(confirmText))
            {
                this.ConfirmButtonText.Text = confirmText;
            }
            if (!string.IsNullOrEmpty(cancelText))
            {
                this.CancelButtonText.Text = cancelText;
            }
        }

        void OnConfirm(object sender, System.EventArgs e)
        {
            this.Close(true);
        }

        void OnCancel(object sender, System.EventArgs e)
        {
            this.Close(false);
        }

        private void Close(bool result)
        {
            // Taps after the first are ignored, so the first answer wins.
            if (this.ConfirmationResultHasValue) { return; }
            this.ConfirmationResultHasValue = true;
            this.ConfirmationResult.SetResult(result);
            // PopAllAsync removes every popup on the stack, not only this one.
            if (PopupNavigation.Instance.PopupStack.Count > 0)
            {
                PopupNavigation.Instance.PopAllAsync(true);
            }
        }
    }
}
