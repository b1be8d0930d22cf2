/*
 * Class attribute that carries an EDIFACT composite id, which EdiAttribute stores as Id.
 */
namespace BRADEZA.SolviMex.Protocols.Edifact_Mscons.Annotation
{
    [System.AttributeUsage(System.AttributeTargets.Class)]
    public sealed class CompositeAttribute : EdiAttribute
    {
        public CompositeAttribute(string id) : base(id)
        {
        }
    }
}
