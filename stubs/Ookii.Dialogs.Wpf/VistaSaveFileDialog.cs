// Stand-in for Ookii.Dialogs.Wpf.VistaSaveFileDialog (package not served): WPF's Microsoft.Win32.SaveFileDialog
// does the work.
using Microsoft.Win32;

namespace Ookii.Dialogs.Wpf
{
    /// <summary>
    /// Lets the user pick the file to save to.
    /// </summary>
    public class VistaSaveFileDialog
    {
        public string Filter { get; set; } = string.Empty;

        /// <summary>
        /// The extension added to a name typed without one.
        /// </summary>
        public string DefaultExt { get; set; } = string.Empty;

        /// <summary>
        /// The proposed, then the chosen file.
        /// </summary>
        public string FileName { get; set; } = string.Empty;

        /// <summary>
        /// Shows the dialog; true when a file was chosen.
        /// </summary>
        public bool? ShowDialog()
        {
            var dialog = new SaveFileDialog { Filter = Filter, DefaultExt = DefaultExt, FileName = FileName };
            bool? result = dialog.ShowDialog();
            if (result == true)
            {
                FileName = dialog.FileName;
            }
            return result;
        }
    }
}
