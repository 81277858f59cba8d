/*
 * Base for view models that tells bindings which property changed, by name.
 */
using System.ComponentModel;

namespace WintoolNET209.Dictionary.ViewModel
{
    public class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged(string propertyName)
        {
            // The event is null when nothing has subscribed.
            if (this.PropertyChanged != null)
            {
              this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
