/*
 * Two choices, Numerator 0 and Combobox 1, with no EnumMember text unlike the sibling enums.
 */
namespace BRADEZA.SolviMex.Protocols.IC_G2
{
    public enum RadioImpuls
    {
        Numerator,
        Combobox,
    }
}
