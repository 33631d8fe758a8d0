/*
 * A popup page that shows a fixed disclaimer text and closes through a bindable command.
 */
using System.Windows.Input;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BarBack.Page.Other
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DisclaimerPopup : PopupPage
    {
        public ICommand OnCloseCommand { get; }

        public DisclaimerPopup()
        {
            OnCloseCommand = new Command(Close);
            // Bindings in the page's markup resolve against this page's own properties.
            BindingContext = this;
            InitializeComponent();
            // Info is only assigned by InitializeComponent, so this must come after that call.
            Info.Text = "BarBack is for entertainment purposes only and is intended for adults of legal drinking age.\r\n\r\nBarBack does not own any of the recipes listed, created, or added to the application, including custom creations.\r\n\r\nWe do not accept responsibility for any damages to property, yourself, or anyone else as a result of alcohol consumption.\r\n\r\nBarBack reminds you to drink responsibly, and to never drink and drive. Stay safe.";
        }

        private void Close()
        {
            // With no popups on the stack, closing does nothing.
            if (PopupNavigation.Instance.PopupStack.Count > 0)
            {
                // Closes every open popup, not just this one, with animation.
                PopupNavigation.Instance.PopAllAsync(true);
            }
        }
    }
}
