// Stand-in for Xamarin.Forms.PancakeView: a ContentView with corners, border, shadow and gradient (kept as values, nothing is drawn).
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace Xamarin.Forms.PancakeView
{
    /// <summary>
    /// Only stores the values; unlike the real PancakeView, nothing is clipped, bordered, shadowed
    /// or painted with the gradient.
    /// </summary>
    public class PancakeView : ContentView
    {
        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(CornerRadius), typeof(PancakeView), default(CornerRadius));
        public static readonly BindableProperty BorderProperty = BindableProperty.Create(nameof(Border), typeof(Border), typeof(PancakeView), null,
            propertyChanged: (b, o, n) => ((PancakeView)b).Adopt((BindableObject)n));
        public static readonly BindableProperty ShadowProperty = BindableProperty.Create(nameof(Shadow), typeof(DropShadow), typeof(PancakeView), null,
            propertyChanged: (b, o, n) => ((PancakeView)b).Adopt((BindableObject)n));
        public static readonly BindableProperty BackgroundGradientStopsProperty = BindableProperty.Create(nameof(BackgroundGradientStops), typeof(GradientStopCollection), typeof(PancakeView), null,
            defaultValueCreator: b => new GradientStopCollection());
        public static readonly BindableProperty BackgroundGradientStartPointProperty = BindableProperty.Create(nameof(BackgroundGradientStartPoint), typeof(Point), typeof(PancakeView), new Point(0, 0));
        public static readonly BindableProperty BackgroundGradientEndPointProperty = BindableProperty.Create(nameof(BackgroundGradientEndPoint), typeof(Point), typeof(PancakeView), new Point(1, 0));

        public PancakeView()
        {
            BindingContextChanged += (s, e) =>
            {
                if (Border != null)
                {
                    SetInheritedBindingContext(Border, BindingContext);
                }
                if (Shadow != null)
                {
                    SetInheritedBindingContext(Shadow, BindingContext);
                }
            };
        }

        public CornerRadius CornerRadius { get { return (CornerRadius)GetValue(CornerRadiusProperty); } set { SetValue(CornerRadiusProperty, value); } }
        public Border Border { get { return (Border)GetValue(BorderProperty); } set { SetValue(BorderProperty, value); } }
        public DropShadow Shadow { get { return (DropShadow)GetValue(ShadowProperty); } set { SetValue(ShadowProperty, value); } }
        public GradientStopCollection BackgroundGradientStops { get { return (GradientStopCollection)GetValue(BackgroundGradientStopsProperty); } set { SetValue(BackgroundGradientStopsProperty, value); } }
        public Point BackgroundGradientStartPoint { get { return (Point)GetValue(BackgroundGradientStartPointProperty); } set { SetValue(BackgroundGradientStartPointProperty, value); } }
        public Point BackgroundGradientEndPoint { get { return (Point)GetValue(BackgroundGradientEndPointProperty); } set { SetValue(BackgroundGradientEndPointProperty, value); } }

        /// <summary>The border and shadow bind against this view's BindingContext.</summary>
        void Adopt(BindableObject part)
        {
            if (part != null)
            {
                SetInheritedBindingContext(part, BindingContext);
            }
        }
    }

    public enum BorderDrawingStyle
    {
        Inside,
        Outside,
        Centered,
    }

    public class Border : BindableObject
    {
        public static readonly BindableProperty ColorProperty = BindableProperty.Create(nameof(Color), typeof(Color), typeof(Border), Color.Default);
        public static readonly BindableProperty ThicknessProperty = BindableProperty.Create(nameof(Thickness), typeof(int), typeof(Border), 0);
        public static readonly BindableProperty DrawingStyleProperty = BindableProperty.Create(nameof(DrawingStyle), typeof(BorderDrawingStyle), typeof(Border), BorderDrawingStyle.Inside);

        public Color Color { get { return (Color)GetValue(ColorProperty); } set { SetValue(ColorProperty, value); } }
        public int Thickness { get { return (int)GetValue(ThicknessProperty); } set { SetValue(ThicknessProperty, value); } }
        public BorderDrawingStyle DrawingStyle { get { return (BorderDrawingStyle)GetValue(DrawingStyleProperty); } set { SetValue(DrawingStyleProperty, value); } }
    }

    public class DropShadow : BindableObject
    {
        public static readonly BindableProperty ColorProperty = BindableProperty.Create(nameof(Color), typeof(Color), typeof(DropShadow), Color.Black);
        public static readonly BindableProperty OpacityProperty = BindableProperty.Create(nameof(Opacity), typeof(float), typeof(DropShadow), 0.4f);
        public static readonly BindableProperty BlurRadiusProperty = BindableProperty.Create(nameof(BlurRadius), typeof(float), typeof(DropShadow), 10f);
        public static readonly BindableProperty OffsetProperty = BindableProperty.Create(nameof(Offset), typeof(Point), typeof(DropShadow), new Point(0, 0));

        public Color Color { get { return (Color)GetValue(ColorProperty); } set { SetValue(ColorProperty, value); } }
        public float Opacity { get { return (float)GetValue(OpacityProperty); } set { SetValue(OpacityProperty, value); } }
        public float BlurRadius { get { return (float)GetValue(BlurRadiusProperty); } set { SetValue(BlurRadiusProperty, value); } }
        public Point Offset { get { return (Point)GetValue(OffsetProperty); } set { SetValue(OffsetProperty, value); } }
    }

    public class GradientStop : BindableObject
    {
        public static readonly BindableProperty ColorProperty = BindableProperty.Create(nameof(Color), typeof(Color), typeof(GradientStop), Color.Default);
        public static readonly BindableProperty OffsetProperty = BindableProperty.Create(nameof(Offset), typeof(float), typeof(GradientStop), 0f);

        public Color Color { get { return (Color)GetValue(ColorProperty); } set { SetValue(ColorProperty, value); } }
        public float Offset { get { return (float)GetValue(OffsetProperty); } set { SetValue(OffsetProperty, value); } }
    }

    public class GradientStopCollection : ObservableCollection<GradientStop>
    {
    }
}
