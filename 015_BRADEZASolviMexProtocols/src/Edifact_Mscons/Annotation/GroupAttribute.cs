/*
 * Class attribute for a segment group id, which EdiAttribute keeps as Id.
 */
namespace BRADEZA.SolviMex.Protocols.Edifact_Mscons.Annotation
{
    [System.AttributeUsage(System.AttributeTargets.Class)]
    public sealed class GroupAttribute : EdiAttribute
    {
        public GroupAttribute(string id) : base(id)
        {
        }

    }
}
