using System;
using System.Windows;

namespace BRADEZA.SolviMex.Controls.WPF.Dialogs.CustomMessageBox
{
    /// <summary>
    /// The message box of the program. It may be called from any thread: a call from a worker thread is shown
    /// on the UI thread, and the caller waits for the answer.
    /// </summary>
    public static class CustomMessageBox
    {
        public static MessageBoxResult Show(string text)
        {
            return Show(text, string.Empty);
        }

        public static MessageBoxResult Show(string text, string caption)
        {
            return Show(text, caption, MessageBoxButton.OK);
        }

        public static MessageBoxResult Show(string text, string caption, MessageBoxButton button)
        {
            return Show(text, caption, button, MessageBoxImage.None);
        }

        public static MessageBoxResult Show(string text, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            return Show(text, caption, button, icon, MessageBoxResult.None);
        }

        /// <summary>
        /// Shows the text and, when an exception is given, its message below.
        /// </summary>
        public static MessageBoxResult Show(string text, string caption, MessageBoxButton button, MessageBoxImage icon, Exception exception)
        {
            return Show(exception == null ? text : text + Environment.NewLine + Environment.NewLine + exception.Message, caption, button, icon);
        }

        public static MessageBoxResult Show(string text, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult)
        {
            var dispatcher = Application.Current?.Dispatcher;
            if (dispatcher == null || dispatcher.CheckAccess())
            {
                return System.Windows.MessageBox.Show(text, caption, button, icon, defaultResult);
            }
            return dispatcher.Invoke(() => System.Windows.MessageBox.Show(text, caption, button, icon, defaultResult));
        }
    }
}
