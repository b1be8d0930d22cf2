using BRADEZA.SolviMex.Protocols.Exceptions;
using BRADEZA.SolviMex.Protocols.Objects;
using BRADEZA.SolviMex.Protocols.Properties.MBus;

namespace BRADEZA.SolviMex.Protocols.Interpreter
{
    /// <summary>
    /// MBus interpreter factory
    /// </summary>
    public class MBusInterpreterFactory
    {
        private bool isSyncronized;
        /// <summary>
        /// Gets or sets a value indicating whether IsSyncronized
        /// </summary>
        public bool IsSyncronized
        {
            get => isSyncronized;
            set => isSyncronized = value;
        }

        /// <summary>
        /// Gets the interpreter
        /// </summary>
        /// <param name="interpreter">
        /// the interpreter
        /// </param>
        /// <returns>
        /// The <see cref="MBusInterpreter"/> object
        /// </returns>
        private MBusInterpreter GetInterpreter(MBusInterpreterType interpreter)
        {
            // Maps each logger type to its reader; any value not listed, including types added
            // later, falls back to the plain M-Bus interpreter.
            switch(interpreter)
            {
                // M_Log-X loggers need the reader that strips the four-byte timestamp before the
                // telegram is checked and decoded.
                case MBusInterpreterType.MLogX:
                    return new BradezaMLogXInterpreter();
                case MBusInterpreterType.WirelessMBuss:
                    return new WirelessMBusInterpreter();
                default:
                    return new MBusInterpreter();
            }
        }
    }
}
