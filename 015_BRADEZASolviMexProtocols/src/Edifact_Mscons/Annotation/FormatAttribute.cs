/*
 * Field attribute, at most one per field and not inherited, that stores a text Id fixed in the
 * constructor.
 */
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.Enummerations;
using System;

namespace BRADEZA.SolviMex.Protocols.Edifact_Mscons.Annotation
{
    [AttributeUsage(AttributeTargets.Field, Inherited = false, AllowMultiple = false)]
    public class FormatAttribute : Attribute
    {
        public FormatAttribute(string id)
        {
            Id = id;
        }

        public string Id { get; private set; }
    }
}
