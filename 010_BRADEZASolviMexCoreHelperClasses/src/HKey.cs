namespace BRADEZA.SolviMex.Core.HelperClasses
{
    /// <summary>
    /// The registry hive a value of the program is kept in.
    /// </summary>
    public enum HKey
    {
        CurrentUser
    }
}
