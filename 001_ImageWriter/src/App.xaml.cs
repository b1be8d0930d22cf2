/*
 * When an unhandled dispatcher exception reaches this handler, it shows the exception message in
 * an error box and marks it handled, so the application keeps running instead of terminating.
 */
using System;
using System.Windows;
using System.Windows.Threading;

namespace ImageWriter
{
    /// <summary>
    /// Interaktionslogik für "App.xaml"
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Fehlerbehandlung für Excpetions
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Dispatcher_UnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            MessageBox.Show(string.Format("Es ist ein unerwarteter Fehler aufgetreten:" + Environment.NewLine + Environment.NewLine + "{0}", e.Exception.Message), "Unerwarteter Fehler",
                    MessageBoxButton.OK, MessageBoxImage.Error);
            e.Handled = true;
        }
    }
}
