/*
 * Keeps a content view's height tied to its width: the height request is recomputed whenever the
 * view's size or its ratio changes.
 */
using Xamarin.Forms;

namespace BarBack.Resource.Element
{
    /// <summary>
    /// A container whose height follows its width: Height = Width * AspectRatio.
    /// </summary>
    public class AspectRatioContainer : ContentView
    {
        public static readonly BindableProperty AspectRatioProperty =
            BindableProperty.Create(nameof(AspectRatio), typeof(double), typeof(AspectRatioContainer), 1d,
                propertyChanged: (bindable, oldValue, newValue) => ((AspectRatioContainer)bindable).UpdateHeight());

        public double AspectRatio
        {
            get { return (double)GetValue(AspectRatioProperty); }
            set { SetValue(AspectRatioProperty, value); }
        }

        public AspectRatioContainer()
        {
            // Width 300 with AspectRatio 0.5 sets HeightRequest to 150.
            SizeChanged += (sender, e) => UpdateHeight();
        }

        private void UpdateHeight()
        {
            // Before its first layout, the view's width is not positive, so no height is set yet.
            if (Width <= 0)
            {
                return;
            }

            double height = Width * AspectRatio;
            // Setting an unchanged HeightRequest is skipped, so it does not trigger another layout
            // pass and size change.
            if (HeightRequest != height)
            {
                HeightRequest = height;
            }
        }
    }
}
