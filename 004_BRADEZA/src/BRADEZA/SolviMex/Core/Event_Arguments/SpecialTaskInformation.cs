namespace BRADEZA.SolviMex.Core.Event_Arguments
{
    /// <summary>
    /// Marks a send as a special task, such as the polls during an M-Bus scan.
    /// </summary>
    public class SpecialTaskInformation
    {
    }
}
