using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Controls;

namespace BRADEZA.SolviMex.Controls.WPF.BaseClasses
{
    /// <summary>
    /// A user control that is its own binding source and tells its bindings when a property changes.
    /// </summary>
    public class UserControlBase : UserControl, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Tells the bindings that the property changed; without a name, the calling property.
        /// </summary>
        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
