/*
 * Base for inventory tile view models. Subclasses override the display properties, and OnClick
 * runs whatever callback a caller assigned to OnClickAction.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;

using BarBack.Common.ViewModel;

using Xamarin.Forms;

namespace BarBack.Page.Inventory
{
    public class BaseInventoryViewModel : BaseViewModel
    {
        public virtual String Text => string.Empty;
        public virtual String AltText => string.Empty;
        public virtual ImageSource Image => null;
        /// <summary>
        /// Derived from Image, so a subclass only needs to override Image to change it.
        /// </summary>
        public virtual Boolean HasImage => Image != null;
        public virtual Color BackgroundColor => Color.Transparent;
        public virtual Color BorderColor => Color.Transparent;

        public Action OnClickAction { get; set; }

        public ICommand OnClickCommand { get; protected set; }

        protected virtual void OnClick()
        {
            if (OnClickAction == null)
            {
                return;
            }
        
            // Starts the callback as a separate task without awaiting it, so OnClick returns at
            // once.
            new Task(OnClickAction).Start();
        }
    }
}
