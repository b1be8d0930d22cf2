using System;
using System.Globalization;
using System.Windows.Input;

namespace BRADEZA.SolviMex.Controls.WPF.HelperClasses
{
    /// <summary>
    /// A command that hands its parameter to an action of the parameter's type. A parameter of another type,
    /// such as the text "1" of a XAML CommandParameter for an int, is converted.
    /// </summary>
    public class ActionCommand<T> : ICommand
    {
        private readonly Action<T> action;

        public ActionCommand(Action<T> action)
        {
            this.action = action;
        }

        /// <summary>
        /// The command can always run, so this is never raised.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            action(parameter is T value ? value : parameter == null ? default : (T)Convert.ChangeType(parameter, typeof(T), CultureInfo.InvariantCulture));
        }
    }
}
