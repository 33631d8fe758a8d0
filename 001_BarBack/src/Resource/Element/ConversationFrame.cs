/*
 * Makes a rounded view start hidden at zero scale and grow to full size. This happens the first
 * time it gets a non-null binding context, after an optional delay, anchored at the bottom corner
 * on the speaker's side.
 */
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;

namespace BarBack.Resource.Element
{
    /// <summary>
    /// A conversation bubble: a PancakeView that grows in from its speaker's side once it gets
    /// its item, after AnimationDelay milliseconds.
    /// </summary>
    public class ConversationFrame : PancakeView
    {
        public static readonly BindableProperty AnimationRightToLeftProperty =
            BindableProperty.Create(nameof(AnimationRightToLeft), typeof(bool), typeof(ConversationFrame), false);

        public static readonly BindableProperty AnimationDelayProperty =
            BindableProperty.Create(nameof(AnimationDelay), typeof(int), typeof(ConversationFrame), 0);

        private const uint ANIMATION_DURATION_MS = 250;

        /// <summary>
        /// Makes the animation play once per instance; later binding context changes leave the view
        /// as it is.
        /// </summary>
        private bool m_HasAnimated;

        public bool AnimationRightToLeft
        {
            get { return (bool)GetValue(AnimationRightToLeftProperty); }
            set { SetValue(AnimationRightToLeftProperty, value); }
        }

        public int AnimationDelay
        {
            get { return (int)GetValue(AnimationDelayProperty); }
            set { SetValue(AnimationDelayProperty, value); }
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            if (BindingContext == null || m_HasAnimated)
            {
                return;
            }

            m_HasAnimated = true;
            Animate();
        }

        private async void Animate()
        {
            // An anchor of 1 grows the bubble from its right edge, 0 from its left; AnchorY 1
            // keeps the bottom fixed.
            AnchorX = AnimationRightToLeft ? 1 : 0;
            AnchorY = 1;
            // Scale 0 hides the view during the delay, so it does not show at full size first.
            ScaleX = 0;
            ScaleY = 0;

            if (AnimationDelay > 0)
            {
                await Task.Delay(AnimationDelay);
            }

            // Both axes scale together over 250 ms. The method is async void, so the caller does
            // not wait for the animation.
            await Task.WhenAll(
                this.ScaleXTo(1, ANIMATION_DURATION_MS, Easing.SinInOut),
                this.ScaleYTo(1, ANIMATION_DURATION_MS, Easing.SinInOut));
        }
    }
}
