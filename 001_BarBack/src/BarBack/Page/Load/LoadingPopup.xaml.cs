/*
 * Loading popup that spins an image while shown. The back button and background taps do not
 * dismiss it, so whatever pushed it must pop it. Spinning is off when the caller passes false or
 * battery saver is on.
 */
using System;
using System.Threading;

using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Pages;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BarBack.Page.Load
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoadingPopup : PopupPage
    {
        private CancellationTokenSource AnimationTokenSource;
        private bool Animate { get; }

        public LoadingPopup(bool animate = true)
        {
            AnimationTokenSource = new CancellationTokenSource();
            // Battery saver is checked only here, so changing it later does not start or stop the
            // spinning.
            Animate = animate && Battery.EnergySaverStatus != EnergySaverStatus.On;
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            if (Animate)
            {
                StartAnimation();
            }
        }

        protected override bool OnBackButtonPressed()
        {
            return true;
        }

        protected override bool OnBackgroundClicked()
        {
            return false;
        }

        protected override void OnDisappearing()
        {
            // Ends the loop once the current rotation finishes.
            AnimationTokenSource.Cancel();
        }

        private async void StartAnimation()
        {
            while (!AnimationTokenSource.IsCancellationRequested)
            {
                // Each pass turns twice over two seconds. Resetting to 0 lets the next
                // RotateTo(720) again cover two turns rather than none.
                await Image.RotateTo(720, 2000, Easing.SinInOut);
                Image.Rotation = 0;
            }
        }
    }
}
