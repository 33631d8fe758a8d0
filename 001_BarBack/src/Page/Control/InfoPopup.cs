/*
 * Shows a title and message in a popup and lets callers await ClosedResult.Task, which completes
 * with true the first time the close handler runs. That handler then pops the popup stack if it is
 * not empty.
 */
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BarBack.Page.Control
{

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InfoPopup : PopupPage
    {
        public TaskCompletionSource<bool> ClosedResult;
        private bool ClosedResultHasValue { get; set; }

        public InfoPopup(string title, string message)
        {
            ClosedResult = new TaskCompletionSource<bool>();
            InitializeComponent();
            PopupTitle.Text = title ?? string.Empty;
            
            PopupMessage.Text = message ?? string.Empty;
        }

        void OnClose(object sender, System.EventArgs e)
        {
            // SetResult throws if the task is already completed, so repeated close events stop
            // here.
            if (ClosedResultHasValue) return;
            ClosedResultHasValue = true;
            ClosedResult.SetResult(true);

            // Checking the count avoids calling PopAsync when the stack is empty.
            if (PopupNavigation.Instance.PopupStack.Count > 0)
                PopupNavigation.Instance.PopAsync();
        }
    }
}
