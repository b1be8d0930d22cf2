/*
 * Lists the link kinds a connection can use, with Unknown first.
 */
namespace BRADEZA.SolviMex.Core.Connection
{
    using System.Threading.Tasks;

    public enum TransmissionInterface
    {
        Unknown,
        Ethernet,
        Serial,
        Wifi,
        Bluetooth,
        Parallel,
    }
}
