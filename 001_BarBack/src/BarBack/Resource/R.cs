/*
 * Defines a Xamarin.Forms resource dictionary that InitializeComponent fills when it is
 * constructed.
 */
namespace BarBack.Resource
{
	public partial class Colors : global::Xamarin.Forms.ResourceDictionary {
		public Colors () 
			{
			InitializeComponent ();
			}
	}
}
