/*
 * Two internal length units, Meter valued 0 and Kilometer valued 1 by declaration order.
 */
namespace BRADEZA.SolviMex.Protocols.Gps
{
    internal enum DistanceUnit
    {
        Meter,
        Kilometer
    }
}
