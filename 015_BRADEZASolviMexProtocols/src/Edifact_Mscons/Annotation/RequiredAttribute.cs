/*
 * Validation rule for presence: a string must be non-empty, and any other value must be non-null.
 */
namespace BRADEZA.SolviMex.Protocols.Edifact_Mscons.Annotation
{
    [System.AttributeUsage(System.AttributeTargets.Property)]
    public class RequiredAttribute : ValidationAttribute
    {
        public RequiredAttribute() : base(1) { }

        internal override bool IsValid(object instanceContext)
        {
            // A boxed int or uint always prints at least one digit, so it always passes; only a
            // string can fail here by being empty.
            if(instanceContext is string || instanceContext is int || instanceContext is uint)
            {
                return !string.IsNullOrEmpty(instanceContext.ToString());
            }
            return instanceContext != null;
        }
    }
}
