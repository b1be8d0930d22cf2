/*
 * Class attribute that names a segment id plus two optional Type values, First and Second, which
 * stay null when left out.
 */
using System;

namespace BRADEZA.SolviMex.Protocols.Edifact_Mscons.Annotation
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class SegmentAttribute : EdiAttribute
    {
        public SegmentAttribute(string id, Type first = null, Type second = null) : base(id)
        {
            First = first;
            Second = second;
        }

        public Type First { get; private set; }
        public Type Second { get; private set; }
    }
}
