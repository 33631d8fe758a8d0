// Stand-in for Rg.Plugins.Popup: the popup stack (PopupNavigation.Instance), the back key for popups and the navigation extensions.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Rg.Plugins.Popup.Contracts
{
    /// <summary>
    /// A single static popup stack. Push, pop, pop-all and remove each run on the main thread
    /// through Device.InvokeOnMainThreadAsync. They raise Pushing and Pushed, or Popping and
    /// Popped, around the list change, then set the page's Parent and send Appearing or
    /// Disappearing. Nothing is drawn. Each call's validity checks run on the main thread inside
    /// that task, so they surface through the returned task. The back key reaches the top popup
    /// first, and the stack is handed to PageText through the static constructor.
    /// </summary>
    public interface IPopupNavigation
    {
        event EventHandler<PopupNavigationEventArgs> Pushing;
        event EventHandler<PopupNavigationEventArgs> Pushed;
        event EventHandler<PopupNavigationEventArgs> Popping;
        event EventHandler<PopupNavigationEventArgs> Popped;

        IReadOnlyList<PopupPage> PopupStack { get; }

        Task PushAsync(PopupPage page, bool animate = true);
        Task PopAsync(bool animate = true);
        Task PopAllAsync(bool animate = true);
        Task RemovePageAsync(PopupPage page, bool animate = true);
    }
}

namespace Rg.Plugins.Popup.Services
{
    public class PopupNavigationEventArgs : EventArgs
    {
        public PopupPage Page { get; }
        public bool IsAnimated { get; }

        public PopupNavigationEventArgs(PopupPage page, bool isAnimated)
        {
            Page = page;
            IsAnimated = isAnimated;
        }
    }

    public static class PopupNavigation
    {
        static readonly IPopupNavigation s_Instance = new PopupNavigationImpl();

        static PopupNavigation()
        {
            PageText.PopupStackProvider = () => s_Instance.PopupStack;
        }

        public static IPopupNavigation Instance => s_Instance;
    }

    /// <summary>
    /// The popup stack: a pushed popup goes on top and appears; a removed one disappears. The work is done on the
    /// main thread (at once when called there).
    /// </summary>
    internal sealed class PopupNavigationImpl : IPopupNavigation
    {
        readonly List<PopupPage> m_Stack = new List<PopupPage>();
        readonly object m_Lock = new object();

        public event EventHandler<PopupNavigationEventArgs> Pushing;
        public event EventHandler<PopupNavigationEventArgs> Pushed;
        public event EventHandler<PopupNavigationEventArgs> Popping;
        public event EventHandler<PopupNavigationEventArgs> Popped;

        public IReadOnlyList<PopupPage> PopupStack
        {
            get
            {
                lock (m_Lock)
                {
                    return m_Stack.ToList();
                }
            }
        }

        public Task PushAsync(PopupPage page, bool animate = true)
        {
            if (page == null)
            {
                throw new ArgumentNullException(nameof(page));
            }
            return Device.InvokeOnMainThreadAsync(() =>
            {
                lock (m_Lock)
                {
                    if (m_Stack.Contains(page))
                    {
                        throw new InvalidOperationException("The page has been pushed already. Pop or remove the page before to push it again");
                    }
                }
                // Nothing is animated: animate only travels in the event arguments, whereas the
                // real library plays the page's Animation.
                Pushing?.Invoke(this, new PopupNavigationEventArgs(page, animate));
                lock (m_Lock)
                {
                    m_Stack.Add(page);
                }
                page.Parent = Application.Current;
                page.SendAppearing();
                Pushed?.Invoke(this, new PopupNavigationEventArgs(page, animate));
            });
        }

        public Task PopAsync(bool animate = true)
        {
            return Device.InvokeOnMainThreadAsync(() =>
            {
                PopupPage page;
                lock (m_Lock)
                {
                    page = m_Stack.LastOrDefault();
                }
                if (page == null)
                {
                    throw new IndexOutOfRangeException("No Page in PopupStack");
                }
                Remove(page, animate);
            });
        }

        public Task PopAllAsync(bool animate = true)
        {
            return Device.InvokeOnMainThreadAsync(() =>
            {
                List<PopupPage> pages;
                lock (m_Lock)
                {
                    if (m_Stack.Count == 0)
                    {
                        throw new IndexOutOfRangeException("No Page in PopupStack");
                    }
                    pages = m_Stack.ToList();
                }
                for (int i = pages.Count - 1; i >= 0; i--)
                {
                    Remove(pages[i], animate);
                }
            });
        }

        public Task RemovePageAsync(PopupPage page, bool animate = true)
        {
            if (page == null)
            {
                throw new ArgumentNullException(nameof(page));
            }
            return Device.InvokeOnMainThreadAsync(() =>
            {
                lock (m_Lock)
                {
                    if (!m_Stack.Contains(page))
                    {
                        throw new InvalidOperationException("The page has not been pushed yet or has been removed already");
                    }
                }
                Remove(page, animate);
            });
        }

        void Remove(PopupPage page, bool animate)
        {
            Popping?.Invoke(this, new PopupNavigationEventArgs(page, animate));
            lock (m_Lock)
            {
                if (!m_Stack.Remove(page))
                {
                    return;
                }
            }
            page.SendDisappearing();
            page.Parent = null;
            Popped?.Invoke(this, new PopupNavigationEventArgs(page, animate));
        }
    }
}

namespace Rg.Plugins.Popup
{
    public static class Popup
    {
        /// <summary>Nothing to set up on this stand-in; kept for the platform's start.</summary>
        public static void Init()
        {
        }

        /// <summary>
        /// The platform's back key: with a popup open, the top popup may handle it, else it is removed (true);
        /// with none open, the handler runs (the page's own back handling) and false is returned.
        /// </summary>
        public static bool SendBackPressed(Action backPressedHandler = null)
        {
            IReadOnlyList<PopupPage> stack = PopupNavigation.Instance.PopupStack;
            if (stack.Count > 0)
            {
                PopupPage top = stack[stack.Count - 1];
                if (!top.SendBackButtonPressed())
                {
                    PopupNavigation.Instance.RemovePageAsync(top);
                }
                return true;
            }
            backPressedHandler?.Invoke();
            return false;
        }
    }
}

namespace Rg.Plugins.Popup.Extensions
{
    public static class NavigationExtensions
    {
        public static Task PushPopupAsync(this INavigation sender, PopupPage page, bool animate = true)
        {
            return PopupNavigation.Instance.PushAsync(page, animate);
        }

        public static Task PopPopupAsync(this INavigation sender, bool animate = true)
        {
            return PopupNavigation.Instance.PopAsync(animate);
        }

        public static Task PopAllPopupAsync(this INavigation sender, bool animate = true)
        {
            return PopupNavigation.Instance.PopAllAsync(animate);
        }

        public static Task RemovePopupPageAsync(this INavigation sender, PopupPage page, bool animate = true)
        {
            return PopupNavigation.Instance.RemovePageAsync(page, animate);
        }
    }
}
