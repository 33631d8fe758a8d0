using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace BarBack.Page.Other
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DebugPage : ContentPage
    {
    }
}
