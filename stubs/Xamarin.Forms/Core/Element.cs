// Stand-in for Xamarin.Forms (Xamarin.Forms.Core): Element tree (Parent, children, names, dynamic resources), VisualElement and View.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public class ElementEventArgs : EventArgs
    {
        public Element Element { get; }

        public ElementEventArgs(Element element)
        {
            Element = element;
        }
    }

    public abstract class Element : BindableObject
    {
        Element m_Parent;
        readonly List<Element> m_LogicalChildren = new List<Element>();
        Dictionary<BindableProperty, string> m_DynamicResources;

        public event EventHandler<ElementEventArgs> ChildAdded;
        public event EventHandler<ElementEventArgs> ChildRemoved;

        public string StyleId { get; set; }
        public string ClassId { get; set; }
        public string AutomationId { get; set; }

        public Element Parent
        {
            get { return m_Parent; }
            set
            {
                if (m_Parent == value)
                {
                    return;
                }
                m_Parent = value;
                if (value != null)
                {
                    SetInheritedBindingContext(this, value.BindingContext);
                }
                OnParentResourcesChanged();
                OnParentSet();
            }
        }

        /// <summary>The children this element owns (layout children, content, pages, gesture recognizers, toolbar items...).</summary>
        public IReadOnlyList<Element> LogicalChildren => m_LogicalChildren;

        internal void AddLogicalChild(Element child)
        {
            if (child == null || m_LogicalChildren.Contains(child))
            {
                return;
            }
            m_LogicalChildren.Add(child);
            child.Parent = this;
            OnChildAdded(child);
        }

        internal void InsertLogicalChild(int index, Element child)
        {
            if (child == null || m_LogicalChildren.Contains(child))
            {
                return;
            }
            m_LogicalChildren.Insert(Math.Min(index, m_LogicalChildren.Count), child);
            child.Parent = this;
            OnChildAdded(child);
        }

        internal void RemoveLogicalChild(Element child)
        {
            if (child == null || !m_LogicalChildren.Remove(child))
            {
                return;
            }
            if (child.Parent == this)
            {
                child.Parent = null;
            }
            OnChildRemoved(child);
        }

        protected virtual void OnChildAdded(Element child)
        {
            ChildAdded?.Invoke(this, new ElementEventArgs(child));
        }

        protected virtual void OnChildRemoved(Element child)
        {
            ChildRemoved?.Invoke(this, new ElementEventArgs(child));
        }

        protected virtual void OnParentSet()
        {
        }

        protected override void OnBindingContextChanged()
        {
            object context = BindingContext;
            foreach (BindableObject child in ContextChildren.ToList())
            {
                SetInheritedBindingContext(child, context);
            }
            base.OnBindingContextChanged();
        }

        /// <summary>Everything that inherits this element's BindingContext.</summary>
        internal virtual IEnumerable<BindableObject> ContextChildren => m_LogicalChildren;

        #region Resources

        /// <summary>The element's own resources, if it holds any (VisualElement, Application).</summary>
        internal virtual ResourceDictionary OwnResources => null;

        /// <summary>Looks a key up through this element, its parents, then the application's resources.</summary>
        public bool TryFindResource(string key, out object value)
        {
            bool application = false;
            for (Element element = this; element != null; element = element.Parent)
            {
                application |= element is Application;
                ResourceDictionary resources = element.OwnResources;
                if (resources != null && resources.TryGetValue(key, out value))
                {
                    return true;
                }
            }
            if (!application && Application.Current != null && Application.Current.OwnResources != null)
            {
                return Application.Current.OwnResources.TryGetValue(key, out value);
            }
            value = null;
            return false;
        }

        public void SetDynamicResource(BindableProperty property, string key)
        {
            if (m_DynamicResources == null)
            {
                m_DynamicResources = new Dictionary<BindableProperty, string>();
            }
            m_DynamicResources[property] = key;
            ApplyDynamicResource(property, key);
        }

        public void RemoveDynamicResource(BindableProperty property)
        {
            m_DynamicResources?.Remove(property);
        }

        void ApplyDynamicResource(BindableProperty property, string key)
        {
            if (TryFindResource(key, out object value))
            {
                SetValueCore(property, value, ValueSource.Local, false);
            }
        }

        /// <summary>Resources in reach changed: resolve dynamic resources again (VisualElement also applies implicit styles).</summary>
        internal virtual void OnParentResourcesChanged()
        {
            if (m_DynamicResources != null)
            {
                foreach (KeyValuePair<BindableProperty, string> pair in m_DynamicResources.ToList())
                {
                    ApplyDynamicResource(pair.Key, pair.Value);
                }
            }
        }

        #endregion

        #region Names

        /// <summary>Finds an element the XAML loader registered by x:Name in the nearest name scope up the tree.</summary>
        public object FindByName(string name)
        {
            for (Element element = this; element != null; element = element.Parent)
            {
                INameScope scope = NameScope.GetNameScope(element);
                if (scope != null)
                {
                    object found = scope.FindByName(name);
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return null;
        }

        /// <summary>All elements below this one, depth first (this one included).</summary>
        public IEnumerable<Element> Descendants()
        {
            yield return this;
            foreach (Element child in LogicalChildren.ToList())
            {
                foreach (Element element in child.Descendants())
                {
                    yield return element;
                }
            }
        }

        #endregion
    }

    public static class NameScopeExtensions
    {
        public static T FindByName<T>(this Element element, string name)
        {
            object found = element.FindByName(name);
            return found is T value ? value : default(T);
        }
    }

    public abstract class NavigableElement : Element
    {
        NavigationProxy m_Navigation;

        /// <summary>The navigation of the nearest NavigationPage up the tree (its own for a NavigationPage).</summary>
        public INavigation Navigation
        {
            get
            {
                for (Element element = this; element != null; element = element.Parent)
                {
                    if (element is NavigationPage navigationPage)
                    {
                        return navigationPage.NavigationImpl;
                    }
                }
                return m_Navigation ?? (m_Navigation = new NavigationProxy());
            }
        }
    }

    public class VisualElement : NavigableElement
    {
        /// <summary>Raised when layout gives the element a size; nothing is laid out here, so it is never raised.</summary>
        public event EventHandler SizeChanged;

        public static readonly BindableProperty AnchorXProperty = BindableProperty.Create(nameof(AnchorX), typeof(double), typeof(VisualElement), 0.5);
        public static readonly BindableProperty AnchorYProperty = BindableProperty.Create(nameof(AnchorY), typeof(double), typeof(VisualElement), 0.5);
        public static readonly BindableProperty BackgroundColorProperty = BindableProperty.Create(nameof(BackgroundColor), typeof(Color), typeof(VisualElement), Color.Default);
        public static readonly BindableProperty FlowDirectionProperty = BindableProperty.Create(nameof(FlowDirection), typeof(FlowDirection), typeof(VisualElement), FlowDirection.MatchParent);
        public static readonly BindableProperty HeightRequestProperty = BindableProperty.Create(nameof(HeightRequest), typeof(double), typeof(VisualElement), -1d);
        public static readonly BindableProperty WidthRequestProperty = BindableProperty.Create(nameof(WidthRequest), typeof(double), typeof(VisualElement), -1d);
        public static readonly BindableProperty MinimumHeightRequestProperty = BindableProperty.Create(nameof(MinimumHeightRequest), typeof(double), typeof(VisualElement), -1d);
        public static readonly BindableProperty MinimumWidthRequestProperty = BindableProperty.Create(nameof(MinimumWidthRequest), typeof(double), typeof(VisualElement), -1d);
        public static readonly BindableProperty IsVisibleProperty = BindableProperty.Create(nameof(IsVisible), typeof(bool), typeof(VisualElement), true);
        public static readonly BindableProperty IsEnabledProperty = BindableProperty.Create(nameof(IsEnabled), typeof(bool), typeof(VisualElement), true);
        public static readonly BindableProperty InputTransparentProperty = BindableProperty.Create(nameof(InputTransparent), typeof(bool), typeof(VisualElement), false);
        public static readonly BindableProperty OpacityProperty = BindableProperty.Create(nameof(Opacity), typeof(double), typeof(VisualElement), 1d);
        public static readonly BindableProperty RotationProperty = BindableProperty.Create(nameof(Rotation), typeof(double), typeof(VisualElement), 0d);
        public static readonly BindableProperty ScaleProperty = BindableProperty.Create(nameof(Scale), typeof(double), typeof(VisualElement), 1d);
        public static readonly BindableProperty ScaleXProperty = BindableProperty.Create(nameof(ScaleX), typeof(double), typeof(VisualElement), 1d);
        public static readonly BindableProperty ScaleYProperty = BindableProperty.Create(nameof(ScaleY), typeof(double), typeof(VisualElement), 1d);
        public static readonly BindableProperty TranslationXProperty = BindableProperty.Create(nameof(TranslationX), typeof(double), typeof(VisualElement), 0d);
        public static readonly BindableProperty TranslationYProperty = BindableProperty.Create(nameof(TranslationY), typeof(double), typeof(VisualElement), 0d);
        public static readonly BindableProperty StyleProperty = BindableProperty.Create(nameof(Style), typeof(Style), typeof(VisualElement), null,
            propertyChanged: (b, o, n) => ((VisualElement)b).OnStyleChanged((Style)o, (Style)n));

        ResourceDictionary m_Resources;
        Style m_ImplicitStyle;
        readonly ObservableCollection<TriggerBase> m_Triggers = new ObservableCollection<TriggerBase>();
        readonly List<TriggerBase> m_AttachedTriggers = new List<TriggerBase>();

        public VisualElement()
        {
            m_Triggers.CollectionChanged += OnTriggersChanged;
        }

        public double AnchorX { get { return (double)GetValue(AnchorXProperty); } set { SetValue(AnchorXProperty, value); } }
        public double AnchorY { get { return (double)GetValue(AnchorYProperty); } set { SetValue(AnchorYProperty, value); } }
        public Color BackgroundColor { get { return (Color)GetValue(BackgroundColorProperty); } set { SetValue(BackgroundColorProperty, value); } }
        public FlowDirection FlowDirection { get { return (FlowDirection)GetValue(FlowDirectionProperty); } set { SetValue(FlowDirectionProperty, value); } }
        public double HeightRequest { get { return (double)GetValue(HeightRequestProperty); } set { SetValue(HeightRequestProperty, value); } }
        public double WidthRequest { get { return (double)GetValue(WidthRequestProperty); } set { SetValue(WidthRequestProperty, value); } }
        public double MinimumHeightRequest { get { return (double)GetValue(MinimumHeightRequestProperty); } set { SetValue(MinimumHeightRequestProperty, value); } }
        public double MinimumWidthRequest { get { return (double)GetValue(MinimumWidthRequestProperty); } set { SetValue(MinimumWidthRequestProperty, value); } }
        public bool IsVisible { get { return (bool)GetValue(IsVisibleProperty); } set { SetValue(IsVisibleProperty, value); } }
        public bool IsEnabled { get { return (bool)GetValue(IsEnabledProperty); } set { SetValue(IsEnabledProperty, value); } }
        public bool InputTransparent { get { return (bool)GetValue(InputTransparentProperty); } set { SetValue(InputTransparentProperty, value); } }
        public double Opacity { get { return (double)GetValue(OpacityProperty); } set { SetValue(OpacityProperty, value); } }
        public double Rotation { get { return (double)GetValue(RotationProperty); } set { SetValue(RotationProperty, value); } }
        public double Scale { get { return (double)GetValue(ScaleProperty); } set { SetValue(ScaleProperty, value); } }
        public double ScaleX { get { return (double)GetValue(ScaleXProperty); } set { SetValue(ScaleXProperty, value); } }
        public double ScaleY { get { return (double)GetValue(ScaleYProperty); } set { SetValue(ScaleYProperty, value); } }
        public double TranslationX { get { return (double)GetValue(TranslationXProperty); } set { SetValue(TranslationXProperty, value); } }
        public double TranslationY { get { return (double)GetValue(TranslationYProperty); } set { SetValue(TranslationYProperty, value); } }
        public Style Style { get { return (Style)GetValue(StyleProperty); } set { SetValue(StyleProperty, value); } }

        /// <summary>Nothing is laid out: the size is the requested one, or -1 as before a layout pass.</summary>
        public double Width => WidthRequest;
        public double Height => HeightRequest;

        public ResourceDictionary Resources
        {
            get { return m_Resources ?? (m_Resources = new ResourceDictionary()); }
            set { m_Resources = value; }
        }

        internal override ResourceDictionary OwnResources => m_Resources;

        public IList<TriggerBase> Triggers => m_Triggers;

        public bool IsFocused { get; private set; }

        public event EventHandler<FocusEventArgs> Focused;
        public event EventHandler<FocusEventArgs> Unfocused;

        /// <summary>
        /// This stub only sets the flag and raises Focused, with no platform view involved, so it
        /// always returns true. In Xamarin.Forms the platform renderer handles the request, and the
        /// result can be false.
        /// </summary>
        public bool Focus()
        {
            IsFocused = true;
            Focused?.Invoke(this, new FocusEventArgs(this, true));
            return true;
        }

        /// <summary>
        /// Clears the flag and raises Unfocused directly; in Xamarin.Forms the platform renderer
        /// handles the unfocus request.
        /// </summary>
        public void Unfocus()
        {
            IsFocused = false;
            Unfocused?.Invoke(this, new FocusEventArgs(this, false));
        }

        #region Styles

        void OnStyleChanged(Style oldStyle, Style newStyle)
        {
            if (oldStyle != null)
            {
                oldStyle.UnApply(this);
            }
            else
            {
                m_ImplicitStyle?.UnApply(this);
                m_ImplicitStyle = null;
            }
            if (newStyle != null)
            {
                newStyle.Apply(this);
            }
            else
            {
                ApplyImplicitStyle();
            }
        }

        internal override void OnParentResourcesChanged()
        {
            base.OnParentResourcesChanged();
            ApplyImplicitStyle();
        }

        /// <summary>A Style without key in reach whose TargetType is this type (or a base with ApplyToDerivedTypes).</summary>
        void ApplyImplicitStyle()
        {
            if (Style != null)
            {
                return;
            }
            Style found = null;
            for (Type type = GetType(); type != null && type != typeof(BindableObject); type = type.BaseType)
            {
                if (TryFindResource(type.FullName, out object value) && value is Style style
                    && (type == GetType() || style.ApplyToDerivedTypes))
                {
                    found = style;
                    break;
                }
            }
            if (found == m_ImplicitStyle)
            {
                return;
            }
            m_ImplicitStyle?.UnApply(this);
            m_ImplicitStyle = found;
            m_ImplicitStyle?.Apply(this);
        }

        #endregion

        #region Triggers

        internal override void UnbindAll()
        {
            foreach (TriggerBase trigger in m_AttachedTriggers.ToList())
            {
                trigger.DetachFrom(this);
            }
            m_AttachedTriggers.Clear();
            base.UnbindAll();
        }

        void OnTriggersChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            foreach (TriggerBase trigger in m_AttachedTriggers.Except(m_Triggers).ToList())
            {
                trigger.DetachFrom(this);
                m_AttachedTriggers.Remove(trigger);
            }
            foreach (TriggerBase trigger in m_Triggers.Except(m_AttachedTriggers).ToList())
            {
                m_AttachedTriggers.Add(trigger);
                trigger.AttachTo(this);
            }
        }

        #endregion
    }

    public class FocusEventArgs : EventArgs
    {
        public VisualElement VisualElement { get; }
        public bool IsFocused { get; }

        public FocusEventArgs(VisualElement visualElement, bool isFocused)
        {
            VisualElement = visualElement;
            IsFocused = isFocused;
        }
    }

    public class View : VisualElement
    {
        public static readonly BindableProperty HorizontalOptionsProperty = BindableProperty.Create(nameof(HorizontalOptions), typeof(LayoutOptions), typeof(View), LayoutOptions.Fill);
        public static readonly BindableProperty VerticalOptionsProperty = BindableProperty.Create(nameof(VerticalOptions), typeof(LayoutOptions), typeof(View), LayoutOptions.Fill);
        public static readonly BindableProperty MarginProperty = BindableProperty.Create(nameof(Margin), typeof(Thickness), typeof(View), default(Thickness));

        readonly ObservableCollection<IGestureRecognizer> m_GestureRecognizers = new ObservableCollection<IGestureRecognizer>();

        public View()
        {
            m_GestureRecognizers.CollectionChanged += (s, e) =>
            {
                if (e.OldItems != null)
                {
                    foreach (Element item in e.OldItems.OfType<Element>())
                    {
                        RemoveLogicalChild(item);
                    }
                }
                if (e.NewItems != null)
                {
                    foreach (Element item in e.NewItems.OfType<Element>())
                    {
                        AddLogicalChild(item);
                    }
                }
            };
        }

        public LayoutOptions HorizontalOptions { get { return (LayoutOptions)GetValue(HorizontalOptionsProperty); } set { SetValue(HorizontalOptionsProperty, value); } }
        public LayoutOptions VerticalOptions { get { return (LayoutOptions)GetValue(VerticalOptionsProperty); } set { SetValue(VerticalOptionsProperty, value); } }
        public Thickness Margin { get { return (Thickness)GetValue(MarginProperty); } set { SetValue(MarginProperty, value); } }

        public IList<IGestureRecognizer> GestureRecognizers => m_GestureRecognizers;

        /// <summary>Taps this view as a finger would: each TapGestureRecognizer on it fires. False when it has none.</summary>
        public bool SendTapped()
        {
            bool tapped = false;
            foreach (TapGestureRecognizer recognizer in m_GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
            {
                recognizer.SendTapped(this);
                tapped = true;
            }
            return tapped;
        }
    }

    public interface IGestureRecognizer
    {
    }

    public class GestureRecognizer : Element, IGestureRecognizer
    {
    }

    public sealed class TapGestureRecognizer : GestureRecognizer
    {
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(System.Windows.Input.ICommand), typeof(TapGestureRecognizer), null);
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(TapGestureRecognizer), null);
        public static readonly BindableProperty NumberOfTapsRequiredProperty = BindableProperty.Create(nameof(NumberOfTapsRequired), typeof(int), typeof(TapGestureRecognizer), 1);

        public System.Windows.Input.ICommand Command { get { return (System.Windows.Input.ICommand)GetValue(CommandProperty); } set { SetValue(CommandProperty, value); } }
        public object CommandParameter { get { return GetValue(CommandParameterProperty); } set { SetValue(CommandParameterProperty, value); } }
        public int NumberOfTapsRequired { get { return (int)GetValue(NumberOfTapsRequiredProperty); } set { SetValue(NumberOfTapsRequiredProperty, value); } }

        public event EventHandler Tapped;

        /// <summary>Runs the command (when it can execute) and raises Tapped with the view as sender.</summary>
        public void SendTapped(View sender)
        {
            System.Windows.Input.ICommand command = Command;
            object parameter = CommandParameter;
            if (command != null && command.CanExecute(parameter))
            {
                command.Execute(parameter);
            }
            Tapped?.Invoke(sender, new TappedEventArgs(parameter));
        }
    }

    public class TappedEventArgs : EventArgs
    {
        public object Parameter { get; }

        public TappedEventArgs(object parameter)
        {
            Parameter = parameter;
        }
    }
}
