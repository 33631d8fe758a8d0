/*
 * Shows a support popup with three actions: close, rate the app in its store, and tip through
 * BillingUtility. Each action that completes pops every popup on the navigation stack, not just
 * this one.
 */
using System;

using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;

using BarBack.Utility;

namespace BarBack.Page.Other
{
    public partial class SupportPopup : PopupPage
    {
        #region Lifecycle

        public SupportPopup()
        {
            InitializeComponent();
        }

        #endregion

        #region User Methods

        private void OnClose(object sender, EventArgs e)
        {
            // Popping is skipped when no popup is on the stack.
            if (PopupNavigation.Instance.PopupStack.Count > 0)
                PopupNavigation.Instance.PopAllAsync();
        }

        async private void OnRateClick(object sender, EventArgs e)
        {
            // Android gets the Play Store link; every other platform, iOS included, gets the App
            // Store link.
            var url = Device.RuntimePlatform == Device.Android ? new Uri("http://play.google.com/store/apps/details?id=com.example.barback") : new Uri("https://apps.apple.com/us/app/barback-cocktail-assistant/id0000000000");

            if (await Launcher.CanOpenAsync(url))
            {
                await Launcher.OpenAsync(url);
            }

            // Runs even when the store link could not be opened.
            if (PopupNavigation.Instance.PopupStack.Count > 0)
                await PopupNavigation.Instance.PopAllAsync();
        }

        async private void OnTipClick(object sender, EventArgs e)
        {
            // When the tip call returns false, the popup stays open and no thanks message is
            // shown.
            if (!await BillingUtility.TipTheBarBackAsync())
                return;

            if (PopupNavigation.Instance.PopupStack.Count > 0)
                await PopupNavigation.Instance.PopAllAsync();

            MessageUtility.ShortMessage("Thanks for the tip!");
        }

        #endregion
    }
}
