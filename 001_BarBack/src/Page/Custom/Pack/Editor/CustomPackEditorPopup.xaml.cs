/*
 * Popup for creating or editing a custom drink pack's name, subdescription and description. The
 * constructor fills the editors only when the pack's model already exists in the database. As the
 * user types, the three text-changed handlers strip newlines and refresh length counters. Apply
 * writes the trimmed text back to the view model, rejects an empty name, commits the model and
 * closes, while Cancel only closes. Callers await SavedResult, which Close completes once with
 * true or false before popping the popups.
 */
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BarBack.Utility;
using BarBack.Core.Flyweight;
using BarBack.Core.Model.UserDefModel;

namespace BarBack.Page.Custom.Pack.Editor
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomPackEditorPopup : PopupPage
    {
        /// <summary>
        /// Completes with true after a successful apply and false on cancel; callers await its
        /// Task.
        /// </summary>
        public TaskCompletionSource<bool> SavedResult;

        private CustomPackViewModel Pack { get; set; }

        /// <summary>
        /// Guards Close so SetResult runs only once, since a second SetResult on the same source
        /// throws.
        /// </summary>
        private bool SavedResultHasValue { get; set; }

        public CustomPackEditorPopup(CustomPackViewModel pack)
        {
            Pack = pack;
            SavedResult = new TaskCompletionSource<bool>();
            BindingContext = this;
            InitializeComponent();

            if (pack.Model.ExistsInDataBase)
            {
                PopupTitle.Text = "Edit Custom Drink Pack";
                NameEditor.Text = pack.Name;
                SubdescriptionEditor.Text = pack.Subdescription;
                DescriptionEditor.Text = pack.Description;
            }
        }

        protected void NameEditorTextChanged(object sender, TextChangedEventArgs e)
        {
            int length = 0;
            if (!string.IsNullOrEmpty(NameEditor.Text))
            {
                // Setting Text here raises this handler again; the second pass finds no newline
                // and only recounts.
                NameEditor.Text = NameEditor.Text.Replace(Environment.NewLine, "");

                length = NameEditor.Text.Length;
            }
            NameEditorRemainingText.Text = $"{length}/{NameEditor.MaxLength}";
        }

        protected void SubdescriptionEditorTextChanged(object sender, TextChangedEventArgs e)
        {
            int length = 0;
            if (!string.IsNullOrEmpty(SubdescriptionEditor.Text))
            {
                SubdescriptionEditor.Text = SubdescriptionEditor.Text.Replace(Environment.NewLine, "");

                length = SubdescriptionEditor.Text.Length;
            }
            SubdescriptionEditorRemainingText.Text = $"{length}/{SubdescriptionEditor.MaxLength}";
        }

        protected void DescriptionEditorTextChanged(object sender, TextChangedEventArgs e)
        {
            int length = 0;
            if (!string.IsNullOrEmpty(DescriptionEditor.Text))
            {
                DescriptionEditor.Text = DescriptionEditor.Text.Replace(Environment.NewLine, "");

                length = DescriptionEditor.Text.Length;
            }
            DescriptionEditorRemainingText.Text = $"{length}/{DescriptionEditor.MaxLength}";
        }

        /// <summary>
        /// Returning false keeps a tap outside the popup from dismissing it, so SavedResult is
        /// completed only through Apply or Cancel.
        /// </summary>
        protected override bool OnBackgroundClicked()
        {
            return false;
        }

        private void OnApply(object sender, EventArgs e)
        {
            // The timestamp is refreshed for a new pack or a renamed one, so this check must run
            // before Pack.Name is overwritten below; the comparison uses the untrimmed editor
            // text.
            if (!Pack.Model.ExistsInDataBase || !Pack.Name.Equals(NameEditor.Text))
            {
                Pack.Model.Timestamp = DateTime.Now;
            }
            Pack.Name = NameEditor.Text?.Trim().Replace(Environment.NewLine, "");
            Pack.Subdescription = SubdescriptionEditor.Text?.Trim().Replace(Environment.NewLine, "");
            // Description is trimmed only, unlike the two fields above.
            Pack.Description = DescriptionEditor.Text?.Trim();

            // With an empty name the view model already holds the new values, but nothing is
            // committed and the popup stays open.
            if (string.IsNullOrEmpty(Pack.Name))
            {
                MessageUtility.ShortMessage("Name is required");
                return;
            }

            FlyweightManager.GetUserDefFlyweight<UserDefDrinkPack>().Commit(Pack.Model);

            Close(true);
        }

        private void OnCancel(object sender, EventArgs e)
        {
            Close(false);
        }

        private void Close(bool result)
        {
            if (SavedResultHasValue)
            {
                return;
            }
            SavedResultHasValue = true;

            SavedResult.SetResult(result);

            if (PopupNavigation.Instance.PopupStack.Count > 0)
            {
                // Pops every popup on the stack without animation, and the returned task is not
                // awaited.
                PopupNavigation.Instance.PopAllAsync(false);
            }
        }
    }
}
