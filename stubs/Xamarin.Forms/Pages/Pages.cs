// Stand-in for Xamarin.Forms (Xamarin.Forms.Core): pages (Page, ContentPage, NavigationPage, FlyoutPage, TabbedPage), navigation and toolbar items.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Xamarin.Forms
{
    public class Page : VisualElement
    {
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(Page), null);
        public static readonly BindableProperty IconImageSourceProperty = BindableProperty.Create(nameof(IconImageSource), typeof(ImageSource), typeof(Page), null);
        public static readonly BindableProperty BackgroundImageSourceProperty = BindableProperty.Create(nameof(BackgroundImageSource), typeof(ImageSource), typeof(Page), null);
        public static readonly BindableProperty PaddingProperty = BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(Page), default(Thickness));
        public static readonly BindableProperty IsBusyProperty = BindableProperty.Create(nameof(IsBusy), typeof(bool), typeof(Page), false);

        readonly ObservableCollection<ToolbarItem> m_ToolbarItems = new ObservableCollection<ToolbarItem>();
        bool m_HasAppeared;

        public Page()
        {
            m_ToolbarItems.CollectionChanged += (s, e) =>
            {
                if (e.OldItems != null)
                {
                    foreach (ToolbarItem item in e.OldItems)
                    {
                        RemoveLogicalChild(item);
                    }
                }
                if (e.NewItems != null)
                {
                    foreach (ToolbarItem item in e.NewItems)
                    {
                        AddLogicalChild(item);
                    }
                }
            };
        }

        public string Title { get { return (string)GetValue(TitleProperty); } set { SetValue(TitleProperty, value); } }
        public ImageSource IconImageSource { get { return (ImageSource)GetValue(IconImageSourceProperty); } set { SetValue(IconImageSourceProperty, value); } }
        public ImageSource BackgroundImageSource { get { return (ImageSource)GetValue(BackgroundImageSourceProperty); } set { SetValue(BackgroundImageSourceProperty, value); } }
        public Thickness Padding { get { return (Thickness)GetValue(PaddingProperty); } set { SetValue(PaddingProperty, value); } }
        public bool IsBusy { get { return (bool)GetValue(IsBusyProperty); } set { SetValue(IsBusyProperty, value); } }

        public IList<ToolbarItem> ToolbarItems => m_ToolbarItems;

        /// <summary>True between SendAppearing and SendDisappearing (the page is on screen).</summary>
        public bool HasAppeared => m_HasAppeared;

        public event EventHandler Appearing;
        public event EventHandler Disappearing;

        protected virtual void OnAppearing()
        {
        }

        protected virtual void OnDisappearing()
        {
        }

        /// <summary>The back key: true when the page handled it. A plain page does not.</summary>
        protected virtual bool OnBackButtonPressed()
        {
            // This stub always returns false; in Xamarin.Forms a page whose parent is the
            // Application and that is not its MainPage pops itself off the modal stack and returns
            // true.
            return false;
        }

        public bool SendBackButtonPressed()
        {
            return OnBackButtonPressed();
        }

        /// <summary>The page the container shows now (NavigationPage top, TabbedPage current, FlyoutPage detail); null for a plain page.</summary>
        internal virtual IEnumerable<Page> ShownChildren => Enumerable.Empty<Page>();

        public void SendAppearing()
        {
            if (m_HasAppeared)
            {
                return;
            }
            m_HasAppeared = true;
            OnAppearing();
            Appearing?.Invoke(this, EventArgs.Empty);
            foreach (Page child in ShownChildren.ToList())
            {
                child?.SendAppearing();
            }
        }

        public void SendDisappearing()
        {
            if (!m_HasAppeared)
            {
                return;
            }
            foreach (Page child in ShownChildren.ToList())
            {
                child?.SendDisappearing();
            }
            m_HasAppeared = false;
            OnDisappearing();
            Disappearing?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Empty in this stub, so nothing is laid out again; in Xamarin.Forms it re-runs the size
        /// allocation with the page's current width and height.
        /// </summary>
        public void ForceLayout()
        {
        }
    }

    [ContentProperty("Content")]
    public class ContentPage : Page
    {
        public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(ContentPage), null,
            propertyChanged: (b, o, n) =>
            {
                ((Element)b).RemoveLogicalChild((Element)o);
                ((Element)b).AddLogicalChild((Element)n);
            });

        public View Content { get { return (View)GetValue(ContentProperty); } set { SetValue(ContentProperty, value); } }
    }

    public interface INavigation
    {
        IReadOnlyList<Page> NavigationStack { get; }
        IReadOnlyList<Page> ModalStack { get; }

        void InsertPageBefore(Page page, Page before);
        Task<Page> PopAsync();
        Task<Page> PopAsync(bool animated);
        Task<Page> PopModalAsync();
        Task<Page> PopModalAsync(bool animated);
        Task PopToRootAsync();
        Task PopToRootAsync(bool animated);
        Task PushAsync(Page page);
        Task PushAsync(Page page, bool animated);
        Task PushModalAsync(Page page);
        Task PushModalAsync(Page page, bool animated);
        void RemovePage(Page page);
    }

    /// <summary>
    /// Navigation of an element outside any NavigationPage: like Forms, pushes only go onto its own list.
    /// Modal pages go onto one stack for the app; the top one shows over everything else.
    /// </summary>
    internal class NavigationProxy : INavigation
    {
        internal static readonly List<Page> s_ModalStack = new List<Page>();
        readonly List<Page> m_Stack = new List<Page>();

        public virtual IReadOnlyList<Page> NavigationStack => m_Stack;
        public IReadOnlyList<Page> ModalStack => s_ModalStack;

        public virtual void InsertPageBefore(Page page, Page before) => m_Stack.Insert(Math.Max(0, m_Stack.IndexOf(before)), page);
        public Task<Page> PopAsync() => PopAsync(true);
        public virtual Task<Page> PopAsync(bool animated)
        {
            Page page = m_Stack.LastOrDefault();
            if (page != null)
            {
                m_Stack.Remove(page);
            }
            return Task.FromResult(page);
        }
        public Task PopToRootAsync() => PopToRootAsync(true);
        public virtual Task PopToRootAsync(bool animated)
        {
            if (m_Stack.Count > 1)
            {
                m_Stack.RemoveRange(1, m_Stack.Count - 1);
            }
            return Task.CompletedTask;
        }
        public Task PushAsync(Page page) => PushAsync(page, true);
        public virtual Task PushAsync(Page page, bool animated)
        {
            m_Stack.Add(page);
            return Task.CompletedTask;
        }
        public virtual void RemovePage(Page page) => m_Stack.Remove(page);

        public Task<Page> PopModalAsync() => PopModalAsync(true);
        public Task<Page> PopModalAsync(bool animated)
        {
            Page page = s_ModalStack.LastOrDefault();
            if (page != null)
            {
                s_ModalStack.Remove(page);
                page.SendDisappearing();
                page.Parent = null;
            }
            return Task.FromResult(page);
        }
        public Task PushModalAsync(Page page) => PushModalAsync(page, true);
        public Task PushModalAsync(Page page, bool animated)
        {
            s_ModalStack.Add(page);
            page.Parent = Application.Current;
            page.SendAppearing();
            return Task.CompletedTask;
        }
    }

    public class NavigationEventArgs : EventArgs
    {
        public Page Page { get; }

        public NavigationEventArgs(Page page)
        {
            Page = page;
        }
    }

    public class NavigationPage : Page
    {
        public static readonly BindableProperty BarBackgroundColorProperty = BindableProperty.Create(nameof(BarBackgroundColor), typeof(Color), typeof(NavigationPage), Color.Default);
        public static readonly BindableProperty BarTextColorProperty = BindableProperty.Create(nameof(BarTextColor), typeof(Color), typeof(NavigationPage), Color.Default);
        public static readonly BindableProperty HasNavigationBarProperty = BindableProperty.CreateAttached("HasNavigationBar", typeof(bool), typeof(Page), true);
        public static readonly BindableProperty HasBackButtonProperty = BindableProperty.CreateAttached("HasBackButton", typeof(bool), typeof(Page), true);
        public static readonly BindableProperty BackButtonTitleProperty = BindableProperty.CreateAttached("BackButtonTitle", typeof(string), typeof(Page), null);
        public static readonly BindableProperty TitleIconImageSourceProperty = BindableProperty.CreateAttached("TitleIconImageSource", typeof(ImageSource), typeof(NavigationPage), null);
        public static readonly BindableProperty TitleViewProperty = BindableProperty.CreateAttached("TitleView", typeof(View), typeof(NavigationPage), null);

        sealed class StackNavigation : NavigationProxy
        {
            readonly NavigationPage m_Owner;

            public StackNavigation(NavigationPage owner)
            {
                m_Owner = owner;
            }

            public override IReadOnlyList<Page> NavigationStack => m_Owner.m_Stack;
            public override void InsertPageBefore(Page page, Page before) => m_Owner.InsertPageBefore(page, before);
            public override Task<Page> PopAsync(bool animated) => m_Owner.PopAsync(animated);
            public override Task PopToRootAsync(bool animated) => m_Owner.PopToRootAsync(animated);
            public override Task PushAsync(Page page, bool animated) => m_Owner.PushAsync(page, animated);
            public override void RemovePage(Page page) => m_Owner.RemovePage(page);
        }

        readonly List<Page> m_Stack = new List<Page>();

        public NavigationPage()
        {
            NavigationImpl = new StackNavigation(this);
        }

        public NavigationPage(Page root)
            : this()
        {
            PushPage(root);
        }

        internal INavigation NavigationImpl { get; }

        public Color BarBackgroundColor { get { return (Color)GetValue(BarBackgroundColorProperty); } set { SetValue(BarBackgroundColorProperty, value); } }
        public Color BarTextColor { get { return (Color)GetValue(BarTextColorProperty); } set { SetValue(BarTextColorProperty, value); } }

        public Page CurrentPage => m_Stack.LastOrDefault();
        public Page RootPage => m_Stack.FirstOrDefault();

        internal override IEnumerable<Page> ShownChildren => m_Stack.Count == 0 ? Enumerable.Empty<Page>() : new[] { CurrentPage };

        public event EventHandler<NavigationEventArgs> Pushed;
        public event EventHandler<NavigationEventArgs> Popped;
        public event EventHandler<NavigationEventArgs> PoppedToRoot;

        public static bool GetHasNavigationBar(BindableObject page) => (bool)page.GetValue(HasNavigationBarProperty);
        public static void SetHasNavigationBar(BindableObject page, bool value) => page.SetValue(HasNavigationBarProperty, value);
        public static bool GetHasBackButton(Page page) => (bool)page.GetValue(HasBackButtonProperty);
        public static void SetHasBackButton(Page page, bool value) => page.SetValue(HasBackButtonProperty, value);
        public static string GetBackButtonTitle(BindableObject page) => (string)page.GetValue(BackButtonTitleProperty);
        public static void SetBackButtonTitle(BindableObject page, string value) => page.SetValue(BackButtonTitleProperty, value);

        void PushPage(Page page)
        {
            if (page == null)
            {
                throw new ArgumentNullException(nameof(page));
            }
            if (m_Stack.Contains(page))
            {
                throw new InvalidOperationException("Page must not already have a parent.");
            }
            m_Stack.Add(page);
            AddLogicalChild(page);
        }

        public Task PushAsync(Page page)
        {
            return PushAsync(page, true);
        }

        /// <summary>
        /// The animated flag is ignored and the returned task is already complete; in Xamarin.Forms
        /// the task finishes only once the platform has shown the pushed page.
        /// </summary>
        public Task PushAsync(Page page, bool animated)
        {
            Page previous = CurrentPage;
            if (HasAppeared)
            {
                previous?.SendDisappearing();
            }
            PushPage(page);
            if (HasAppeared)
            {
                page.SendAppearing();
            }
            Pushed?.Invoke(this, new NavigationEventArgs(page));
            return Task.CompletedTask;
        }

        public Task<Page> PopAsync()
        {
            return PopAsync(true);
        }

        public Task<Page> PopAsync(bool animated)
        {
            if (m_Stack.Count <= 1)
            {
                return Task.FromResult<Page>(null);
            }
            Page page = CurrentPage;
            if (HasAppeared)
            {
                page.SendDisappearing();
            }
            m_Stack.Remove(page);
            RemoveLogicalChild(page);
            if (HasAppeared)
            {
                CurrentPage?.SendAppearing();
            }
            Popped?.Invoke(this, new NavigationEventArgs(page));
            return Task.FromResult(page);
        }

        public Task PopToRootAsync()
        {
            return PopToRootAsync(true);
        }

        public Task PopToRootAsync(bool animated)
        {
            if (m_Stack.Count <= 1)
            {
                return Task.CompletedTask;
            }
            if (HasAppeared)
            {
                CurrentPage.SendDisappearing();
            }
            foreach (Page page in m_Stack.Skip(1).ToList())
            {
                m_Stack.Remove(page);
                RemoveLogicalChild(page);
            }
            if (HasAppeared)
            {
                CurrentPage.SendAppearing();
            }
            PoppedToRoot?.Invoke(this, new NavigationEventArgs(RootPage));
            return Task.CompletedTask;
        }

        /// <summary>
        /// A page that is already on the stack is inserted a second time here; Xamarin.Forms throws
        /// ArgumentException for such a page.
        /// </summary>
        void InsertPageBefore(Page page, Page before)
        {
            int index = m_Stack.IndexOf(before);
            if (index < 0)
            {
                throw new ArgumentException("before must be a child of the NavigationPage", nameof(before));
            }
            m_Stack.Insert(index, page);
            AddLogicalChild(page);
        }

        /// <summary>
        /// If the page is the only one on the stack, PopAsync returns null and nothing is removed,
        /// and a page not on the stack is ignored; Xamarin.Forms throws InvalidOperationException
        /// for the root page while it is shown and ArgumentException for a page it does not hold.
        /// </summary>
        void RemovePage(Page page)
        {
            if (page == CurrentPage)
            {
                PopAsync(false);
                return;
            }
            if (m_Stack.Remove(page))
            {
                RemoveLogicalChild(page);
            }
        }

        /// <summary>The back key: the current page may handle it; else the top page is popped when there is one to pop.</summary>
        protected override bool OnBackButtonPressed()
        {
            if (CurrentPage != null && CurrentPage.SendBackButtonPressed())
            {
                return true;
            }
            if (m_Stack.Count > 1)
            {
                PopAsync();
                return true;
            }
            return false;
        }
    }

    public class FlyoutPage : Page
    {
        public static readonly BindableProperty IsPresentedProperty = BindableProperty.Create(nameof(IsPresented), typeof(bool), typeof(FlyoutPage), false,
            propertyChanged: (b, o, n) => ((FlyoutPage)b).IsPresentedChanged?.Invoke(b, EventArgs.Empty));
        public static readonly BindableProperty IsGestureEnabledProperty = BindableProperty.Create(nameof(IsGestureEnabled), typeof(bool), typeof(FlyoutPage), true);
        public static readonly BindableProperty FlyoutLayoutBehaviorProperty = BindableProperty.Create(nameof(FlyoutLayoutBehavior), typeof(FlyoutLayoutBehavior), typeof(FlyoutPage), FlyoutLayoutBehavior.Default);

        Page m_Flyout;
        Page m_Detail;

        public Page Flyout
        {
            get { return m_Flyout; }
            // The new page's Title is not checked here; Xamarin.Forms throws
            // InvalidOperationException when the flyout page has no Title set.
            set
            {
                Page old = m_Flyout;
                if (old == value)
                {
                    return;
                }
                if (HasAppeared)
                {
                    old?.SendDisappearing();
                }
                RemoveLogicalChild(old);
                m_Flyout = value;
                AddLogicalChild(value);
                if (HasAppeared)
                {
                    value?.SendAppearing();
                }
                OnPropertyChanged(nameof(Flyout));
            }
        }

        /// <summary>The page shown; the one replaced disappears (Detail already names the new one, as on the
        /// platform, where the old view leaves the screen once the new detail is set) and the new one appears.</summary>
        public Page Detail
        {
            get { return m_Detail; }
            set
            {
                Page old = m_Detail;
                if (old == value)
                {
                    return;
                }
                RemoveLogicalChild(old);
                m_Detail = value;
                AddLogicalChild(value);
                // as on the device, the page replaced disappears once the new one is the Detail
                if (HasAppeared)
                {
                    old?.SendDisappearing();
                    value?.SendAppearing();
                }
                OnPropertyChanged(nameof(Detail));
            }
        }

        public bool IsPresented { get { return (bool)GetValue(IsPresentedProperty); } set { SetValue(IsPresentedProperty, value); } }
        public bool IsGestureEnabled { get { return (bool)GetValue(IsGestureEnabledProperty); } set { SetValue(IsGestureEnabledProperty, value); } }
        public FlyoutLayoutBehavior FlyoutLayoutBehavior { get { return (FlyoutLayoutBehavior)GetValue(FlyoutLayoutBehaviorProperty); } set { SetValue(FlyoutLayoutBehaviorProperty, value); } }

        public event EventHandler IsPresentedChanged;

        internal override IEnumerable<Page> ShownChildren => new[] { m_Flyout, m_Detail }.Where(p => p != null);

        /// <summary>The back key: closes the open flyout, else goes to the detail page.</summary>
        protected override bool OnBackButtonPressed()
        {
            if (IsPresented)
            {
                IsPresented = false;
                return true;
            }
            return m_Detail != null && m_Detail.SendBackButtonPressed();
        }
    }

    public abstract class MultiPage<T> : Page where T : Page
    {
        readonly ObservableCollection<T> m_Children = new ObservableCollection<T>();
        T m_Current;

        protected MultiPage()
        {
            m_Children.CollectionChanged += (s, e) =>
            {
                if (e.OldItems != null)
                {
                    foreach (T page in e.OldItems)
                    {
                        RemoveLogicalChild(page);
                        if (page == m_Current)
                        {
                            CurrentPage = m_Children.FirstOrDefault();
                        }
                    }
                }
                if (e.NewItems != null)
                {
                    foreach (T page in e.NewItems)
                    {
                        AddLogicalChild(page);
                    }
                    if (m_Current == null)
                    {
                        CurrentPage = m_Children.FirstOrDefault();
                    }
                }
            };
        }

        public IList<T> Children => m_Children;

        public T CurrentPage
        {
            get { return m_Current; }
            set
            {
                if (m_Current == value)
                {
                    return;
                }
                if (HasAppeared)
                {
                    m_Current?.SendDisappearing();
                }
                m_Current = value;
                if (HasAppeared)
                {
                    m_Current?.SendAppearing();
                }
                OnPropertyChanged(nameof(CurrentPage));
                CurrentPageChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler CurrentPageChanged;

        internal override IEnumerable<Page> ShownChildren => m_Current == null ? Enumerable.Empty<Page>() : new Page[] { m_Current };
    }

    public class TabbedPage : MultiPage<Page>
    {
        public static readonly BindableProperty BarBackgroundColorProperty = BindableProperty.Create(nameof(BarBackgroundColor), typeof(Color), typeof(TabbedPage), Color.Default);
        public static readonly BindableProperty BarTextColorProperty = BindableProperty.Create(nameof(BarTextColor), typeof(Color), typeof(TabbedPage), Color.Default);
        public static readonly BindableProperty SelectedTabColorProperty = BindableProperty.Create(nameof(SelectedTabColor), typeof(Color), typeof(TabbedPage), Color.Default);
        public static readonly BindableProperty UnselectedTabColorProperty = BindableProperty.Create(nameof(UnselectedTabColor), typeof(Color), typeof(TabbedPage), Color.Default);

        public Color BarBackgroundColor { get { return (Color)GetValue(BarBackgroundColorProperty); } set { SetValue(BarBackgroundColorProperty, value); } }
        public Color BarTextColor { get { return (Color)GetValue(BarTextColorProperty); } set { SetValue(BarTextColorProperty, value); } }
        public Color SelectedTabColor { get { return (Color)GetValue(SelectedTabColorProperty); } set { SetValue(SelectedTabColorProperty, value); } }
        public Color UnselectedTabColor { get { return (Color)GetValue(UnselectedTabColorProperty); } set { SetValue(UnselectedTabColorProperty, value); } }
    }

    public class MenuItem : Element
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(MenuItem), null);
        public static readonly BindableProperty IconImageSourceProperty = BindableProperty.Create(nameof(IconImageSource), typeof(ImageSource), typeof(MenuItem), null);
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(MenuItem), null);
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(MenuItem), null);
        public static readonly BindableProperty IsEnabledProperty = BindableProperty.Create(nameof(IsEnabled), typeof(bool), typeof(MenuItem), true);

        public string Text { get { return (string)GetValue(TextProperty); } set { SetValue(TextProperty, value); } }
        public ImageSource IconImageSource { get { return (ImageSource)GetValue(IconImageSourceProperty); } set { SetValue(IconImageSourceProperty, value); } }
        public ICommand Command { get { return (ICommand)GetValue(CommandProperty); } set { SetValue(CommandProperty, value); } }
        public object CommandParameter { get { return GetValue(CommandParameterProperty); } set { SetValue(CommandParameterProperty, value); } }
        public bool IsEnabled { get { return (bool)GetValue(IsEnabledProperty); } set { SetValue(IsEnabledProperty, value); } }
        /// <summary>
        /// A plain property in this stub, so it cannot be bound or styled; in Xamarin.Forms it is
        /// backed by a bindable property.
        /// </summary>
        public bool IsDestructive { get; set; }

        public event EventHandler Clicked;

        /// <summary>Presses the item: Clicked, then the command (when it can execute).</summary>
        public void SendClicked()
        {
            if (!IsEnabled)
            {
                return;
            }
            Clicked?.Invoke(this, EventArgs.Empty);
            ICommand command = Command;
            if (command != null && command.CanExecute(CommandParameter))
            {
                command.Execute(CommandParameter);
            }
        }
    }

    public class ToolbarItem : MenuItem
    {
        public ToolbarItemOrder Order { get; set; }
        public int Priority { get; set; }
    }
}
