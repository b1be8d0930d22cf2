using System;
using System.Windows.Input;

namespace BRADEZA.SolviMex.Controls.WPF.HelperClasses
{
    /// <summary>
    /// A command that runs an action, with or without the command parameter. Implements the ICommand of
    /// System.ObjectModel and uses no WPF type.
    /// </summary>
    public class Command : ICommand
    {
        private readonly Action<object> action;
        private readonly bool canExecute;

        public Command(Action action)
            : this(action, true)
        {
        }

        /// <param name="action">Runs without the command parameter.</param>
        /// <param name="canExecute">Whether the command can run.</param>
        public Command(Action action, bool canExecute)
            : this(parameter => action(), canExecute)
        {
        }

        public Command(Action<object> action)
            : this(action, true)
        {
        }

        /// <param name="action">Runs with the command parameter.</param>
        /// <param name="canExecute">Whether the command can run.</param>
        public Command(Action<object> action, bool canExecute)
        {
            this.action = action;
            this.canExecute = canExecute;
        }

        /// <summary>
        /// Whether the command can run is fixed when it is made, so this is never raised.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public bool CanExecute(object parameter)
        {
            return canExecute;
        }

        public void Execute(object parameter)
        {
            DoExecute(parameter);
        }

        /// <summary>
        /// Runs the action, as the view does on execution; code calls it to run the command itself.
        /// </summary>
        public void DoExecute(object parameter)
        {
            action(parameter);
        }
    }
}
