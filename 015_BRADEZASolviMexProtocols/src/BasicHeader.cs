namespace BRADEZA.SolviMex.Protocols;

/// <summary>
/// Basic class as parent class of every mbus header subclasses
/// </summary>
/// <remarks>No further Implementation necessary</remarks>
public abstract class BasicHeader : IHeader
{
    /// <summary>
    /// Protected methode to output all header information formated
    /// </summary>
    /// <param name="sb">reference to StringBuilder where the information should be attach</param>
    internal abstract void OutputFormated(System.Text.StringBuilder sb);
}
