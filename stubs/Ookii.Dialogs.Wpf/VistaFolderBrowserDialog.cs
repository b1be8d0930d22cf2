// Stand-in for Ookii.Dialogs.Wpf.VistaFolderBrowserDialog (package not served): WPF's Microsoft.Win32.OpenFolderDialog
// does the work.
using System;
using System.IO;
using Microsoft.Win32;

namespace Ookii.Dialogs.Wpf
{
    /// <summary>
    /// Lets the user pick a folder.
    /// </summary>
    public class VistaFolderBrowserDialog
    {
        /// <summary>
        /// The folder the dialog starts in when no path is selected yet.
        /// </summary>
        public Environment.SpecialFolder RootFolder { get; set; } = Environment.SpecialFolder.Desktop;

        /// <summary>
        /// The folder dialog of WPF always offers a new folder; kept for the callers.
        /// </summary>
        public bool ShowNewFolderButton { get; set; } = true;

        /// <summary>
        /// The chosen folder; when set before showing, the dialog starts there.
        /// </summary>
        public string SelectedPath { get; set; } = string.Empty;

        /// <summary>
        /// Shows the dialog; true when a folder was chosen.
        /// </summary>
        public bool? ShowDialog()
        {
            var dialog = new OpenFolderDialog
            {
                InitialDirectory = Directory.Exists(SelectedPath) ? SelectedPath : Environment.GetFolderPath(RootFolder)
            };
            bool? result = dialog.ShowDialog();
            if (result == true)
            {
                SelectedPath = dialog.FolderName;
            }
            return result;
        }
    }
}
