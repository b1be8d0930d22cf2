// Stand-in for Ookii.Dialogs.Wpf.VistaOpenFileDialog (package not served): WPF's Microsoft.Win32.OpenFileDialog
// does the work.
using Microsoft.Win32;

namespace Ookii.Dialogs.Wpf
{
    /// <summary>
    /// Lets the user pick one or more files to open.
    /// </summary>
    public class VistaOpenFileDialog
    {
        public string InitialDirectory { get; set; } = string.Empty;

        public bool Multiselect { get; set; }

        public string Filter { get; set; } = string.Empty;

        /// <summary>
        /// The filter shown first, counted from 1.
        /// </summary>
        public int FilterIndex { get; set; } = 1;

        /// <summary>
        /// The (first) chosen file.
        /// </summary>
        public string FileName { get; set; } = string.Empty;

        /// <summary>
        /// Shows the dialog; true when a file was chosen.
        /// </summary>
        public bool? ShowDialog()
        {
            var dialog = new OpenFileDialog
            {
                InitialDirectory = InitialDirectory,
                Multiselect = Multiselect,
                Filter = Filter,
                FilterIndex = FilterIndex,
                FileName = FileName
            };
            bool? result = dialog.ShowDialog();
            if (result == true)
            {
                FileName = dialog.FileName;
            }
            return result;
        }
    }
}
