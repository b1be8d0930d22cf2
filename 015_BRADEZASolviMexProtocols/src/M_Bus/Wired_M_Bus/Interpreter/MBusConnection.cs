/*
 * Builds an M-Bus slave-select command for a given secondary address with MBusCommandBuilder and
 * disposes the builder when the using block ends.
 */
using BRADEZA.SolviMex.Protocols.CommandBuilder;



namespace BRADEZA.SolviMex.Protocols.M_Bus.Wired_M_Bus.Interpreter
{
    public class MBusConnection
    {
        private bool SelectSlave(byte[] secundaryAdress)
        {
            bool retVal = false;
            using (MBusCommandBuilder builder = new MBusCommandBuilder())
            {
                builder.CreateSlaveSelect(secundaryAdress);
            }

            return retVal;
        }
    }
}
