/*
 * Three output choices valued by declaration order: AlarmOne 0, AlarmTwo 1, DeviceError 2.
 */
namespace BRADEZA.SolviMex.Protocols.IC_G2
{
    public enum RadioOutput
    {
        AlarmOne,
        AlarmTwo,
        DeviceError,
    }
}
