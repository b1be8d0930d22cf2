namespace BRADEZA.SolviMex.Controls.WPF
{
    /// <summary>
    /// The page a paging control moves to.
    /// </summary>
    public enum PageChanges
    {
        First,
        Previous,
        Current,
        Next,
        Last
    }
}
