namespace BRADEZA.SolviMex.Core.HelperClasses
{
    /// <summary>
    /// The registry hive a value of the program is kept in.
    /// </summary>
    public enum HKey
    {
        CurrentUser,

        /// <summary>
        /// The name 008 and XTool use for <see cref="CurrentUser"/>.
        /// </summary>
        HKEY_CURRENT_USER = CurrentUser
    }
}
