/*
 * Window that uses a new HyperTerminalVm as its DataContext and runs the view model's
 * WindowClosingCommand when the window closes.
 */
using System.Windows;
using System.Windows.Controls;

namespace BRADEZA.SolviMex.Controls.WPF.Windows
{
    /// <summary>
    /// Interaktionslogik für HyperTerminal.xaml
    /// </summary>
    public partial class HyperTerminal : Window
    {
        HyperTerminalVm vm;
        public HyperTerminal()
        {
            InitializeComponent();
            vm = new HyperTerminalVm();
            DataContext = vm;
            // Closing the window closes the port.
            Closing += (sender, e) => vm.WindowClosingCommand.DoExecute(null);
        }

        /// <summary>
        /// The finalizer also disposes the view model, at a time the garbage collector chooses.
        /// </summary>
        ~HyperTerminal()
        {
            if (vm != null) vm.Dispose();
        }
    }
}
