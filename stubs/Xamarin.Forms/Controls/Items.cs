// Stand-in for Xamarin.Forms (Xamarin.Forms.Core): CollectionView and ListView with their item views made from ItemTemplate, selection, cells.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace Xamarin.Forms
{
    /// <summary>
    /// Imitates the Xamarin.Forms item controls with no platform behind them. ItemsView and
    /// ItemsView&lt;TVisual&gt; pass ItemsSource, ItemTemplate and EmptyView to an ItemsController,
    /// which makes every item's view at once and inserts it as a logical child after any Element
    /// header. Taps and selection only happen when code calls SendItemTapped or sets SelectedItem,
    /// and they come back as the plain events below.
    /// </summary>
    public class SelectionChangedEventArgs : EventArgs
    {
        public IReadOnlyList<object> PreviousSelection { get; }
        public IReadOnlyList<object> CurrentSelection { get; }

        /// <summary>
        /// Each list holds at most one item, so a multiple selection cannot be reported;
        /// Xamarin.Forms fills these lists with all selected items when SelectionMode is Multiple.
        /// </summary>
        public SelectionChangedEventArgs(object previousSelection, object currentSelection)
        {
            PreviousSelection = previousSelection == null ? new List<object>() : new List<object> { previousSelection };
            CurrentSelection = currentSelection == null ? new List<object>() : new List<object> { currentSelection };
        }
    }

    public class SelectedItemChangedEventArgs : EventArgs
    {
        public object SelectedItem { get; }
        public int SelectedItemIndex { get; }

        public SelectedItemChangedEventArgs(object selectedItem, int selectedItemIndex)
        {
            SelectedItem = selectedItem;
            SelectedItemIndex = selectedItemIndex;
        }
    }

    public class ItemTappedEventArgs : EventArgs
    {
        public object Group { get; }
        public object Item { get; }
        public int ItemIndex { get; }

        public ItemTappedEventArgs(object group, object item, int itemIndex)
        {
            Group = group;
            Item = item;
            ItemIndex = itemIndex;
        }
    }


    /// <summary>The base of CollectionView: ItemsSource and ItemTemplate make the item views (each item as BindingContext).</summary>
    public abstract class ItemsView : View
    {
        /// <summary>
        /// Every item gets a view as soon as the source is set, whereas in Xamarin.Forms the
        /// platform renderer makes item views only as they come into sight.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(ItemsView), null,
            propertyChanged: (b, o, n) => ((ItemsView)b).m_Items.Rebuild());
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(ItemsView), null,
            propertyChanged: (b, o, n) => ((ItemsView)b).m_Items.Rebuild());
        public static readonly BindableProperty EmptyViewProperty = BindableProperty.Create(nameof(EmptyView), typeof(object), typeof(ItemsView), null,
            propertyChanged: (b, o, n) => ((ItemsView)b).m_Items.Rebuild());

        readonly ItemsController m_Items;

        protected ItemsView()
        {
            m_Items = new ItemsController(() => ItemsSource, () => ItemTemplate, () => EmptyView, this,
                (index, view) => InsertLogicalChild(index + ItemsOffset, view), RemoveLogicalChild);
        }

        /// <summary>How many logical children (a header) come before the item views.</summary>
        internal virtual int ItemsOffset => 0;

        public IEnumerable ItemsSource { get { return (IEnumerable)GetValue(ItemsSourceProperty); } set { SetValue(ItemsSourceProperty, value); } }
        public DataTemplate ItemTemplate { get { return (DataTemplate)GetValue(ItemTemplateProperty); } set { SetValue(ItemTemplateProperty, value); } }
        public object EmptyView { get { return GetValue(EmptyViewProperty); } set { SetValue(EmptyViewProperty, value); } }

        /// <summary>The views made for the items, in item order.</summary>
        public IReadOnlyList<Element> ItemViews => m_Items.Views;

        /// <summary>The index of the item last scrolled to (nothing is laid out).</summary>
        public int ScrolledToIndex { get; private set; } = -1;

        /// <summary>
        /// Only records the index; in Xamarin.Forms ScrollTo raises ScrollToRequested, so the
        /// platform list actually scrolls.
        /// </summary>
        public void ScrollTo(int index, int groupIndex = -1, ScrollToPosition position = ScrollToPosition.MakeVisible, bool animate = true)
        {
            ScrolledToIndex = index;
        }

        /// <summary>
        /// Also only records where the item sits in ItemsSource, and nothing scrolls, unlike
        /// Xamarin.Forms.
        /// </summary>
        public void ScrollTo(object item, object group = null, ScrollToPosition position = ScrollToPosition.MakeVisible, bool animate = true)
        {
            ScrolledToIndex = ItemsSource?.Cast<object>().ToList().IndexOf(item) ?? -1;
        }
    }

    public class StructuredItemsView : ItemsView
    {
        public static readonly BindableProperty HeaderProperty = BindableProperty.Create(nameof(Header), typeof(object), typeof(StructuredItemsView), null,
            propertyChanged: (b, o, n) => { ((Element)b).RemoveLogicalChild(o as Element); ((Element)b).InsertLogicalChild(0, n as Element); });
        public static readonly BindableProperty FooterProperty = BindableProperty.Create(nameof(Footer), typeof(object), typeof(StructuredItemsView), null,
            propertyChanged: (b, o, n) => { ((Element)b).RemoveLogicalChild(o as Element); ((Element)b).AddLogicalChild(n as Element); });

        public object Header { get { return GetValue(HeaderProperty); } set { SetValue(HeaderProperty, value); } }
        public object Footer { get { return GetValue(FooterProperty); } set { SetValue(FooterProperty, value); } }

        internal override int ItemsOffset => Header is Element ? 1 : 0;
    }

    public class SelectableItemsView : StructuredItemsView
    {
        public static readonly BindableProperty SelectionModeProperty = BindableProperty.Create(nameof(SelectionMode), typeof(SelectionMode), typeof(SelectableItemsView), SelectionMode.None);
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(SelectableItemsView), null, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((SelectableItemsView)b).OnSelectedItemChanged(o, n));
        public static readonly BindableProperty SelectionChangedCommandProperty = BindableProperty.Create(nameof(SelectionChangedCommand), typeof(ICommand), typeof(SelectableItemsView), null);
        public static readonly BindableProperty SelectionChangedCommandParameterProperty = BindableProperty.Create(nameof(SelectionChangedCommandParameter), typeof(object), typeof(SelectableItemsView), null);

        public SelectionMode SelectionMode { get { return (SelectionMode)GetValue(SelectionModeProperty); } set { SetValue(SelectionModeProperty, value); } }
        public object SelectedItem { get { return GetValue(SelectedItemProperty); } set { SetValue(SelectedItemProperty, value); } }
        public ICommand SelectionChangedCommand { get { return (ICommand)GetValue(SelectionChangedCommandProperty); } set { SetValue(SelectionChangedCommandProperty, value); } }
        public object SelectionChangedCommandParameter { get { return GetValue(SelectionChangedCommandParameterProperty); } set { SetValue(SelectionChangedCommandParameterProperty, value); } }

        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;

        void OnSelectedItemChanged(object oldValue, object newValue)
        {
            SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(oldValue, newValue));
            ICommand command = SelectionChangedCommand;
            if (command != null && command.CanExecute(SelectionChangedCommandParameter))
            {
                command.Execute(SelectionChangedCommandParameter);
            }
        }

        /// <summary>A user's tap on an item: selects it unless SelectionMode is None. False when nothing was selected.</summary>
        public bool SendItemTapped(object item)
        {
            if (SelectionMode == SelectionMode.None)
            {
                return false;
            }
            SelectedItem = item;
            return true;
        }
    }

    public class GroupableItemsView : SelectableItemsView
    {
        public static readonly BindableProperty IsGroupedProperty = BindableProperty.Create(nameof(IsGrouped), typeof(bool), typeof(GroupableItemsView), false);

        public bool IsGrouped { get { return (bool)GetValue(IsGroupedProperty); } set { SetValue(IsGroupedProperty, value); } }
    }

    public class CollectionView : GroupableItemsView
    {
    }

    public abstract class Cell : Element
    {
        public event EventHandler Tapped;

        public void SendTapped()
        {
            Tapped?.Invoke(this, EventArgs.Empty);
        }
    }

    [ContentProperty("View")]
    public class ViewCell : Cell
    {
        View m_View;

        public View View
        {
            get { return m_View; }
            set
            {
                RemoveLogicalChild(m_View);
                m_View = value;
                AddLogicalChild(value);
            }
        }
    }

    public class TextCell : Cell
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(TextCell), null);
        public static readonly BindableProperty DetailProperty = BindableProperty.Create(nameof(Detail), typeof(string), typeof(TextCell), null);

        public string Text { get { return (string)GetValue(TextProperty); } set { SetValue(TextProperty, value); } }
        public string Detail { get { return (string)GetValue(DetailProperty); } set { SetValue(DetailProperty, value); } }
    }

    /// <summary>The base of ListView (Forms' ItemsView of cells).</summary>
    public abstract class ItemsView<TVisual> : View where TVisual : BindableObject
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(ItemsView<TVisual>), null,
            propertyChanged: (b, o, n) => ((ItemsView<TVisual>)b).m_Items.Rebuild());
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(ItemsView<TVisual>), null,
            propertyChanged: (b, o, n) => ((ItemsView<TVisual>)b).m_Items.Rebuild());

        readonly ItemsController m_Items;

        internal ItemsView()
        {
            m_Items = new ItemsController(() => ItemsSource, () => ItemTemplate, () => null, this,
                (index, view) => InsertLogicalChild(index + ItemsOffset, view), RemoveLogicalChild);
        }

        public IEnumerable ItemsSource { get { return (IEnumerable)GetValue(ItemsSourceProperty); } set { SetValue(ItemsSourceProperty, value); } }
        public DataTemplate ItemTemplate { get { return (DataTemplate)GetValue(ItemTemplateProperty); } set { SetValue(ItemTemplateProperty, value); } }

        /// <summary>The cells (or views) made for the items, in item order.</summary>
        public IReadOnlyList<Element> ItemViews => m_Items.Views;

        /// <summary>How many logical children (a header) come before the item views.</summary>
        internal virtual int ItemsOffset => 0;
    }

    public enum ListViewSelectionMode
    {
        None,
        Single,
    }

    public class ListView : ItemsView<Cell>
    {
        public static readonly BindableProperty HasUnevenRowsProperty = BindableProperty.Create(nameof(HasUnevenRows), typeof(bool), typeof(ListView), false);
        public static readonly BindableProperty RowHeightProperty = BindableProperty.Create(nameof(RowHeight), typeof(int), typeof(ListView), -1);
        public static readonly BindableProperty HeaderProperty = BindableProperty.Create(nameof(Header), typeof(object), typeof(ListView), null,
            propertyChanged: (b, o, n) => { ((Element)b).RemoveLogicalChild(o as Element); ((Element)b).InsertLogicalChild(0, n as Element); });
        public static readonly BindableProperty FooterProperty = BindableProperty.Create(nameof(Footer), typeof(object), typeof(ListView), null,
            propertyChanged: (b, o, n) => { ((Element)b).RemoveLogicalChild(o as Element); ((Element)b).AddLogicalChild(n as Element); });
        public static readonly BindableProperty SeparatorVisibilityProperty = BindableProperty.Create(nameof(SeparatorVisibility), typeof(SeparatorVisibility), typeof(ListView), SeparatorVisibility.Default);
        public static readonly BindableProperty SeparatorColorProperty = BindableProperty.Create(nameof(SeparatorColor), typeof(Color), typeof(ListView), Color.Default);
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(ListView), null, BindingMode.OneWayToSource,
            propertyChanged: (b, o, n) => ((ListView)b).OnSelectedItemChanged(n));
        public static readonly BindableProperty SelectionModeProperty = BindableProperty.Create(nameof(SelectionMode), typeof(ListViewSelectionMode), typeof(ListView), ListViewSelectionMode.Single);

        public bool HasUnevenRows { get { return (bool)GetValue(HasUnevenRowsProperty); } set { SetValue(HasUnevenRowsProperty, value); } }
        public int RowHeight { get { return (int)GetValue(RowHeightProperty); } set { SetValue(RowHeightProperty, value); } }
        public object Header { get { return GetValue(HeaderProperty); } set { SetValue(HeaderProperty, value); } }
        public object Footer { get { return GetValue(FooterProperty); } set { SetValue(FooterProperty, value); } }
        public SeparatorVisibility SeparatorVisibility { get { return (SeparatorVisibility)GetValue(SeparatorVisibilityProperty); } set { SetValue(SeparatorVisibilityProperty, value); } }
        public Color SeparatorColor { get { return (Color)GetValue(SeparatorColorProperty); } set { SetValue(SeparatorColorProperty, value); } }
        public object SelectedItem { get { return GetValue(SelectedItemProperty); } set { SetValue(SelectedItemProperty, value); } }
        public ListViewSelectionMode SelectionMode { get { return (ListViewSelectionMode)GetValue(SelectionModeProperty); } set { SetValue(SelectionModeProperty, value); } }

        internal override int ItemsOffset => Header is Element ? 1 : 0;

        public event EventHandler<SelectedItemChangedEventArgs> ItemSelected;
        public event EventHandler<ItemTappedEventArgs> ItemTapped;

        void OnSelectedItemChanged(object item)
        {
            int index = ItemsSource?.Cast<object>().ToList().IndexOf(item) ?? -1;
            ItemSelected?.Invoke(this, new SelectedItemChangedEventArgs(item, index));
        }

        /// <summary>A user's tap on an item: ItemTapped, then the item is selected (ItemSelected) unless SelectionMode is None.</summary>
        public bool SendItemTapped(object item)
        {
            int index = ItemsSource?.Cast<object>().ToList().IndexOf(item) ?? -1;
            ItemTapped?.Invoke(this, new ItemTappedEventArgs(null, item, index));
            if (SelectionMode == ListViewSelectionMode.None)
            {
                return ItemTapped != null;
            }
            SelectedItem = item;
            return true;
        }
    }
}
