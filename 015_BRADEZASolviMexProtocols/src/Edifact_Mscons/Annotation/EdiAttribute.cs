namespace BRADEZA.SolviMex.Protocols.Edifact_Mscons.Annotation
{
    /// <summary>
    /// Base Attribute for the Elements SEGMENT, COMPOSITTE, GROUP
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Class)]
    public class EdiAttribute : System.Attribute
    {
        /// <summary>
        /// Common base for the segment, composite and group markers, each of which carries only an
        /// id.
        /// </summary>
        public EdiAttribute(string id)
        {
            Id = id;
        }

        public string Id { get; private set; }
    }
}
