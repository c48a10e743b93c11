/*
 * Base for view models that raise PropertyChanged by name through RaisePropertyChangedEvent; as a
 * DependencyObject, each instance is tied to the thread that created it.
 */
using System.ComponentModel;
using System.Windows;

namespace Jalnetro.ReadAndWrite.UI
{
    public class ObservableObject : DependencyObject, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChangedEvent(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
