// Stand-in for Xamarin.Forms (Xamarin.Forms.Core): layouts (StackLayout, Grid, AbsoluteLayout, FlexLayout), ContentView, Frame, ScrollView, BindableLayout.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Forms
{
    /// <summary>
    /// Imitates the Xamarin.Forms layouts with nothing measured or drawn. Children sit in an
    /// ElementCollection that copies every insert, remove, replace and clear into the owner's
    /// logical children. Grid and AbsoluteLayout keep placement only as attached properties, and
    /// ScrollView records the positions it is asked for. BindableLayout keeps one ItemsController
    /// per layout in a hidden attached property, which patches or rebuilds the layout's Children as
    /// the items source changes.
    /// </summary>
    public abstract class Layout : View
    {
        public static readonly BindableProperty PaddingProperty = BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(Layout), default(Thickness));
        public static readonly BindableProperty IsClippedToBoundsProperty = BindableProperty.Create(nameof(IsClippedToBounds), typeof(bool), typeof(Layout), false);
        public static readonly BindableProperty CascadeInputTransparentProperty = BindableProperty.Create(nameof(CascadeInputTransparent), typeof(bool), typeof(Layout), true);

        public Thickness Padding { get { return (Thickness)GetValue(PaddingProperty); } set { SetValue(PaddingProperty, value); } }
        public bool IsClippedToBounds { get { return (bool)GetValue(IsClippedToBoundsProperty); } set { SetValue(IsClippedToBoundsProperty, value); } }
        public bool CascadeInputTransparent { get { return (bool)GetValue(CascadeInputTransparentProperty); } set { SetValue(CascadeInputTransparentProperty, value); } }

        public event EventHandler LayoutChanged;

        /// <summary>
        /// Only raises LayoutChanged; in Xamarin.Forms ForceLayout invalidates the layout and
        /// arranges its children again.
        /// </summary>
        public void ForceLayout()
        {
            LayoutChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>Children of a layout: each added child becomes a logical child (Parent, inherited BindingContext).</summary>
    internal class ElementCollection<T> : ObservableCollection<T> where T : Element
    {
        readonly Element m_Owner;

        public ElementCollection(Element owner)
        {
            m_Owner = owner;
        }

        protected override void InsertItem(int index, T item)
        {
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }
            base.InsertItem(index, item);
            m_Owner.InsertLogicalChild(index, item);
        }

        protected override void RemoveItem(int index)
        {
            T item = this[index];
            base.RemoveItem(index);
            m_Owner.RemoveLogicalChild(item);
        }

        protected override void SetItem(int index, T item)
        {
            T old = this[index];
            base.SetItem(index, item);
            m_Owner.RemoveLogicalChild(old);
            m_Owner.InsertLogicalChild(index, item);
        }

        protected override void ClearItems()
        {
            List<T> old = this.ToList();
            base.ClearItems();
            foreach (T item in old)
            {
                m_Owner.RemoveLogicalChild(item);
            }
        }
    }

    [ContentProperty("Children")]
    public abstract class Layout<T> : Layout where T : View
    {
        readonly ElementCollection<T> m_Children;

        protected Layout()
        {
            m_Children = CreateChildren();
        }

        internal virtual ElementCollection<T> CreateChildren()
        {
            return new ElementCollection<T>(this);
        }

        public IList<T> Children => m_Children;
    }

    public class StackLayout : Layout<View>
    {
        public static readonly BindableProperty OrientationProperty = BindableProperty.Create(nameof(Orientation), typeof(StackOrientation), typeof(StackLayout), StackOrientation.Vertical);
        public static readonly BindableProperty SpacingProperty = BindableProperty.Create(nameof(Spacing), typeof(double), typeof(StackLayout), 6d);

        public StackOrientation Orientation { get { return (StackOrientation)GetValue(OrientationProperty); } set { SetValue(OrientationProperty, value); } }
        public double Spacing { get { return (double)GetValue(SpacingProperty); } set { SetValue(SpacingProperty, value); } }
    }

    public interface IGridList<T> : IList<T> where T : View
    {
        void Add(View view, int left, int top);
        void Add(View view, int left, int right, int top, int bottom);
        void AddHorizontal(View view);
        void AddVertical(View view);
    }

    public sealed class RowDefinition : BindableObject
    {
        public static readonly BindableProperty HeightProperty = BindableProperty.Create(nameof(Height), typeof(GridLength), typeof(RowDefinition), GridLength.Star);

        public GridLength Height { get { return (GridLength)GetValue(HeightProperty); } set { SetValue(HeightProperty, value); } }
    }

    public sealed class ColumnDefinition : BindableObject
    {
        public static readonly BindableProperty WidthProperty = BindableProperty.Create(nameof(Width), typeof(GridLength), typeof(ColumnDefinition), GridLength.Star);

        public GridLength Width { get { return (GridLength)GetValue(WidthProperty); } set { SetValue(WidthProperty, value); } }
    }

    public sealed class RowDefinitionCollection : ObservableCollection<RowDefinition>
    {
    }

    public sealed class ColumnDefinitionCollection : ObservableCollection<ColumnDefinition>
    {
    }

    public class Grid : Layout<View>
    {
        public static readonly BindableProperty RowProperty = BindableProperty.CreateAttached("Row", typeof(int), typeof(Grid), 0);
        public static readonly BindableProperty ColumnProperty = BindableProperty.CreateAttached("Column", typeof(int), typeof(Grid), 0);
        public static readonly BindableProperty RowSpanProperty = BindableProperty.CreateAttached("RowSpan", typeof(int), typeof(Grid), 1);
        public static readonly BindableProperty ColumnSpanProperty = BindableProperty.CreateAttached("ColumnSpan", typeof(int), typeof(Grid), 1);
        public static readonly BindableProperty RowSpacingProperty = BindableProperty.Create(nameof(RowSpacing), typeof(double), typeof(Grid), 6d);
        public static readonly BindableProperty ColumnSpacingProperty = BindableProperty.Create(nameof(ColumnSpacing), typeof(double), typeof(Grid), 6d);
        public static readonly BindableProperty RowDefinitionsProperty = BindableProperty.Create(nameof(RowDefinitions), typeof(RowDefinitionCollection), typeof(Grid), null,
            defaultValueCreator: b => new RowDefinitionCollection());
        public static readonly BindableProperty ColumnDefinitionsProperty = BindableProperty.Create(nameof(ColumnDefinitions), typeof(ColumnDefinitionCollection), typeof(Grid), null,
            defaultValueCreator: b => new ColumnDefinitionCollection());

        sealed class GridChildren : ElementCollection<View>, IGridList<View>
        {
            readonly Grid m_Grid;

            public GridChildren(Grid grid)
                : base(grid)
            {
                m_Grid = grid;
            }

            /// <summary>
            /// Sets column and row but keeps any spans the view already had, and accepts negative
            /// values; Xamarin.Forms throws ArgumentOutOfRangeException for a negative left or top
            /// and always gives the view a span of 1 in each direction.
            /// </summary>
            public void Add(View view, int left, int top)
            {
                SetColumn(view, left);
                SetRow(view, top);
                Add(view);
            }

            /// <summary>
            /// A right not above left gives a span of 1 here, for example left 2 and right 2 puts
            /// the view in column 2 with ColumnSpan 1. The same holds for bottom and top.
            /// Xamarin.Forms throws ArgumentOutOfRangeException in these cases and for a negative
            /// left or top.
            /// </summary>
            public void Add(View view, int left, int right, int top, int bottom)
            {
                SetColumn(view, left);
                SetRow(view, top);
                SetColumnSpan(view, Math.Max(1, right - left));
                SetRowSpan(view, Math.Max(1, bottom - top));
                Add(view);
            }

            public void AddHorizontal(View view)
            {
                int column = this.Any() ? this.Max(v => GetColumn(v) + GetColumnSpan(v)) : 0;
                Add(view, column, 0);
            }

            public void AddVertical(View view)
            {
                int row = this.Any() ? this.Max(v => GetRow(v) + GetRowSpan(v)) : 0;
                Add(view, 0, row);
            }
        }

        internal override ElementCollection<View> CreateChildren()
        {
            return new GridChildren(this);
        }

        public new IGridList<View> Children => (IGridList<View>)base.Children;

        public double RowSpacing { get { return (double)GetValue(RowSpacingProperty); } set { SetValue(RowSpacingProperty, value); } }
        public double ColumnSpacing { get { return (double)GetValue(ColumnSpacingProperty); } set { SetValue(ColumnSpacingProperty, value); } }
        public RowDefinitionCollection RowDefinitions { get { return (RowDefinitionCollection)GetValue(RowDefinitionsProperty); } set { SetValue(RowDefinitionsProperty, value); } }
        public ColumnDefinitionCollection ColumnDefinitions { get { return (ColumnDefinitionCollection)GetValue(ColumnDefinitionsProperty); } set { SetValue(ColumnDefinitionsProperty, value); } }

        public static int GetRow(BindableObject bindable) => (int)bindable.GetValue(RowProperty);
        public static void SetRow(BindableObject bindable, int value) => bindable.SetValue(RowProperty, value);
        public static int GetColumn(BindableObject bindable) => (int)bindable.GetValue(ColumnProperty);
        public static void SetColumn(BindableObject bindable, int value) => bindable.SetValue(ColumnProperty, value);
        public static int GetRowSpan(BindableObject bindable) => (int)bindable.GetValue(RowSpanProperty);
        public static void SetRowSpan(BindableObject bindable, int value) => bindable.SetValue(RowSpanProperty, value);
        public static int GetColumnSpan(BindableObject bindable) => (int)bindable.GetValue(ColumnSpanProperty);
        public static void SetColumnSpan(BindableObject bindable, int value) => bindable.SetValue(ColumnSpanProperty, value);
    }

    public interface IAbsoluteList<T> : IList<T> where T : View
    {
        void Add(View view, Rectangle bounds, AbsoluteLayoutFlags flags = AbsoluteLayoutFlags.None);
        void Add(View view, Point position);
    }

    public class AbsoluteLayout : Layout<View>
    {
        public static readonly BindableProperty LayoutBoundsProperty = BindableProperty.CreateAttached("LayoutBounds", typeof(Rectangle), typeof(AbsoluteLayout), new Rectangle(0, 0, -1, -1));
        public static readonly BindableProperty LayoutFlagsProperty = BindableProperty.CreateAttached("LayoutFlags", typeof(AbsoluteLayoutFlags), typeof(AbsoluteLayout), AbsoluteLayoutFlags.None);

        sealed class AbsoluteChildren : ElementCollection<View>, IAbsoluteList<View>
        {
            public AbsoluteChildren(AbsoluteLayout layout)
                : base(layout)
            {
            }

            public void Add(View view, Rectangle bounds, AbsoluteLayoutFlags flags = AbsoluteLayoutFlags.None)
            {
                SetLayoutBounds(view, bounds);
                SetLayoutFlags(view, flags);
                Add(view);
            }

            public void Add(View view, Point position)
            {
                SetLayoutBounds(view, new Rectangle(position.X, position.Y, -1, -1));
                Add(view);
            }
        }

        internal override ElementCollection<View> CreateChildren()
        {
            return new AbsoluteChildren(this);
        }

        public new IAbsoluteList<View> Children => (IAbsoluteList<View>)base.Children;

        public static Rectangle GetLayoutBounds(BindableObject bindable) => (Rectangle)bindable.GetValue(LayoutBoundsProperty);
        public static void SetLayoutBounds(BindableObject bindable, Rectangle bounds) => bindable.SetValue(LayoutBoundsProperty, bounds);
        public static AbsoluteLayoutFlags GetLayoutFlags(BindableObject bindable) => (AbsoluteLayoutFlags)bindable.GetValue(LayoutFlagsProperty);
        public static void SetLayoutFlags(BindableObject bindable, AbsoluteLayoutFlags flags) => bindable.SetValue(LayoutFlagsProperty, flags);
    }

    public class FlexLayout : Layout<View>
    {
        public static readonly BindableProperty DirectionProperty = BindableProperty.Create(nameof(Direction), typeof(FlexDirection), typeof(FlexLayout), FlexDirection.Row);
        public static readonly BindableProperty WrapProperty = BindableProperty.Create(nameof(Wrap), typeof(FlexWrap), typeof(FlexLayout), FlexWrap.NoWrap);
        public static readonly BindableProperty JustifyContentProperty = BindableProperty.Create(nameof(JustifyContent), typeof(FlexJustify), typeof(FlexLayout), FlexJustify.Start);
        public static readonly BindableProperty AlignItemsProperty = BindableProperty.Create(nameof(AlignItems), typeof(FlexAlignItems), typeof(FlexLayout), FlexAlignItems.Stretch);
        public static readonly BindableProperty AlignContentProperty = BindableProperty.Create(nameof(AlignContent), typeof(FlexAlignContent), typeof(FlexLayout), FlexAlignContent.Stretch);

        public FlexDirection Direction { get { return (FlexDirection)GetValue(DirectionProperty); } set { SetValue(DirectionProperty, value); } }
        public FlexWrap Wrap { get { return (FlexWrap)GetValue(WrapProperty); } set { SetValue(WrapProperty, value); } }
        public FlexJustify JustifyContent { get { return (FlexJustify)GetValue(JustifyContentProperty); } set { SetValue(JustifyContentProperty, value); } }
        public FlexAlignItems AlignItems { get { return (FlexAlignItems)GetValue(AlignItemsProperty); } set { SetValue(AlignItemsProperty, value); } }
        public FlexAlignContent AlignContent { get { return (FlexAlignContent)GetValue(AlignContentProperty); } set { SetValue(AlignContentProperty, value); } }
    }

    [ContentProperty("Content")]
    public class ContentView : Layout
    {
        public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(ContentView), null,
            propertyChanged: (b, o, n) =>
            {
                ((Element)b).RemoveLogicalChild((Element)o);
                ((Element)b).AddLogicalChild((Element)n);
            });

        public View Content { get { return (View)GetValue(ContentProperty); } set { SetValue(ContentProperty, value); } }
    }

    public class Frame : ContentView
    {
        public static readonly BindableProperty BorderColorProperty = BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(Frame), Color.Default);
        public static readonly BindableProperty HasShadowProperty = BindableProperty.Create(nameof(HasShadow), typeof(bool), typeof(Frame), true);
        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(float), typeof(Frame), -1f);

        public Frame()
        {
            Padding = new Thickness(20);
        }

        public Color BorderColor { get { return (Color)GetValue(BorderColorProperty); } set { SetValue(BorderColorProperty, value); } }
        public bool HasShadow { get { return (bool)GetValue(HasShadowProperty); } set { SetValue(HasShadowProperty, value); } }
        public float CornerRadius { get { return (float)GetValue(CornerRadiusProperty); } set { SetValue(CornerRadiusProperty, value); } }
    }

    public class ScrolledEventArgs : EventArgs
    {
        public double ScrollX { get; }
        public double ScrollY { get; }

        public ScrolledEventArgs(double x, double y)
        {
            ScrollX = x;
            ScrollY = y;
        }
    }

    [ContentProperty("Content")]
    public class ScrollView : Layout
    {
        public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(ScrollView), null,
            propertyChanged: (b, o, n) =>
            {
                ((Element)b).RemoveLogicalChild((Element)o);
                ((Element)b).AddLogicalChild((Element)n);
            });
        public static readonly BindableProperty OrientationProperty = BindableProperty.Create(nameof(Orientation), typeof(ScrollOrientation), typeof(ScrollView), ScrollOrientation.Vertical);

        public View Content { get { return (View)GetValue(ContentProperty); } set { SetValue(ContentProperty, value); } }
        public ScrollOrientation Orientation { get { return (ScrollOrientation)GetValue(OrientationProperty); } set { SetValue(OrientationProperty, value); } }

        public double ScrollX { get; private set; }
        public double ScrollY { get; private set; }

        /// <summary>The element last scrolled to (nothing is laid out, so positions are not measured).</summary>
        public Element ScrolledTo { get; private set; }

        public event EventHandler<ScrolledEventArgs> Scrolled;

        /// <summary>
        /// Stores the position and raises Scrolled at once, with no animation and no content to
        /// limit it; in Xamarin.Forms the platform scrolls and ScrollX and ScrollY follow what it
        /// reports.
        /// </summary>
        public Task ScrollToAsync(double x, double y, bool animated)
        {
            ScrollX = x;
            ScrollY = y;
            ScrolledTo = null;
            Scrolled?.Invoke(this, new ScrolledEventArgs(x, y));
            return Task.CompletedTask;
        }

        /// <summary>
        /// Records the element and raises Scrolled with the unchanged ScrollX and ScrollY;
        /// Xamarin.Forms throws ArgumentException for an element that is not inside this ScrollView
        /// and moves the scroll position to it.
        /// </summary>
        public Task ScrollToAsync(Element element, ScrollToPosition position, bool animated)
        {
            ScrolledTo = element;
            Scrolled?.Invoke(this, new ScrolledEventArgs(ScrollX, ScrollY));
            return Task.CompletedTask;
        }
    }

    /// <summary>Attached ItemsSource/ItemTemplate on a layout: its Children are the items' views, made again when the items change.</summary>
    public static class BindableLayout
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.CreateAttached("ItemsSource", typeof(IEnumerable), typeof(Layout<View>), null,
            propertyChanged: (b, o, n) => Controller(b)?.SetSource((IEnumerable)n));
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.CreateAttached("ItemTemplate", typeof(DataTemplate), typeof(Layout<View>), null,
            propertyChanged: (b, o, n) => Controller(b)?.Rebuild());
        public static readonly BindableProperty ItemTemplateSelectorProperty = BindableProperty.CreateAttached("ItemTemplateSelector", typeof(DataTemplateSelector), typeof(Layout<View>), null,
            propertyChanged: (b, o, n) => Controller(b)?.Rebuild());
        public static readonly BindableProperty EmptyViewProperty = BindableProperty.CreateAttached("EmptyView", typeof(object), typeof(Layout<View>), null,
            propertyChanged: (b, o, n) => Controller(b)?.Rebuild());
        public static readonly BindableProperty EmptyViewTemplateProperty = BindableProperty.CreateAttached("EmptyViewTemplate", typeof(DataTemplate), typeof(Layout<View>), null,
            propertyChanged: (b, o, n) => Controller(b)?.Rebuild());

        static readonly BindableProperty ControllerProperty = BindableProperty.CreateAttached("BindableLayoutController", typeof(ItemsController), typeof(Layout<View>), null);

        public static IEnumerable GetItemsSource(BindableObject b) => (IEnumerable)b.GetValue(ItemsSourceProperty);
        public static void SetItemsSource(BindableObject b, IEnumerable value) => b.SetValue(ItemsSourceProperty, value);
        public static DataTemplate GetItemTemplate(BindableObject b) => (DataTemplate)b.GetValue(ItemTemplateProperty);
        public static void SetItemTemplate(BindableObject b, DataTemplate value) => b.SetValue(ItemTemplateProperty, value);
        public static DataTemplateSelector GetItemTemplateSelector(BindableObject b) => (DataTemplateSelector)b.GetValue(ItemTemplateSelectorProperty);
        public static void SetItemTemplateSelector(BindableObject b, DataTemplateSelector value) => b.SetValue(ItemTemplateSelectorProperty, value);
        public static object GetEmptyView(BindableObject b) => b.GetValue(EmptyViewProperty);
        public static void SetEmptyView(BindableObject b, object value) => b.SetValue(EmptyViewProperty, value);
        public static DataTemplate GetEmptyViewTemplate(BindableObject b) => (DataTemplate)b.GetValue(EmptyViewTemplateProperty);
        public static void SetEmptyViewTemplate(BindableObject b, DataTemplate value) => b.SetValue(EmptyViewTemplateProperty, value);

        static ItemsController Controller(BindableObject bindable)
        {
            if (!(bindable is Layout<View> layout))
            {
                return null;
            }
            var controller = (ItemsController)layout.GetValue(ControllerProperty);
            if (controller == null)
            {
                controller = new ItemsController(
                    () => GetItemsSource(layout),
                    () => (DataTemplate)GetItemTemplateSelector(layout) ?? GetItemTemplate(layout),
                    () => GetEmptyView(layout) ?? GetEmptyViewTemplate(layout)?.CreateContent(),
                    layout,
                    (index, element) => { if (element is View view) layout.Children.Insert(Math.Min(index, layout.Children.Count), view); },
                    element => { if (element is View view) layout.Children.Remove(view); });
                layout.SetValue(ControllerProperty, controller);
            }
            return controller;
        }
    }

    /// <summary>
    /// Keeps the item views of an items source: made from the template with each item as BindingContext; an added
    /// or removed item adds or removes its view, other collection changes make them all again.
    /// </summary>
    internal sealed class ItemsController
    {
        readonly Func<IEnumerable> m_Source;
        readonly Func<DataTemplate> m_Template;
        readonly Func<object> m_EmptyView;
        readonly BindableObject m_Container;
        readonly Action<int, Element> m_Insert;
        readonly Action<Element> m_Remove;
        readonly List<Element> m_Views = new List<Element>();
        INotifyCollectionChanged m_Observed;
        Element m_Empty;

        /// <param name="insert">Puts a view in the owner at an item index (0 = before the first item's view).</param>
        public ItemsController(Func<IEnumerable> source, Func<DataTemplate> template, Func<object> emptyView, BindableObject container,
            Action<int, Element> insert, Action<Element> remove)
        {
            m_Source = source;
            m_Template = template;
            m_EmptyView = emptyView;
            m_Container = container;
            m_Insert = insert;
            m_Remove = remove;
        }

        public IReadOnlyList<Element> Views => m_Views;

        public bool ShowsEmptyView => m_Empty != null;

        public void SetSource(IEnumerable source)
        {
            Rebuild();
        }

        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Internals.MainLoop.RunOnMainThread(() =>
            {
                if (sender == m_Observed)
                {
                    Apply(e);
                    // Changes made on another thread arrive late: when the views no longer match the items, make them again.
                    if (m_Source() is ICollection items && items.Count != m_Views.Count)
                    {
                        Rebuild();
                    }
                }
            });
        }

        /// <summary>
        /// A Move or Replace, like a Reset, makes every view again here, so views are new instances
        /// afterwards; the Xamarin.Forms BindableLayout removes and inserts only the children
        /// affected by a Move or Replace.
        /// </summary>
        void Apply(NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add && e.NewItems != null
                && e.NewStartingIndex >= 0 && e.NewStartingIndex <= m_Views.Count)
            {
                HideEmptyView();
                DataTemplate template = m_Template();
                int index = e.NewStartingIndex;
                foreach (object item in e.NewItems)
                {
                    Element view = DataTemplate.CreateItemView(template, item, m_Container);
                    m_Views.Insert(index, view);
                    m_Insert(index, view);
                    index++;
                }
                return;
            }
            if (e.Action == NotifyCollectionChangedAction.Remove && e.OldItems != null
                && e.OldStartingIndex >= 0 && e.OldStartingIndex + e.OldItems.Count <= m_Views.Count)
            {
                for (int i = 0; i < e.OldItems.Count; i++)
                {
                    Element view = m_Views[e.OldStartingIndex];
                    m_Views.RemoveAt(e.OldStartingIndex);
                    Discard(view);
                }
                ShowEmptyViewIfNone();
                return;
            }
            Rebuild();
        }

        void Discard(Element view)
        {
            m_Remove(view);
            foreach (Element element in view.Descendants().ToList())
            {
                element.UnbindAll();
            }
        }

        void HideEmptyView()
        {
            if (m_Empty != null)
            {
                m_Remove(m_Empty);
                m_Empty = null;
            }
        }

        void ShowEmptyViewIfNone()
        {
            if (m_Views.Count == 0 && m_Empty == null)
            {
                object empty = m_EmptyView();
                m_Empty = empty as Element ?? (empty is string text ? new Label { Text = text } : null);
                if (m_Empty != null)
                {
                    m_Insert(0, m_Empty);
                }
            }
        }

        public void Rebuild()
        {
            if (m_Observed != null)
            {
                m_Observed.CollectionChanged -= OnCollectionChanged;
                m_Observed = null;
            }
            foreach (Element view in m_Views)
            {
                Discard(view);
            }
            m_Views.Clear();
            HideEmptyView();
            IEnumerable source = m_Source();
            if (source is INotifyCollectionChanged observable)
            {
                m_Observed = observable;
                m_Observed.CollectionChanged += OnCollectionChanged;
            }
            DataTemplate template = m_Template();
            if (source != null)
            {
                foreach (object item in source.Cast<object>().ToList())
                {
                    Element view = DataTemplate.CreateItemView(template, item, m_Container);
                    m_Views.Add(view);
                    m_Insert(m_Views.Count - 1, view);
                }
            }
            ShowEmptyViewIfNone();
        }
    }
}
