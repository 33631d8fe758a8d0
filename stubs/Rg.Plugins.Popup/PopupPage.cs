// Stand-in for Rg.Plugins.Popup: PopupPage, a page shown over the others from the popup stack.
using System;
using System.Linq;
using Rg.Plugins.Popup.Interfaces.Animations;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Rg.Plugins.Popup.Pages
{
    /// <summary>
    /// A ContentPage whose popup settings are only stored. Animation, keyboard offset, system
    /// padding and background transparency change nothing here, whereas the real library applies
    /// them when showing the popup. SendBackgroundClick plays a background tap.
    /// </summary>
    public class PopupPage : ContentPage
    {
        public static readonly BindableProperty AnimationProperty = BindableProperty.Create(nameof(Animation), typeof(IPopupAnimation), typeof(PopupPage), null);
        public static readonly BindableProperty HasKeyboardOffsetProperty = BindableProperty.Create(nameof(HasKeyboardOffset), typeof(bool), typeof(PopupPage), true);
        public static readonly BindableProperty IsAnimationEnabledProperty = BindableProperty.Create(nameof(IsAnimationEnabled), typeof(bool), typeof(PopupPage), true);
        public static readonly BindableProperty HasSystemPaddingProperty = BindableProperty.Create(nameof(HasSystemPadding), typeof(bool), typeof(PopupPage), true);
        public static readonly BindableProperty CloseWhenBackgroundIsClickedProperty = BindableProperty.Create(nameof(CloseWhenBackgroundIsClicked), typeof(bool), typeof(PopupPage), true);
        public static readonly BindableProperty BackgroundInputTransparentProperty = BindableProperty.Create(nameof(BackgroundInputTransparent), typeof(bool), typeof(PopupPage), false);

        static PopupPage()
        {
            PageText.PopupStackProvider = () => PopupNavigation.Instance.PopupStack;
        }

        public IPopupAnimation Animation { get { return (IPopupAnimation)GetValue(AnimationProperty); } set { SetValue(AnimationProperty, value); } }
        public bool HasKeyboardOffset { get { return (bool)GetValue(HasKeyboardOffsetProperty); } set { SetValue(HasKeyboardOffsetProperty, value); } }
        public bool IsAnimationEnabled { get { return (bool)GetValue(IsAnimationEnabledProperty); } set { SetValue(IsAnimationEnabledProperty, value); } }
        public bool HasSystemPadding { get { return (bool)GetValue(HasSystemPaddingProperty); } set { SetValue(HasSystemPaddingProperty, value); } }
        public bool CloseWhenBackgroundIsClicked { get { return (bool)GetValue(CloseWhenBackgroundIsClickedProperty); } set { SetValue(CloseWhenBackgroundIsClickedProperty, value); } }
        public bool BackgroundInputTransparent { get { return (bool)GetValue(BackgroundInputTransparentProperty); } set { SetValue(BackgroundInputTransparentProperty, value); } }

        public event EventHandler BackgroundClicked;

        /// <summary>A tap outside the popup's content: true closes the popup.</summary>
        protected virtual bool OnBackgroundClicked()
        {
            return CloseWhenBackgroundIsClicked;
        }

        /// <summary>Taps the background as a user would; the popup is removed when OnBackgroundClicked says so.</summary>
        public async void SendBackgroundClick()
        {
            BackgroundClicked?.Invoke(this, EventArgs.Empty);
            if (OnBackgroundClicked() && PopupNavigation.Instance.PopupStack.Contains(this))
            {
                await PopupNavigation.Instance.RemovePageAsync(this);
            }
        }
    }
}
