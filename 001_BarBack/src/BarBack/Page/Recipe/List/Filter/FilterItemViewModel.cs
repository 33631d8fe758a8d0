/*
 * Wraps one named data item as a checkable, hideable filter-list entry keyed by a caller-supplied
 * UID. Each read of a color property looks up an application resource key chosen by the current
 * theme and checked state. Tapping runs OnClickCommand, which flips IsChecked, raises change
 * notices for the border and background colors, and then starts OnClickAction on a separate task.
 */
using BarBack.Common.Enum;
using BarBack.Common.Interface;
using BarBack.Common.ViewModel;
using BarBack.Utility;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace BarBack.Page.Recipe.List.Filter
{
	public class FilterItemViewModel<T> : BaseViewModel, ICheckable, IWithVariableUID, IWithName, IWithVisibility
		where T : IWithName
	{
		public T Data { get; private set; }

		public object UID { get; private set; }

		public string Text => Data.Name;
		string IWithName.Name => Text;

		public string AltText => Data.AltName;
		string IWithName.AltName => AltText;

		// Note : as this is a universal list, the colors must be decided here.
		public Color TextColor
		{
			get
			{
				string colorID = DisplayLaboratory.CurrentTheme == ApplicationTheme.Light ? "COLOR_BLACK" : "COLOR_WHITE";
				// A missing resource key falls back to Transparent instead of throwing, and the
				// other two colors do the same.
				if (Application.Current.Resources.TryGetValue(colorID, out object color))
				{
					return (Color)color;
				}
				return Color.Transparent;
			}
		}
		public Color BorderColor
		{
			get
			{
				if (IsChecked)
				{
					string colorID = "COLOR_BOOKMARKBLUE";
					if (Application.Current.Resources.TryGetValue(colorID, out object color))
					{
						return (Color)color;
					}
				}
				else
				{
					string colorID = DisplayLaboratory.CurrentTheme == ApplicationTheme.Light ? "COLOR_BACKGROUND_LT_BOLD" : "COLOR_BACKGROUND_DT_LIGHT";
					if (Application.Current.Resources.TryGetValue(colorID, out object color))
					{
						return (Color)color;
					}
				}

				return Color.Transparent;
			}
		}
		public Color BackgroundColor
		{
			get
			{
				if (IsChecked)
				{
					// Only a checked item gets a background, so unchecked items stay transparent
					// in both themes.
					string colorID = DisplayLaboratory.CurrentTheme == ApplicationTheme.Light ? "COLOR_BOOKMARKBLUE_THIN" : "COLOR_BACKGROUND_DT_LIGHT";
					if (Application.Current.Resources.TryGetValue(colorID, out object color))
					{
						return (Color)color;
					}
				}

				return Color.Transparent;
			}
		}
        public Action OnClickAction { get; set; }

        private bool m_IsChecked;

		public bool IsChecked
		{
			get
			{
				return m_IsChecked;
			}
			set
			{
				// Change notices go only to the two color properties, because their values come
				// from this flag.
				m_IsChecked = value;
                OnPropertyChanged(nameof(BorderColor));
                OnPropertyChanged(nameof(BackgroundColor));
            }
		}

        private bool m_IsVisible;
        public bool IsVisible { get { return m_IsVisible; } set { SetProperty(ref m_IsVisible, value); } }

		public ICommand OnClickCommand { get; }

		public FilterItemViewModel(object uniqueID, T data)
		{
			UID = uniqueID;
			Data = data;
            m_IsVisible = true;
			OnClickCommand = new Command(OnClick);
			// With a no-op default, a tap that comes before any caller assigns an action still
			// passes Task a non-null delegate.
			OnClickAction = new Action(() => { });
        }
        private void OnClick()
		{
			// The flag flips before the action starts, so the action reads the new state; the task
			// isn't awaited and may still be running after OnClick returns.
			IsChecked = !IsChecked;
			Task task = new Task(OnClickAction);
            task.Start();
        }
	}
}
