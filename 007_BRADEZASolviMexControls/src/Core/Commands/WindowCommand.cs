using System.Linq;
using System.Windows;

namespace BRADEZA.SolviMex.Core.Commands
{
    /// <summary>
    /// Window actions that a view model asks for without knowing its window.
    /// </summary>
    public static class WindowCommand
    {
        /// <summary>
        /// Closes the open window whose view model (DataContext) is the given one.
        /// </summary>
        public static void CloseWindow(object viewModel)
        {
            Application.Current?.Windows.Cast<Window>().FirstOrDefault(window => window.DataContext == viewModel)?.Close();
        }
    }
}
