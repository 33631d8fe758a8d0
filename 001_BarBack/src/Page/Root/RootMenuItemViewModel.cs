/*
 * Describes one flyout menu entry: a title, the page type it opens, an optional separator, and
 * icon images for dark and light themes.
 */
using Xamarin.Forms;

using System;

namespace BarBack.Page.Root
{
	public class RootMenuItemViewModel
	{
		public string Title { get; set; }
		public Type Target { get; set; }
		/// <summary>
		/// Icon file names are derived by suffix, e.g. icon "home" gives "home_dt.png" and
		/// "home_lt.png".
		/// </summary>
		public ImageSource IconDT { get => ImageSource.FromFile($"{Icon}_dt.png"); }
		public ImageSource IconLT { get => ImageSource.FromFile($"{Icon}_lt.png"); }
		public bool AddSeparator { get; set; }
		private string Icon { get; set; }

		public RootMenuItemViewModel(string? title, Type page, string icon, bool addSeparator = false)
		{
			Title = title ?? string.Empty;
			Target = page;
			Icon = icon;
			AddSeparator = addSeparator;
		}
	}
}
