namespace BRADEZA.SolviMex.Controls.WPF.HelperClasses
{
    /// <summary>
    /// The access level of the user, kept as int in the registry value AccessLevel.
    /// </summary>
    public enum AccessLevel
    {
        User,
        Administrator
    }
}
