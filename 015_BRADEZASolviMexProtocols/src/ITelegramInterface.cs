/*
 * Internal contract that returns a telegram's serial number as text.
 */
namespace BRADEZA.SolviMex.Protocols
{
    internal interface ITelegramInterface
    {
        string GetSerialNumber();
    }
}
