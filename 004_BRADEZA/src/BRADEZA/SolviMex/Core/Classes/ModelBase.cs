namespace BRADEZA.SolviMex.Core.Classes
{
    /// <summary>
    /// Base of the data models that views bind to and validate.
    /// </summary>
    public abstract class ModelBase : NotifyBase
    {
    }
}
