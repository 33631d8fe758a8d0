/*
 * Holds the display data for one entry in a selector popup, and when its click command runs it
 * hands itself to its popup's OnSelection.
 */
using System.Windows.Input;
using Xamarin.Forms;

using BarBack.Common.ViewModel;

namespace BarBack.Page.Control.Selector
{
    public class SelectorItemViewModel : BaseViewModel
    {
        private bool m_IsVisible;
        public bool IsVisible
        {
            get { return m_IsVisible; }
            set { SetProperty(ref m_IsVisible, value); }
        }


        public ImageSource LeftSideContentImage { get; set; }
        public Color LeftSideContentBackGroundColor { get; set; }
        public double LeftSideContentSize { get; set; }
        public bool HasLeftSideContent
        {
            // True when an image is set or the background colour differs from the Transparent
            // default that the constructor assigns.
            get { return LeftSideContentImage != null || LeftSideContentBackGroundColor != Color.Transparent; }
        }


        public string Text { get; set; }

        public string Subtext { get; set; }
        public bool HasSubtext
        {
            get { return !string.IsNullOrEmpty(Subtext); }
        }

        public int ID { get; set; }

        public SelectorPopup Popup { get; set; }
        public ICommand OnClickCommand
        {
            // Each read of this property builds a new Command that wraps OnClick.
            get { return new Command(OnClick); }
        }


        public SelectorItemViewModel(int id, string text)
        {
            ID = id;
            // A null text is stored as an empty string.
            Text = text ?? string.Empty;

            LeftSideContentBackGroundColor = Color.Transparent;
            object iconSizeObject;
            // Uses the application resource DOUBLE_SIZE_ICON_XSMALL when it exists and otherwise
            // 10; the cast throws if that resource is not a boxed double.
            LeftSideContentSize = Application.Current.Resources.TryGetValue("DOUBLE_SIZE_ICON_XSMALL", out iconSizeObject)
                ? (double)iconSizeObject : 10;
        }


        private void OnClick()
        {
            // Popup must be assigned before the command runs, because the constructor leaves it
            // unset.
            Popup.OnSelection(this);
        }
    }
}
