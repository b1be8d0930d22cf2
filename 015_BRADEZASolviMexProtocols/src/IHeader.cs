namespace BRADEZA.SolviMex.Protocols
{
    /// <summary>
    /// Marks the header of a telegram (see <see cref="BasicHeader"/>).
    /// </summary>
    public interface IHeader
    {
    }
}
