/*
 * Property attribute that holds a data element code such as "0062"; its setter is private, so the
 * code stays as constructed.
 */
namespace BRADEZA.SolviMex.Protocols.Edifact_Mscons.Annotation
{
    [System.AttributeUsage(System.AttributeTargets.Property)]
    public sealed class DataElementAttribute : System.Attribute
    {
        public DataElementAttribute(string ediCode)
        {
            EdiCode = ediCode;
        }

        public string EdiCode { get; private set; }
    }
}
