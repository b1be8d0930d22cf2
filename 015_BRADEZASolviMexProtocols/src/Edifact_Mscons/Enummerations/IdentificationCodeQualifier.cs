/*
 * Numeric code-list qualifiers; None takes the implicit value 0.
 */
namespace BRADEZA.SolviMex.Protocols.Edifact_Mscons.Enummerations
{
    public enum IdentificationCodeQualifier
    {
        None, BDEW = 500, GS1 = 14, EASEE = 501, DVGW = 502, ETSO = 503
    }
}
