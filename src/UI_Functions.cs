using System.ComponentModel;

namespace UI_Functions
{
    /// <summary>
    /// Base of the view models. The window's bindings listen to PropertyChanged.
    /// </summary>
    public class base_vm : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
