/*
 * Property attribute that holds an integer position; the segment classes here number their
 * properties from 1 upward.
 */
namespace BRADEZA.SolviMex.Protocols.Edifact_Mscons.Annotation
{
    [System.AttributeUsage(System.AttributeTargets.Property)]
    public sealed class PositionAttribute : System.Attribute
    {
        public PositionAttribute(int pos)
        {
            Pos = pos;
        }
        public int Pos { get; private set; }
    }
}
