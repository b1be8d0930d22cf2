namespace BRADEZA.SolviMex.Controls.WPF.Dialogs.MessageBox
{
    /// <summary>
    /// Helpers for the texts of message box buttons.
    /// </summary>
    public static class Utils
    {
        /// <summary>
        /// The button text with an access key on its first letter ("OK" gives "_OK"); a text that has one
        /// already, or is empty, stays as it is.
        /// </summary>
        public static object TryAddKeyboardAccellerator(string text)
        {
            return string.IsNullOrEmpty(text) || text.Contains('_') ? text : "_" + text;
        }
    }
}
