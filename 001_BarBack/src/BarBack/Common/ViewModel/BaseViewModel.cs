using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace BarBack.Common.ViewModel
{
    /// <summary>
    /// Base of every view model: raises PropertyChanged for the bindings of its view
    /// </summary>
    public class BaseViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public BaseViewModel()
        {
        }

        /// <summary>
        /// Rebuild what the view model shows, when its page is shown again
        /// </summary>
        public virtual void Refresh()
        {
        }

        protected bool SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }

            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        public void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
