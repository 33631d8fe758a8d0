/*
 * Holds one recipe component's display text, optional subtext and quantity, and two stock flags
 * for a Xamarin.Forms view; derived properties decide whether subtext, quantity and a checkmark
 * image appear.
 */
using BarBack.Laboratory.Image;
using Xamarin.Forms;

namespace BarBack.Page.Recipe.Info
{
	public class RecipeComponentViewModel
	{
		public string Text { get; set; }
		public string Subtext { get; set; }
		public string Quantity { get; set; }
		public bool InStock { get; set; }
		public bool InStockIgnored { get; set; }

		/// <summary>
		/// Matches InStockImage, which returns null exactly when both flags are false.
		/// </summary>
		public bool ShowInStockImage => InStock || InStockIgnored;
		public bool HasSubtext => !string.IsNullOrEmpty(Subtext);
		public bool HasQuantity => !string.IsNullOrEmpty(Quantity);
		public ImageSource InStockImage
		{
			get
			{
				// InStock is checked first, so when both flags are true the image is
				// GetCheckmark(true).
				if (InStock)
				{
					return ImageLaboratory.GetCheckmark(true);
				}
				else if (InStockIgnored)
				{
					return ImageLaboratory.GetCheckmark(false);
				}
				else
				{
					return null;
				}
			}
		}

		/// <summary>
		/// Leaves Quantity null, so HasQuantity is false.
		/// </summary>
		public RecipeComponentViewModel(string text, string subtext, bool inStock, bool inStockIgnored)
		{
			Text = text;
			InStock = inStock;
			InStockIgnored = inStockIgnored;
			Subtext = subtext;
		}
		public RecipeComponentViewModel(string text, string subtext, string quantity, bool inStock, bool inStockIgnored) : this(text, subtext, inStock, inStockIgnored)
		{
			Quantity = quantity;
		}
	}
}
