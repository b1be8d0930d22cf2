/*
 * Holds an empty internal class whose constructor does nothing and keeps no state.
 */
using BRADEZA.SolviMex.Protocols.IC_G2.CommandBuilder;
using BRADEZA.SolviMex.Protocols.IC_G2.Objects;

namespace BRADEZA.SolviMex.Protocols.IC_G2.Interpreter
{
    internal class CommandInterpreter
    {
        public CommandInterpreter()
        {
           
        }
    }
}
