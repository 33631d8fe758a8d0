// Stand-in for Xamarin.Forms (Xamarin.Forms.Core): the text view of the screen (nothing is drawn) and a user's taps, for the launcher and tests.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Xamarin.Forms.Internals
{
    /// <summary>An element that renders itself as text lines (e.g. a chart's series).</summary>
    public interface ITextRendered
    {
        IEnumerable<string> RenderText();
    }

    /// <summary>
    /// What the screen shows, as text: the page title, tabs and toolbar, then the visible elements depth first
    /// (label texts, [button] texts, &lt;input: text&gt;, switch states, list items as "- " lines),
    /// then the top popup when one is open. FindByText/Tap act on what is shown, as a finger would.
    /// </summary>
    public static class PageText
    {
        /// <summary>The popup stack (bottom first); the popup stand-in sets it.</summary>
        public static Func<IReadOnlyList<Page>> PopupStackProvider { get; set; }

        static IReadOnlyList<Page> Popups => PopupStackProvider?.Invoke() ?? new List<Page>();

        /// <summary>The innermost page shown under a root page (NavigationPage top, TabbedPage current, FlyoutPage detail).</summary>
        public static Page ShownPage(Page root)
        {
            Page page = root;
            while (true)
            {
                switch (page)
                {
                    case NavigationPage navigation when navigation.CurrentPage != null:
                        page = navigation.CurrentPage;
                        continue;
                    case TabbedPage tabs when tabs.CurrentPage != null:
                        page = tabs.CurrentPage;
                        continue;
                    case FlyoutPage flyout when flyout.IsPresented && flyout.Flyout != null:
                        page = flyout.Flyout;
                        continue;
                    case FlyoutPage flyout when flyout.Detail != null:
                        page = flyout.Detail;
                        continue;
                }
                return page;
            }
        }

        /// <summary>What receives a user's touch: the top popup, else the top modal page, else the page shown under MainPage.</summary>
        public static Page TopPage()
        {
            IReadOnlyList<Page> popups = Popups;
            if (popups.Count > 0)
            {
                return popups[popups.Count - 1];
            }
            if (NavigationProxy.s_ModalStack.Count > 0)
            {
                return ShownPage(NavigationProxy.s_ModalStack.Last());
            }
            Page main = Application.Current?.MainPage;
            return main == null ? null : ShownPage(main);
        }

        /// <summary>The screen of the current application (MainPage with the top modal and popup).</summary>
        public static IReadOnlyList<string> Render()
        {
            var lines = new List<string>();
            Page main = Application.Current?.MainPage;
            if (main == null)
            {
                lines.Add("(no page)");
                return lines;
            }
            RenderPage(main, lines);
            foreach (Page modal in NavigationProxy.s_ModalStack.ToList())
            {
                lines.Add("=== modal ===");
                RenderPage(modal, lines);
            }
            IReadOnlyList<Page> popups = Popups;
            if (popups.Count > 0)
            {
                lines.Add("=== popup ===");
                RenderPage(popups[popups.Count - 1], lines);
            }
            return lines;
        }

        /// <summary>One page and what it shows (containers down to their shown page).</summary>
        public static IReadOnlyList<string> Render(Page page)
        {
            var lines = new List<string>();
            RenderPage(page, lines);
            return lines;
        }

        static void RenderPage(Page root, List<string> lines)
        {
            Page page = root;
            while (true)
            {
                if (page is NavigationPage navigation && navigation.CurrentPage != null)
                {
                    if (navigation.NavigationStack().Count > 1)
                    {
                        lines.Add("< back");
                    }
                    page = navigation.CurrentPage;
                }
                else if (page is TabbedPage tabs && tabs.CurrentPage != null)
                {
                    if (!string.IsNullOrEmpty(tabs.Title))
                    {
                        lines.Add("# " + tabs.Title);
                    }
                    lines.Add("Tabs: " + string.Join(" | ", tabs.Children.Select(c => c == tabs.CurrentPage ? "[" + c.Title + "]" : c.Title)));
                    page = tabs.CurrentPage;
                }
                else if (page is FlyoutPage flyout && (flyout.Detail != null || flyout.Flyout != null))
                {
                    if (flyout.IsPresented && flyout.Flyout != null)
                    {
                        lines.Add("(menu open)");
                        page = flyout.Flyout;
                    }
                    else
                    {
                        page = flyout.Detail;
                    }
                }
                else
                {
                    break;
                }
            }
            if (!string.IsNullOrEmpty(page.Title))
            {
                lines.Add("# " + page.Title);
            }
            List<string> toolbar = page.ToolbarItems.Select(ItemLabel).ToList();
            if (toolbar.Count > 0)
            {
                lines.Add("Toolbar: " + string.Join(" ", toolbar.Select(t => "[" + t + "]")));
            }
            if (page is ContentPage content && content.Content != null)
            {
                RenderElement(content.Content, lines, "");
            }
            else if (!(page is ContentPage))
            {
                foreach (Element child in page.LogicalChildren.Where(c => !(c is ToolbarItem)))
                {
                    RenderElement(child, lines, "");
                }
            }
        }

        static IReadOnlyList<Page> NavigationStack(this NavigationPage navigation)
        {
            return ((INavigation)navigation.Navigation).NavigationStack;
        }

        static string ItemLabel(MenuItem item)
        {
            if (!string.IsNullOrEmpty(item.Text))
            {
                return item.Text;
            }
            return item.IconImageSource is FileImageSource file ? file.File : "item";
        }

        static void Add(List<string> lines, string indent, string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return;
            }
            foreach (string line in text.Replace("\r", "").Split('\n'))
            {
                if (!string.IsNullOrWhiteSpace(line))
                {
                    lines.Add(indent + line.Trim());
                }
            }
        }

        static void RenderElement(Element element, List<string> lines, string indent)
        {
            if (element is VisualElement visual && !visual.IsVisible)
            {
                return;
            }
            switch (element)
            {
                case Label label:
                    Add(lines, indent, label.Text);
                    return;
                case Button button:
                    Add(lines, indent, "[" + button.Text + "]");
                    return;
                case InputView input:
                    string kind = input is SearchBar ? "search" : input is Editor ? "editor" : "entry";
                    Add(lines, indent, "<" + kind + ": " + (string.IsNullOrEmpty(input.Text) ? "(" + input.Placeholder + ")" : input.Text) + ">");
                    return;
                case Switch toggle:
                    AppendState(toggle, lines, indent, toggle.IsToggled ? "[on]" : "[off]");
                    return;
                case CheckBox check:
                    AppendState(check, lines, indent, check.IsChecked ? "[x]" : "[ ]");
                    return;
                case ITextRendered rendered:
                    foreach (string line in rendered.RenderText())
                    {
                        Add(lines, indent, line);
                    }
                    return;
                case TextCell cell:
                    Add(lines, indent, cell.Text);
                    Add(lines, indent, cell.Detail);
                    return;
                case ItemsView items:
                    RenderItems(items, items.ItemViews, lines, indent);
                    return;
                case ListView list:
                    RenderItems(list, list.ItemViews, lines, indent);
                    return;
                case Page page:
                    RenderPage(page, lines);
                    return;
            }
            List<Element> items2 = ItemViewsOf(element);
            foreach (Element child in element.LogicalChildren.ToList())
            {
                if (child is GestureRecognizer || child is ImageSource)
                {
                    continue;
                }
                if (items2 != null && items2.Contains(child))
                {
                    RenderItem(child, lines, indent);
                }
                else
                {
                    RenderElement(child, lines, indent);
                }
            }
        }

        /// <summary>The views a BindableLayout made for its items, if the element is such a layout.</summary>
        static List<Element> ItemViewsOf(Element element)
        {
            if (element is Layout<View> layout && BindableLayout.GetItemsSource(layout) != null)
            {
                var sourceItems = BindableLayout.GetItemsSource(layout).Cast<object>().ToList();
                return layout.Children.Where(c => sourceItems.Contains(c.BindingContext)).Cast<Element>().ToList();
            }
            return null;
        }

        static void RenderItems(Element owner, IReadOnlyList<Element> itemViews, List<string> lines, string indent)
        {
            foreach (Element child in owner.LogicalChildren.ToList())
            {
                if (itemViews.Contains(child))
                {
                    RenderItem(child, lines, indent);
                }
                else
                {
                    RenderElement(child, lines, indent);
                }
            }
        }

        static void RenderItem(Element item, List<string> lines, string indent)
        {
            var itemLines = new List<string>();
            RenderElement(item, itemLines, "");
            for (int i = 0; i < itemLines.Count; i++)
            {
                lines.Add(indent + (i == 0 ? "- " : "  ") + itemLines[i]);
            }
        }

        /// <summary>A switch's state goes after the label beside it (the label before it in the same layout), else on its own line.</summary>
        static void AppendState(View view, List<string> lines, string indent, string state)
        {
            if (view.Parent is Layout<View> layout)
            {
                int index = layout.Children.IndexOf(view);
                Label beside = layout.Children.Take(index).Reverse().OfType<Label>().FirstOrDefault(l => l.IsVisible && !string.IsNullOrWhiteSpace(l.Text));
                string last = beside?.Text.Replace("\r", "").Split('\n').LastOrDefault(l => !string.IsNullOrWhiteSpace(l))?.Trim();
                if (last != null && lines.Count > 0 && lines[lines.Count - 1] == indent + last)
                {
                    lines[lines.Count - 1] += " " + state;
                    return;
                }
            }
            lines.Add(indent + state);
        }

        #region Finding and tapping

        /// <summary>The visible elements of a page, depth first (toolbar items first).</summary>
        public static IEnumerable<Element> VisibleElements(Page page)
        {
            if (page == null)
            {
                yield break;
            }
            page = ShownPage(page);
            foreach (ToolbarItem item in page.ToolbarItems)
            {
                yield return item;
            }
            foreach (Element element in Visible(page))
            {
                yield return element;
            }
        }

        static IEnumerable<Element> Visible(Element element)
        {
            if (element is VisualElement visual && !visual.IsVisible)
            {
                yield break;
            }
            yield return element;
            foreach (Element child in element.LogicalChildren.ToList())
            {
                if (child is ToolbarItem || child is Page)
                {
                    continue;
                }
                foreach (Element descendant in Visible(child))
                {
                    yield return descendant;
                }
            }
        }

        static string TextOf(Element element)
        {
            switch (element)
            {
                case Label label: return label.Text;
                case Button button: return button.Text;
                case MenuItem item: return ItemLabel(item);
                case InputView input: return string.IsNullOrEmpty(input.Text) ? input.Placeholder : input.Text;
                case TextCell cell: return cell.Text;
                default: return null;
            }
        }

        /// <summary>
        /// The element showing this text on the page that receives touches (TopPage when page is null):
        /// an exact match (case and outer spaces ignored) first, else the first text containing it.
        /// </summary>
        public static Element FindByText(string text, Page page = null)
        {
            List<Element> elements = VisibleElements(page ?? TopPage()).ToList();
            string wanted = text.Trim();
            return elements.FirstOrDefault(e => string.Equals(TextOf(e)?.Trim(), wanted, StringComparison.OrdinalIgnoreCase))
                ?? elements.FirstOrDefault(e => TextOf(e)?.IndexOf(wanted, StringComparison.OrdinalIgnoreCase) >= 0);
        }

        /// <summary>
        /// Taps an element as a finger would: a button or toolbar item is clicked; else the nearest view up the
        /// tree with a TapGestureRecognizer is tapped, or the list item it belongs to is tapped (and selected).
        /// Returns false when nothing reacts.
        /// </summary>
        public static bool Tap(Element element)
        {
            switch (element)
            {
                case MenuItem item:
                    item.SendClicked();
                    return true;
                case Button button:
                    button.SendClicked();
                    return true;
            }
            for (Element current = element; current != null && !(current is Page); current = current.Parent)
            {
                if (current is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any())
                {
                    view.SendTapped();
                    return true;
                }
                if (current is Button button)
                {
                    button.SendClicked();
                    return true;
                }
                if (current.Parent is SelectableItemsView selectable && selectable.ItemViews.Contains(current))
                {
                    if (selectable.SendItemTapped(current.BindingContext))
                    {
                        return true;
                    }
                }
                if (current.Parent is ListView list && list.ItemViews.Contains(current))
                {
                    if (current is Cell cell)
                    {
                        cell.SendTapped();
                    }
                    if (list.SendItemTapped(current.BindingContext))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>Finds the text on the top page and taps it; throws when no such text is shown.</summary>
        public static bool Tap(string text)
        {
            Element element = FindByText(text);
            if (element == null)
            {
                throw new InvalidOperationException($"\"{text}\" is not shown on {TopPage()?.GetType().Name}:\n" + string.Join("\n", Render()));
            }
            return Tap(element);
        }

        /// <summary>The back key as the platform sends it: the top popup first (see the popup stand-in), else MainPage.</summary>
        public static bool SendBackButtonPressed()
        {
            return Application.Current?.MainPage?.SendBackButtonPressed() ?? false;
        }

        #endregion
    }
}
