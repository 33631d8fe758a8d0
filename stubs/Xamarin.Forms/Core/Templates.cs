// Stand-in for Xamarin.Forms (Xamarin.Forms.Core): DataTemplate and DataTemplateSelector, and the making of item views from them.
using System;

namespace Xamarin.Forms
{
    public class DataTemplate
    {
        public DataTemplate()
        {
        }

        public DataTemplate(Func<object> loadTemplate)
        {
            LoadTemplate = loadTemplate ?? throw new ArgumentNullException(nameof(loadTemplate));
        }

        public DataTemplate(Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException(nameof(type));
            }
            LoadTemplate = () => Activator.CreateInstance(type);
        }

        public Func<object> LoadTemplate { get; set; }

        public object CreateContent()
        {
            if (LoadTemplate == null)
            {
                throw new InvalidOperationException("LoadTemplate should not be null");
            }
            if (this is DataTemplateSelector)
            {
                throw new InvalidOperationException("Cannot call CreateContent directly on a DataTemplateSelector");
            }
            return LoadTemplate();
        }

        /// <summary>
        /// The view (or cell) for one item: the template (or the template a selector picks) is made with the item
        /// as BindingContext; without a template, a Label with the item's text.
        /// </summary>
        internal static Element CreateItemView(DataTemplate template, object item, BindableObject container)
        {
            while (template is DataTemplateSelector selector)
            {
                template = selector.SelectTemplate(item, container);
            }
            Element element = template?.CreateContent() as Element;
            if (element == null)
            {
                element = new Label { Text = item?.ToString() };
            }
            element.BindingContext = item;
            return element;
        }
    }

    public abstract class DataTemplateSelector : DataTemplate
    {
        public DataTemplate SelectTemplate(object item, BindableObject container)
        {
            DataTemplate template = OnSelectTemplate(item, container);
            if (template is DataTemplateSelector)
            {
                throw new NotSupportedException("DataTemplateSelector.OnSelectTemplate must not return another DataTemplateSelector");
            }
            return template;
        }

        protected abstract DataTemplate OnSelectTemplate(object item, BindableObject container);
    }
}
