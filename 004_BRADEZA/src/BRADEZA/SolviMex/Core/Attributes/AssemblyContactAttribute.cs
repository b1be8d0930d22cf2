using System;

namespace BRADEZA.SolviMex.Core.Attributes
{
    /// <summary>
    /// The web site of an assembly's maker, shown beside its version.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class AssemblyContactAttribute : Attribute
    {
        public AssemblyContactAttribute(string website)
        {
            Website = website;
        }

        public string Website { get; }
    }
}
