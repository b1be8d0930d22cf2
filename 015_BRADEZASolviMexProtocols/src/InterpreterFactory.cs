namespace BRADEZA.SolviMex.Protocols;

/// <summary>
/// Abstract class to build Factory for IInterpreter interfaces
/// </summary>
public abstract class InterpreterFactory
{
    /// <summary>
    /// Function to get response function
    /// </summary>
    /// <param name="data">submitted data buffer</param>
    /// <returns>Interpreter which fulfil given set or null</returns>
    public abstract IInterpreter GetInterpreter(byte[] data);
}
