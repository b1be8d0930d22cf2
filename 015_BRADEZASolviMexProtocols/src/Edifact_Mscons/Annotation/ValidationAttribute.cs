/*
 * Abstract base for property checks: each subclass passes a Priority and overrides IsValid, which
 * is internal and so can only be overridden inside this assembly.
 */
namespace BRADEZA.SolviMex.Protocols.Edifact_Mscons.Annotation
{
    [System.AttributeUsage(System.AttributeTargets.Property)]
    public abstract class ValidationAttribute : System.Attribute
    { 
        internal abstract bool IsValid(object instanceContext);
        protected ValidationAttribute(int priority)
        {
            Priority = priority;
        }
        public int Priority { get; private set; }
    }
}
