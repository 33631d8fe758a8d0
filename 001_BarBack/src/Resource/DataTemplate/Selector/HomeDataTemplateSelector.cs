/*
 * Returns the one configured template for every item, ignoring item and container; the result is
 * null until DataTemplate is set.
 */
using Xamarin.Forms;

namespace BarBack.Resource.DataTemplate.Selector
{
	public class HomeDataTemplateSelector : DataTemplateSelector
	{
		public Xamarin.Forms.DataTemplate DataTemplate { get; set; }

		protected override Xamarin.Forms.DataTemplate OnSelectTemplate( object item, BindableObject container )
		{
			return DataTemplate;
		}
	}
}
