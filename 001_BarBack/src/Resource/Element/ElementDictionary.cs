using Xamarin.Forms;

namespace BarBack.Resource.Element
{
    /// <summary>
    /// The dictionary of the app's elements, merged into the template dictionaries.
    /// The elements take their colors, dimensions and styles from the application dictionaries,
    /// so it holds no keys of its own.
    /// </summary>
    public class ElementDictionary : ResourceDictionary
    {
    }
}
