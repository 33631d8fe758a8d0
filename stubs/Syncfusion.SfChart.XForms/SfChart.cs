// Stand-in for Syncfusion.SfChart.XForms: SfChart with axes and series; nothing is drawn, the text view shows the axis labels and the series items.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Syncfusion.SfChart.XForms
{
    /// <summary>
    /// Models a chart as elements that are listed as text rather than drawn. Title, axes and series
    /// become children so that they inherit the chart's BindingContext, and RenderText turns them
    /// into lines. Axis labels come from LabelPositions, each passed through LabelCreated. Series
    /// lines read each item's x and y by reflection along the binding paths. Style properties are
    /// kept but unused.
    /// </summary>
    [ContentProperty("Series")]
    public class SfChart : View, ITextRendered
    {
        public static readonly BindableProperty PrimaryAxisProperty = BindableProperty.Create(nameof(PrimaryAxis), typeof(ChartAxis), typeof(SfChart), null,
            propertyChanged: (b, o, n) => ((SfChart)b).Replace((Element)o, (Element)n));
        public static readonly BindableProperty SecondaryAxisProperty = BindableProperty.Create(nameof(SecondaryAxis), typeof(ChartAxis), typeof(SfChart), null,
            propertyChanged: (b, o, n) => ((SfChart)b).Replace((Element)o, (Element)n));
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(ChartTitle), typeof(SfChart), null,
            propertyChanged: (b, o, n) => ((SfChart)b).Replace((Element)o, (Element)n));

        readonly ChartSeriesCollection m_Series = new ChartSeriesCollection();

        public SfChart()
        {
            m_Series.CollectionChanged += (s, e) =>
            {
                if (e.OldItems != null)
                {
                    foreach (ChartSeries series in e.OldItems)
                    {
                        Replace(series, null);
                    }
                }
                if (e.NewItems != null)
                {
                    foreach (ChartSeries series in e.NewItems)
                    {
                        Replace(null, series);
                    }
                }
            };
        }

        public ChartAxis PrimaryAxis { get { return (ChartAxis)GetValue(PrimaryAxisProperty); } set { SetValue(PrimaryAxisProperty, value); } }
        public ChartAxis SecondaryAxis { get { return (ChartAxis)GetValue(SecondaryAxisProperty); } set { SetValue(SecondaryAxisProperty, value); } }
        public ChartTitle Title { get { return (ChartTitle)GetValue(TitleProperty); } set { SetValue(TitleProperty, value); } }

        public ChartSeriesCollection Series
        {
            get { return m_Series; }
            set
            {
                m_Series.Clear();
                if (value != null)
                {
                    foreach (ChartSeries series in value.ToList())
                    {
                        m_Series.Add(series);
                    }
                }
            }
        }

        /// <summary>Axes and series are children: they take the chart's BindingContext.</summary>
        void Replace(Element old, Element value)
        {
            if (old != null)
            {
                Children.Remove(old);
                old.Parent = null;
            }
            if (value != null)
            {
                Children.Add(value);
                value.Parent = this;
                // A child added after the chart has a BindingContext gets it here; later changes
                // reach it through OnBindingContextChanged.
                SetInheritedBindingContext(value, BindingContext);
            }
        }

        readonly List<Element> Children = new List<Element>();

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            foreach (Element child in Children)
            {
                SetInheritedBindingContext(child, BindingContext);
            }
        }

        /// <summary>The title, each axis's labels (through LabelCreated) and each series's items as "x: y".</summary>
        public IEnumerable<string> RenderText()
        {
            if (!string.IsNullOrEmpty(Title?.Text))
            {
                yield return Title.Text;
            }
            foreach (ChartAxis axis in new[] { PrimaryAxis, SecondaryAxis })
            {
                List<string> labels = axis?.Labels().ToList();
                if (labels != null && labels.Count > 0)
                {
                    yield return (string.IsNullOrEmpty(axis.Title?.Text) ? "" : axis.Title.Text + ": ") + string.Join(" | ", labels);
                }
            }
            foreach (ChartSeries series in m_Series)
            {
                if (!series.IsVisible)
                {
                    continue;
                }
                if (!string.IsNullOrEmpty(series.Label))
                {
                    yield return series.Label;
                }
                foreach (string line in series.Points())
                {
                    yield return line;
                }
            }
        }
    }

    public class ChartTitle : Element
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(ChartTitle), null);

        public string Text { get { return (string)GetValue(TextProperty); } set { SetValue(TextProperty, value); } }
    }

    public class ChartAxisTitle : ChartTitle
    {
    }

    public class ChartAxisLabelStyle : Element
    {
        public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(nameof(FontSize), typeof(double), typeof(ChartAxisLabelStyle), 12d);
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(ChartAxisLabelStyle), Color.Default);
        public static readonly BindableProperty FontFamilyProperty = BindableProperty.Create(nameof(FontFamily), typeof(string), typeof(ChartAxisLabelStyle), null);

        public double FontSize { get { return (double)GetValue(FontSizeProperty); } set { SetValue(FontSizeProperty, value); } }
        public Color TextColor { get { return (Color)GetValue(TextColorProperty); } set { SetValue(TextColorProperty, value); } }
        public string FontFamily { get { return (string)GetValue(FontFamilyProperty); } set { SetValue(FontFamilyProperty, value); } }
    }

    public class ChartAxisLabelEventArgs : EventArgs
    {
        public string LabelContent { get; set; }
        public double Position { get; set; }
    }

    public abstract class ChartAxis : Element
    {
        public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(nameof(FontSize), typeof(double), typeof(ChartAxis), 12d);
        public static readonly BindableProperty IsVisibleProperty = BindableProperty.Create(nameof(IsVisible), typeof(bool), typeof(ChartAxis), true);
        public static readonly BindableProperty ShowMajorGridLinesProperty = BindableProperty.Create(nameof(ShowMajorGridLines), typeof(bool), typeof(ChartAxis), true);
        public static readonly BindableProperty LabelRotationAngleProperty = BindableProperty.Create(nameof(LabelRotationAngle), typeof(double), typeof(ChartAxis), 0d);
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(ChartAxisTitle), typeof(ChartAxis), null);
        public static readonly BindableProperty LabelStyleProperty = BindableProperty.Create(nameof(LabelStyle), typeof(ChartAxisLabelStyle), typeof(ChartAxis), null);

        /// <summary>The size of the axis labels.</summary>
        public double FontSize { get { return (double)GetValue(FontSizeProperty); } set { SetValue(FontSizeProperty, value); } }
        public bool IsVisible { get { return (bool)GetValue(IsVisibleProperty); } set { SetValue(IsVisibleProperty, value); } }
        public bool ShowMajorGridLines { get { return (bool)GetValue(ShowMajorGridLinesProperty); } set { SetValue(ShowMajorGridLinesProperty, value); } }
        public double LabelRotationAngle { get { return (double)GetValue(LabelRotationAngleProperty); } set { SetValue(LabelRotationAngleProperty, value); } }
        public ChartAxisTitle Title { get { return (ChartAxisTitle)GetValue(TitleProperty); } set { SetValue(TitleProperty, value); } }
        public ChartAxisLabelStyle LabelStyle { get { return (ChartAxisLabelStyle)GetValue(LabelStyleProperty); } set { SetValue(LabelStyleProperty, value); } }

        public event EventHandler<ChartAxisLabelEventArgs> LabelCreated;

        /// <summary>The label values the axis shows (numbers for a numerical axis with a range and interval).</summary>
        internal virtual IEnumerable<double> LabelPositions()
        {
            return Enumerable.Empty<double>();
        }

        /// <summary>Each label as the app makes it in LabelCreated.</summary>
        internal IEnumerable<string> Labels()
        {
            if (!IsVisible)
            {
                yield break;
            }
            foreach (double position in LabelPositions())
            {
                var args = new ChartAxisLabelEventArgs { LabelContent = position.ToString(CultureInfo.CurrentCulture), Position = position };
                LabelCreated?.Invoke(this, args);
                yield return args.LabelContent;
            }
        }
    }

    /// <summary>
    /// A category axis yields no labels here, so RenderText prints no line for it, whereas the real
    /// chart labels it with the x values.
    /// </summary>
    public class CategoryAxis : ChartAxis
    {
    }

    public class NumericalAxis : ChartAxis
    {
        public static readonly BindableProperty MinimumProperty = BindableProperty.Create(nameof(Minimum), typeof(double?), typeof(NumericalAxis), null);
        public static readonly BindableProperty MaximumProperty = BindableProperty.Create(nameof(Maximum), typeof(double?), typeof(NumericalAxis), null);
        public static readonly BindableProperty IntervalProperty = BindableProperty.Create(nameof(Interval), typeof(double?), typeof(NumericalAxis), null);

        public double? Minimum { get { return (double?)GetValue(MinimumProperty); } set { SetValue(MinimumProperty, value); } }
        public double? Maximum { get { return (double?)GetValue(MaximumProperty); } set { SetValue(MaximumProperty, value); } }
        public double? Interval { get { return (double?)GetValue(IntervalProperty); } set { SetValue(IntervalProperty, value); } }

        internal override IEnumerable<double> LabelPositions()
        {
            // Without Minimum, Maximum and a positive Interval, no labels are made, whereas the
            // real axis works out its range from the data.
            if (Minimum == null || Maximum == null || Interval == null || Interval <= 0 || Maximum < Minimum)
            {
                yield break;
            }
            // For example, Minimum 0, Maximum 1 and Interval 0.25 give 0, 0.25, 0.5, 0.75 and 1.
            // The Interval/1000 slack keeps the last label when summed steps overshoot slightly,
            // and rounding turns 0.30000000000000004 into 0.3.
            for (double value = Minimum.Value; value <= Maximum.Value + Interval.Value / 1000; value += Interval.Value)
            {
                yield return Math.Round(value, 6);
            }
        }
    }

    public abstract class ChartSeries : Element
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(ChartSeries), null);
        public static readonly BindableProperty XBindingPathProperty = BindableProperty.Create(nameof(XBindingPath), typeof(string), typeof(ChartSeries), null);
        public static readonly BindableProperty YBindingPathProperty = BindableProperty.Create(nameof(YBindingPath), typeof(string), typeof(ChartSeries), null);
        public static readonly BindableProperty LabelProperty = BindableProperty.Create(nameof(Label), typeof(string), typeof(ChartSeries), null);
        public static readonly BindableProperty ColorProperty = BindableProperty.Create(nameof(Color), typeof(Color), typeof(ChartSeries), Color.Default);
        public static readonly BindableProperty IsVisibleProperty = BindableProperty.Create(nameof(IsVisible), typeof(bool), typeof(ChartSeries), true);
        public static readonly BindableProperty EnableTooltipProperty = BindableProperty.Create(nameof(EnableTooltip), typeof(bool), typeof(ChartSeries), false);

        public IEnumerable ItemsSource { get { return (IEnumerable)GetValue(ItemsSourceProperty); } set { SetValue(ItemsSourceProperty, value); } }
        public string XBindingPath { get { return (string)GetValue(XBindingPathProperty); } set { SetValue(XBindingPathProperty, value); } }
        public string YBindingPath { get { return (string)GetValue(YBindingPathProperty); } set { SetValue(YBindingPathProperty, value); } }
        public string Label { get { return (string)GetValue(LabelProperty); } set { SetValue(LabelProperty, value); } }
        public Color Color { get { return (Color)GetValue(ColorProperty); } set { SetValue(ColorProperty, value); } }
        public bool IsVisible { get { return (bool)GetValue(IsVisibleProperty); } set { SetValue(IsVisibleProperty, value); } }
        public bool EnableTooltip { get { return (bool)GetValue(EnableTooltipProperty); } set { SetValue(EnableTooltipProperty, value); } }

        /// <summary>Each item as "x: y", read through XBindingPath and YBindingPath.</summary>
        internal IEnumerable<string> Points()
        {
            if (ItemsSource == null)
            {
                yield break;
            }
            foreach (object item in ItemsSource.Cast<object>().ToList())
            {
                object x = Read(item, XBindingPath);
                object y = Read(item, YBindingPath);
                // Items are printed, not plotted. A formattable y shows at most two decimals, so
                // 3.14159 appears as 3.14.
                yield return string.Format(CultureInfo.CurrentCulture, "{0}: {1}", x, y is IFormattable f ? f.ToString("0.##", CultureInfo.CurrentCulture) : y);
            }
        }

        static object Read(object item, string path)
        {
            if (item == null || string.IsNullOrEmpty(path))
            {
                return item;
            }
            foreach (string part in path.Split('.'))
            {
                PropertyInfo property = item?.GetType().GetProperty(part);
                item = property?.GetValue(item);
            }
            return item;
        }
    }

    public class ColumnSeries : ChartSeries
    {
    }

    public class BarSeries : ChartSeries
    {
    }

    public class LineSeries : ChartSeries
    {
    }

    public class AreaSeries : ChartSeries
    {
    }

    public class RadarSeries : ChartSeries
    {
    }

    public class ChartSeriesCollection : ObservableCollection<ChartSeries>
    {
    }
}
