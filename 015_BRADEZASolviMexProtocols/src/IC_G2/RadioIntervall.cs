/*
 * Three interval choices, valued 0 to 2 by declaration order, without EnumMember text.
 */
namespace BRADEZA.SolviMex.Protocols.IC_G2
{
    public enum RadioIntervall
    {
        NoIntervall,
        Manually,
        Monthly
    }
}
